/*
 * Holds the player profile in one clProfileManagerDefs.clData instance and persists it to a binary
 * file in the save folder. Awake builds the default record, then loads the file if it exists or
 * writes the defaults to create it. The getters and setters work on the in-memory record. Only
 * language, vibration and rating changes save at once, so other changes reach disk only when a
 * caller invokes mSaveData. mLoadData and mSaveData must keep the same field order and types,
 * since the file holds no field tags.
 */
using UnityEngine;
using System;

public class clProfileManager : MonoBehaviour {
	//
	// Constants
	//
	private const int		cRATE_AT_RUN_A = 10;
	private const int		cRATE_AT_RUN_B = 20;

	//
	// Properties
	//
	string					pFilePath;
	clProfileManagerDefs.clData pData;

	/// <summary>
	/// True only when the profile file was present when Awake ran.
	/// </summary>
	[HideInInspector] public bool pDataExists;
    
    //
    // Methods
    //
	void Awake()
	{
		pData = new clProfileManagerDefs.clData();
		
		pFilePath = clAuxFunctions.mGetApplicationSavePath() + clProfileManagerDefs.cDATA_FILENAME;
		
		mInitiate();
	}
	
	void mInitiate()
	{
		pDataExists = System.IO.File.Exists( pFilePath );
		if ( pDataExists )
		{
			mLoadData();
		}
		else
		{
			mSaveData();
		}
	}

	public bool mLoadData()
	{
		// Fields are read in the order mSaveData writes them. A differing stored version is only
		// logged: the rest is still read in the current layout, and the version is then set to
		// cDATA_VERSION. A read error is logged and returns false, and fields read before the
		// error keep their new values.
		bool aResult = false;
		
		try
		{
			// Load the file
			using System.IO.FileStream      theFile   = new System.IO.FileStream( pFilePath, System.IO.FileMode.Open );
			using System.IO.BinaryReader    theReader = new System.IO.BinaryReader( theFile );
			if ( theReader != null )
			{
				pData.pVersion = theReader.ReadInt32();
				bool convertedData = false;
				if( pData.pVersion != clProfileManagerDefs.cDATA_VERSION )
				{
					Debug.Log("Updating profiles from v" + pData.pVersion + " to v" + clProfileManagerDefs.cDATA_VERSION);
					convertedData = true;
				}
				
				pData.pTutorial = theReader.ReadBoolean();

				pData.pPrefs.pLanguage  = theReader.ReadInt32();
				pData.pPrefs.pVibration = theReader.ReadBoolean();

				pData.pScore.pPrevious = theReader.ReadInt32();
				pData.pScore.pCurrent  = theReader.ReadInt32();
				pData.pScore.pBest     = theReader.ReadInt32();

				pData.pShop.pTokens = theReader.ReadInt64();
				pData.pShop.pIndex  = theReader.ReadInt32();
				// Reads exactly cPRODUCT_COUNT flags, so changing that constant shifts every later
				// field in existing files.
				for ( int a = 0; a < clProfileManagerDefs.cPRODUCT_COUNT; a++ )
				{
					pData.pShop.pProduct[a] = theReader.ReadBoolean();
				}
				pData.pStore.pNoAds = theReader.ReadBoolean();;

				pData.pRate.pEnabled = theReader.ReadBoolean();
				pData.pRate.pReview  = theReader.ReadBoolean();
				pData.pRate.pCount   = theReader.ReadInt32();

				pData.pIdleData.strengthLevel = theReader.ReadInt32();
				pData.pIdleData.speedLevel    = theReader.ReadInt32();
				pData.pIdleData.skippingLevel = theReader.ReadInt32();
				pData.pIdleData.offlineLevel  = theReader.ReadInt32();
				pData.pIdleData.targetLevel	  = theReader.ReadInt32();
				// The value is stored as Ticks, and the rebuilt DateTime has Unspecified kind.
				pData.pIdleData.lastSession   = new DateTime( theReader.ReadInt64() );

				pData.pStats.hoardedCount = theReader.ReadInt64();
				pData.pStats.profitMade   = theReader.ReadInt64();
				pData.pStats.gamesPlayed  = theReader.ReadInt64();

				aResult = true;

				if(convertedData)
				{
					Debug.Log("Finished updating profile version.");
					pData.pVersion = clProfileManagerDefs.cDATA_VERSION;
				}
			}
			theReader.Close();
			theFile.Close();
		}
		catch ( Exception theException )
		{
			Debug.Log( "clSoundManager::mLoadData -> Exception: " + theException.ToString() );
		}
		
		return aResult;
	}
	
