using UnityEngine;
using TMPro;

/// <summary>
/// Script of popup 17: the money earned while the game was away, waiting for Collect.
/// </summary>
public class clPopupOfflineEarnings : MonoBehaviour
{
	public TextMeshPro txtMoney;

	public static long offlineEarningsBaseAmount;

	void Update()
	{
		txtMoney.text = clAuxFunctions.mFormatValue(offlineEarningsBaseAmount) + "$";
	}
}
