using UnityEngine;

/// <summary>
/// The game's start, in the scene. On Awake, before any Start, it makes the managers from their
/// "Managers/" prefabs and fills clGameRefs, then loads the pattern defs and the language. Once the
/// game manager has run its Start (which registers it in clGameRefs) it shows the main menu through
/// mStart, then loads the idle data, whose offline earnings popup needs that menu, and brings the
/// map in step.
/// </summary>
public class clLoader : MonoBehaviour {
	private bool pStarted;

	private GameObject mCreateManager( string aName )
	{
		Object      lPrefab = Resources.Load( clGameDefs.cPREFAB_MANAGER_PATH + aName );
		GameObject  lNewObj = Instantiate( lPrefab ) as GameObject;
		lNewObj.name        = aName;
		return lNewObj;
	}

	void Awake()
	{
		clGameRefs.pLoader			= this;
		clGameRefs.pProfileManager	= mCreateManager( clGameDefs.cPREFAB_MANAGER_PROFILE_NAME ).GetComponent<clProfileManager>();
		mCreateManager( clGameDefs.cPREFAB_MANAGER_GAME_NAME );
		clGameRefs.pSoundManager	= mCreateManager( clGameDefs.cPREFAB_MANAGER_SOUND_NAME ).GetComponent<clSoundManager>();
		clGameRefs.pAdManager		= mCreateManager( clGameDefs.cPREFAB_MANAGER_AD_NAME ).GetComponent<clAdManager>();
		clGameRefs.pIAPManager		= mCreateManager( clGameDefs.cPREFAB_MANAGER_IAP_NAME ).GetComponent<clIAPManager>();
		clGameRefs.pNewsManager		= mCreateManager( clGameDefs.cPREFAB_MANAGER_NEWS_NAME ).GetComponent<clNewsManager>();
		clGameRefs.pPlayfield		= GameObject.Find( clGameDefs.cPREFAB_PLAYFIELD_NAME ).GetComponent<clPlayfield>();

		clPatternDefs.mLoadPatternDefs();
		clGameData.pLocalization.pLanguageIdx = clGameRefs.pProfileManager.mGetPrefsLanguage();
	}

	void Update()
	{
		if ( !pStarted && clGameRefs.pGameManager != null )
		{
			pStarted = true;
			clGameRefs.pGameManager.mStart();
			clIdleManager.GetInstance().LoadData();
			clSubMap.UpdateMapExploreLevel( true );
		}
	}
}