	public bool mSaveData()
	{
		// Overwrites the whole file, since FileMode.Create truncates it. pScore.pNewBest and
		// pRate.pActive are not written, so they return to their constructor defaults on the next
		// launch.
		bool aResult = false;
		
		try
		{
			// Save the file
			System.IO.FileStream    theFile   = new System.IO.FileStream( pFilePath, System.IO.FileMode.Create );
			System.IO.BinaryWriter  theWriter = new System.IO.BinaryWriter( theFile );
			
			theWriter.Write( pData.pVersion );

			theWriter.Write( pData.pTutorial );

			theWriter.Write( pData.pPrefs.pLanguage );
			theWriter.Write( pData.pPrefs.pVibration );
			
			theWriter.Write( pData.pScore.pPrevious );
			theWriter.Write( pData.pScore.pCurrent );
			theWriter.Write( pData.pScore.pBest );

			theWriter.Write( pData.pShop.pTokens );
			theWriter.Write( pData.pShop.pIndex );
			for ( int a = 0; a < clProfileManagerDefs.cPRODUCT_COUNT; a++ )
			{
				theWriter.Write( pData.pShop.pProduct[a] );
			}
			theWriter.Write( pData.pStore.pNoAds );

			theWriter.Write( pData.pRate.pEnabled );
			theWriter.Write( pData.pRate.pReview );
			theWriter.Write( pData.pRate.pCount );

			theWriter.Write(pData.pIdleData.strengthLevel);
			theWriter.Write(pData.pIdleData.speedLevel);
			theWriter.Write(pData.pIdleData.skippingLevel);
			theWriter.Write(pData.pIdleData.offlineLevel);
			theWriter.Write(pData.pIdleData.targetLevel);
			theWriter.Write(pData.pIdleData.lastSession.Ticks);

			theWriter.Write(pData.pStats.hoardedCount);
			theWriter.Write(pData.pStats.profitMade);
			theWriter.Write(pData.pStats.gamesPlayed);

			theWriter.Close();
			theFile.Close();
			
			aResult = true;
		}
		catch ( Exception theException )
		{
			Debug.Log( "clProfiles::mSaveData -> Exception: " + theException.ToString() );
		}
		
		return aResult;
	}
	
	// Tuto
	public void mSetTutorial( bool aEnabled )
	{
		pData.pTutorial = aEnabled;
	}
	public bool mGetTutorial()
	{
		return pData.pTutorial;
	}

	// Language
	public void mSetPrefsLanguage( int aIdx )
	{
		pData.pPrefs.pLanguage = aIdx;
		mSaveData();
	}
	public int mGetPrefsLanguage()
	{
		return pData.pPrefs.pLanguage;
	}
	
	// Score
	public void mGetScore( ref int aPrevious, ref int aCurrent, ref int aBest, ref bool aNewBest )
	{
		aPrevious = pData.pScore.pPrevious;
		aCurrent  = pData.pScore.pCurrent;
		aBest     = pData.pScore.pBest;
		aNewBest  = pData.pScore.pNewBest;
	}
	public int mGetScoreCurrent()
	{
		return pData.pScore.pCurrent;
	}
	public int mGetScoreBest()
	{
		return pData.pScore.pBest;
	}
	public void mSetScore( int aValue )
	{
		// Example: with a best of 50, a score of 80 sets previous to 50, best to 80 and new-best
		// to true. A score of 50 or less only changes current and clears the flag. Nothing is
		// saved here.
		pData.pScore.pNewBest = false;
		pData.pScore.pCurrent = aValue;
		if ( aValue > pData.pScore.pBest )
		{
			pData.pScore.pPrevious = pData.pScore.pBest;
			pData.pScore.pBest     = aValue; 
			pData.pScore.pNewBest  = true;
		}
	}
	
	//
	// Shop
	//
	
	// Return the full structure
	public clProfileManagerDefs.stShop mGetShopData()
	{
		// The struct is copied, but pProduct is an array, so the copy shares it and writing its
		// elements changes the profile directly.
		return pData.pShop;
	}

	public bool mGetProductsAvailableForPurchase()
    {
        for (int i = 0; i < clProfileManagerDefs.cPRODUCT_COUNT; i++)
        {
            if (!pData.pShop.pProduct[i])
            {
                return true;
            }
        }
        return false;
    }

    public int mGetNextProductAvailableForPurchase()
    {
        for (int i = 0; i < clProfileManagerDefs.cPRODUCT_COUNT; i++)
        {
            if (!pData.pShop.pProduct[i])
            {
                return i;
            }
        }
        // -1 means every product is already owned.
        return -1;
    }

	public int mGetRandomProductForPurchase()
    {
        System.Collections.Generic.List<int> theUnboughtItems = new System.Collections.Generic.List<int>();
        int randomChoice = 0;

        for (int i = 0; i < clProfileManagerDefs.cPRODUCT_COUNT; i++)
        {
            // Product cFACEBOOK_UNLOCKABLE_PRODUCT_ID is never picked here, even when it is
            // unowned.
            if (!pData.pShop.pProduct[i] && i != clProfileManagerDefs.cFACEBOOK_UNLOCKABLE_PRODUCT_ID)
            {
                theUnboughtItems.Add(i);
            }
        }

        if (theUnboughtItems.Count <= 0)
		{
			Debug.Log("ERROR: There are no more products available for unlock!");
			// With nothing left this returns 0, which is also a valid product index.
			return 0;
		}

        // Random.Range with ints excludes its upper bound, so the pick stays inside the list.
        randomChoice = theUnboughtItems[UnityEngine.Random.Range(0, theUnboughtItems.Count)];

        theUnboughtItems = null;

        return randomChoice;
    }

