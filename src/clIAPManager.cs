using UnityEngine;

/// <summary>
/// In-app purchases manager, made from its "Managers/" prefab by the loader; nothing calls it.
/// </summary>
public class clIAPManager : MonoBehaviour {
}
