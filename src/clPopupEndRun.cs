using UnityEngine;
using TMPro;

/// <summary>
/// Script of popup 16: the money of the run that just ended, waiting for Collect.
/// </summary>
public class clPopupEndRun : MonoBehaviour
{
	public TextMeshPro txtMoney;

	private static clPopupEndRun instance;

	/// <summary>
	/// True while the popup is on screen; the idle manager holds offline earnings back meanwhile.
	/// </summary>
	public static bool isActive
	{
		get { return instance != null && instance.gameObject.activeInHierarchy; }
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		txtMoney.text = clAuxFunctions.mFormatValue(clIdleManager.GetInstance().runScore) + "$";
	}
}