	// I'll use it to modify the purchase status for products without IAPs
	public void mSetShopData( clProfileManagerDefs.stShop aData )
	{
		// Copies element by element, so aData.pProduct needs at least cPRODUCT_COUNT entries or
		// this throws.
		pData.pShop.pTokens = aData.pTokens;
		pData.pShop.pIndex  = aData.pIndex;
		for ( int a = 0; a < clProfileManagerDefs.cPRODUCT_COUNT; a++ )
		{
			pData.pShop.pProduct[a] = aData.pProduct[a];
		}
	}

	public bool mGetShopPurchaseState( int aID )
	{
		// aID must lie from 0 to cPRODUCT_COUNT - 1, and any other value throws
		// IndexOutOfRangeException.
		return pData.pShop.pProduct[aID];
	}

	public void mSetShopPurchaseState( int aID, bool theState )
	{
		pData.pShop.pProduct[aID] = theState;
	}

	// Index
	public int mGetShopIndex()
	{
		return pData.pShop.pIndex;
	}
	public void mSetShopIndex( int aValue )
	{
		pData.pShop.pIndex = aValue;
	}
	
	// Tokens
	public long mGetShopTokens()
	{
		return pData.pShop.pTokens;
	}
	public void mAddShopTokens( long aValue )
	{
		pData.pShop.pTokens += aValue;
	}
    public void mSetShopTokens(long aValue)
    {
        pData.pShop.pTokens = aValue;
    }
    public void mDecShopTokens( long aValue )
	{
		// The total is clamped at zero: 30 tokens minus 50 leaves 0, not -20.
		pData.pShop.pTokens -= aValue;
		if ( pData.pShop.pTokens < 0 )
		{
			pData.pShop.pTokens = 0;
		}
	}
	
	//
	// Rate
	//
	public bool mGetRateEnabled()
	{
		return pData.pRate.pEnabled;
	}

	public void mSetRate( int aAction )
	{
		// Any other action code only saves.
		switch ( aAction )
		{
		case 0: // Not now
			break;
			
		case 1: // Yes!
			pData.pRate.pEnabled = false;
			pData.pRate.pReview  = true; // Will never show up again
			break;

		case 2: // Oops!
			pData.pRate.pEnabled = false; // Won't show up again until fixed
			break;
		}
		
		mSaveData();
	}

	public bool mGetRate()
	{
		// Each call made while enabled and active adds one to the count and saves it. Example:
		// calls 1 to 9 return false, and call 10 returns true and clears pActive, which stops
		// counting until Awake builds a new clData on the next launch. The same happens at 20, and
		// past 20 the prompt is disabled and saved.
		if ( pData.pRate.pEnabled && pData.pRate.pActive )
		{
			pData.pRate.pCount++;
			mSaveData();

			if ( pData.pRate.pCount == cRATE_AT_RUN_A || pData.pRate.pCount == cRATE_AT_RUN_B )
			{
				pData.pRate.pActive = false;
				return true;
			}
			else if ( pData.pRate.pCount > cRATE_AT_RUN_B ) // Way off quals. No rating.
			{
				pData.pRate.pEnabled = false;
				mSaveData();
			}
		}

		return false;
	}
	
	public bool mGetRateReview()
	{
		return	pData.pRate.pReview;
	}

	//
	// Store
	//
	public void mSetNoAds()
	{
		// Sets the flag only in memory, so callers must call mSaveData to keep it.
		pData.pStore.pNoAds = true;
	}
	public bool mGetNoAds()
	{
		return pData.pStore.pNoAds;
	}

	//
	// Preferences
	//
	public void mSetVibration( bool value )
	{
		pData.pPrefs.pVibration = value;
		mSaveData();
	}

	public bool mGetVibration()
	{
		return pData.pPrefs.pVibration;
	}

	//
	// Idle Data
	//
	public clProfileManagerDefs.stIdleData mGetIdleData()
	{
		return pData.pIdleData;
	}

	public void mSetIdleData( clProfileManagerDefs.stIdleData aData )
	{
		// Copies each field, and nothing is saved until mSaveData runs.
		pData.pIdleData.strengthLevel = aData.strengthLevel;
		pData.pIdleData.speedLevel    = aData.speedLevel;
		pData.pIdleData.skippingLevel = aData.skippingLevel;
		pData.pIdleData.offlineLevel  = aData.offlineLevel;
		pData.pIdleData.targetLevel	  = aData.targetLevel;
		pData.pIdleData.lastSession   = aData.lastSession;
	}

	//
	// Stats Data
	//
	public void mStatsAddHoarded(long val)
	{
		pData.pStats.hoardedCount += val;
	}

	public long mStatGetHoarded()
	{
		return pData.pStats.hoardedCount;
	}

	public void mStatsAddProfit(long val)
	{
		pData.pStats.profitMade += val;
	}

	public long mStatGetProfit()
	{
		return pData.pStats.profitMade;
	}

	public void mStatsIncGamesPlayed()
	{
		pData.pStats.gamesPlayed++;
	}

	public long mStatGetGamesPlayed()
	{
		return pData.pStats.gamesPlayed;
	}
}
