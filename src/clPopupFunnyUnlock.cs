using UnityEngine;

/// <summary>
/// Script of popup 6: shows the ball the run unlocked (shop product BallToBeUnlockedIndex).
/// </summary>
public class clPopupFunnyUnlock : MonoBehaviour
{
	public MeshRenderer mrBall;

	public static int BallToBeUnlockedIndex;

	private static clPopupFunnyUnlock instance;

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
		mrBall.material = clShopAssets.instance.playerMaterials[BallToBeUnlockedIndex];
	}
}
