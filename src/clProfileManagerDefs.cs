/*
 * Declares the profile record that clProfileManager saves and loads, split into small structs for
 * preferences, score, shop, rating, store, idle progress and stats. The clData constructor
 * supplies the defaults used on first launch and before any file is read. The profile file stores
 * every field except pScore.pNewBest and pRate.pActive.
 */
using System;

public class clProfileManagerDefs
{
	//
	// Constants
	//
	public const int	cDATA_VERSION					= 1;
	public const string	cDATA_FILENAME					= "profiles.dat";

	public const int	cFACEBOOK_UNLOCKABLE_PRODUCT_ID = 1;

	/// <summary>
	/// Sets both the length of pProduct and how many flags the file holds, so changing it alters
	/// the file layout.
	/// </summary>
	public const int	cPRODUCT_COUNT					= 31;

	//
	// Structures
	//

	// Data stored
	public class clData
	{
		public int  pVersion;
		
		public bool pTutorial;
		
		public stPrefs pPrefs;
		
		public stScore pScore;

		public stShop pShop;

		public stRate pRate;
		
		public stStore pStore;

		public stIdleData pIdleData;

		public stStats pStats;

		// Constructor
		public clData()
		{
			pVersion = cDATA_VERSION;
			
			pTutorial = true;

			pPrefs.pLanguage  = 0;
			pPrefs.pVibration = true;

			pScore.pPrevious = 0;
			pScore.pCurrent  = 0;
			pScore.pBest     = 0;
			pScore.pNewBest  = false;

			pShop.pTokens  = 0;
			pShop.pIndex   = 0;
			pShop.pProduct = new bool[cPRODUCT_COUNT];
			pShop.pProduct[0] = true; // First always unlocked for user start

			pStore.pNoAds = false;

			pRate.pEnabled = true;
			pRate.pActive  = true;
			pRate.pReview  = false;
			pRate.pCount   = 0;
            
			pIdleData.strengthLevel = 0;
			pIdleData.speedLevel    = 0;
			pIdleData.skippingLevel = 0;
			pIdleData.offlineLevel  = 0;
			pIdleData.targetLevel   = 0;
			// Defaults to the construction time, so a fresh profile treats its last session as
			// now.
			pIdleData.lastSession   = DateTime.Now;

			pStats.hoardedCount = 0;
			pStats.profitMade   = 0;
			pStats.gamesPlayed  = 0;
		}
	}

	public struct stIdleData
	{
		public int  strengthLevel;
		public int  speedLevel;
		public int  skippingLevel;
		public int  offlineLevel;
		public int  targetLevel;
		public DateTime lastSession;
	}

	public struct stPrefs
	{
		public int pLanguage;
		public bool pVibration;
	}

	public struct stRate
	{
		public bool  pEnabled;
		public bool  pActive;
		public bool  pReview;
		public int   pCount;
	}

	public struct stShop
	{
		// Tokens
		public long pTokens;

		// Index
		public int pIndex; // -1, 0 ... pSlots.Count - 1

		// Product states
		public bool[] pProduct;
	}

	public struct stScore
	{
		public int  pPrevious;
		public int  pCurrent;
		public int  pBest;
		public bool pNewBest;
	}

	public struct stStore
	{
		public bool pNoAds;
	}

	public struct stStats
	{
		public long hoardedCount;
		public long profitMade;
		public long gamesPlayed;
	}
}
