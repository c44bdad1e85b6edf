using UnityEngine;

/// <summary>
/// Scene object holding the shop's art: the ball material of each shop product, indexed by
/// product id (clProfileManagerDefs.cPRODUCT_COUNT of them).
/// </summary>
public class clShopAssets : MonoBehaviour {
	public static clShopAssets instance;

	public Material[] playerMaterials;

	void Awake()
	{
		instance = this;
	}
}
