using UnityEngine;

/// <summary>
/// The map page (menu 7). The map opens one area per unlock target the best score has passed
/// (clIdleManager.GetCurrentTarget: 500 * (1 + level^2)); areaCovers[i] hides area i + 1 until the
/// explore level reaches it. The explore level is worked out from the best score, which the run's
/// end has already saved, so it is ahead of the idle manager's targetLevel until the money is
/// collected.
/// </summary>
public class clSubMap : MonoBehaviour {
	public GameObject[]		areaCovers;

	private static clSubMap	instance;
	private static int		exploreLevel;

	void Awake()
	{
		instance = this;
		mShowExploreLevel();
	}

	/// <summary>
	/// aLaunch: true at launch, false at a run's end; both bring the map in step the same way.
	/// </summary>
	public static void UpdateMapExploreLevel( bool aLaunch )
	{
		int lBest		= clGameRefs.pProfileManager.mGetScoreBest();
		exploreLevel	= 0;
		while ( clIdleManager.cUNLOCK_TARGET_BASE + ( exploreLevel * exploreLevel * clIdleManager.cUNLOCK_TARGET_BASE ) <= lBest )
		{
			exploreLevel++;
		}

		if ( instance != null )
		{
			instance.mShowExploreLevel();
		}
	}

	private void mShowExploreLevel()
	{
		for ( int i = 0; i < areaCovers.Length; i++ )
		{
			areaCovers[i].SetActive( i >= exploreLevel );
		}
	}
}
