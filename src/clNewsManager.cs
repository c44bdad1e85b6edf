/*
 * Runs a per-frame state machine that decides whether to fetch a news-feed image, saves it to the
 * save folder, reads two store URLs from its tail and reports whether a banner can be shown. Awake
 * loads or creates a small binary state file, and Start sets the image path and enters Analize.
 * Update then dispatches each state: Analize picks Download or Done, Download starts the coroutine
 * and waits in Idle, the callback moves to Resolver or Null, and Resolver ends in Done. Other code
 * polls mItsDone and mCanShow, and mCanShow also fills pStoreURL.
 */
using System;
using System.Collections;
using UnityEngine;

public class clNewsManager : MonoBehaviour
{
	//
	// Constants
	//
	private const int		cNEWSFEED_COUNT = 5;
	private const int		cDATA_VERSION = 2;
	private const string	cDATA_FILENAME = "newsfeed.dat";
	/// <summary>
	/// This is the run count at which mAnalize stops counting and starts downloading. With 1, the
	/// first run only records itself and the second run downloads.
	/// </summary>
	private const int		cSHOW_AT_RUN_DEFAULT = 1;

	private const string	cIMAGE_FILENAME = "newsfeed.jpg";
	private const string	cURL = "http://www.calvora.example/";
	private const int		cIMAGE_SIZE = 512;

	private const int		cRESULT_OK = 0;
	private const int		cRESULT_NO_CONNECTION = 1;
	private const int		cRESULT_USER_CANCEL = 2;
	private const int		cRESULT_ERROR_MISC = 3;
	//
	// Enums
	//
	private enum enPrgCtrl
	{
		Null,
		Analize,
		Idle,

		Download,
		Resolver,

		Show,
		Done
	}

	//
	// Structures
	//
#pragma warning disable 0414 // Disable warnings of unused members. 

    public class clData
	{
		public int    pVersion;
		public int    pRunCount;
		public string pItunesURL;
		public string pGoogleURL;
        /// <summary>
        /// The constructor does not set this, so it starts at 0. It picks which numbered image to
        /// fetch and cycles from 0 to cNEWSFEED_COUNT - 1.
        /// </summary>
        public int pNFNumber;

		public clData()
		{
			pVersion  = cDATA_VERSION;
			pRunCount = 0;
			pItunesURL = string.Empty;
			pGoogleURL = string.Empty;
		}
	}

    #pragma warning restore 0414

	private readonly DateTime cACTIVATE_DATE = new DateTime( 2017, 1, 1 );

	//
	// Properties
	//
	private enPrgCtrl	pPrgCtrl;
	private clData		pData;
	private string		pImagePath;
	private string		pDataPath;
	/// <summary>
	/// Set only after mResolver has read both store URLs, and mCanShow requires it.
	/// </summary>
	private bool		pCanShow;

	public string		pStoreURL; // URL of current banner

	/// <summary>
	/// On success the whole response overwrites aSavePath, since FileMode.Create truncates. On a
	/// download error only cRESULT_ERROR_MISC is reported and the previous file is kept; a failed
	/// write reports cRESULT_ERROR_MISC too.
	/// </summary>
	private IEnumerator mDownloadFile( string aURL, string aSavePath, Action<int> aCallback )
	{
		WWW fileRequest = new WWW( aURL );
		yield return fileRequest;

		if ( !fileRequest.isDone || !string.IsNullOrEmpty( fileRequest.error ) )
		{
			Debug.Log( "NF: Error: " + fileRequest.error );
			aCallback( cRESULT_ERROR_MISC );
		}
		else if ( fileRequest.isDone )
		{
			byte[] theBytes = fileRequest.bytes;
			try
			{
				using System.IO.FileStream theF = new System.IO.FileStream( aSavePath, System.IO.FileMode.Create );
				theF.Write( theBytes, 0, theBytes.Length );
				theF.Flush();
				theF.Close();
			}
			catch ( Exception theException )
			{
				Debug.Log( "NF: Error: " + theException.Message );
				aCallback( cRESULT_ERROR_MISC );
				yield break;
			}
			aCallback( cRESULT_OK );
		}
	}

	public void mDownloadFileCallback( int aResult )
	{
		if ( aResult == cRESULT_OK )
		{
			// Example: with cNEWSFEED_COUNT 5, the index 4 becomes 5 and wraps to 0, so the images
			// cycle from nf_0 to nf_4. The new index reaches disk only through the save in
			// mResolver.
			pData.pNFNumber++;
			if(pData.pNFNumber >= cNEWSFEED_COUNT)
			{
				pData.pNFNumber = 0;
			}

			pPrgCtrl = enPrgCtrl.Resolver;
		}
		else
		{
			// Update has no case for Null, so after a failed download the state machine stops here
			// and mItsDone reports false.
			pPrgCtrl = enPrgCtrl.Null;
		}
	}

	private void mInitiate()
	{
		if ( System.IO.File.Exists( pDataPath ) )
		{
			mLoadData();
		}
		else
		{
			mSaveData();
		}
	}

	private bool mLoadData()
	{
		// Fields are read in the order mSaveData writes them. A version-1 file ends after the two
		// URLs, so pNFNumber keeps its default. The version is then raised so the next save writes
		// the current layout. A read error is logged and returns false, and fields read before it
		// keep their new values.
		bool aResult = false;

		try
		{
			using System.IO.FileStream      theFile   = new System.IO.FileStream( pDataPath, System.IO.FileMode.Open );
			using System.IO.BinaryReader    theReader = new System.IO.BinaryReader( theFile );
			if ( theReader != null )
			{
				pData.pVersion    = theReader.ReadInt32();
				pData.pRunCount   = theReader.ReadInt32();
				pData.pItunesURL  = theReader.ReadString();
				pData.pGoogleURL  = theReader.ReadString();
                if( pData.pVersion > 1 )
                {
                    pData.pNFNumber = theReader.ReadInt32();
                }
				pData.pVersion = cDATA_VERSION;
				aResult = true;
			}
			theReader.Close();
			theFile.Close();
		}
		catch ( Exception theException )
		{
			Debug.Log( "clNewsfeed::mLoadData -> Exception: " + theException.ToString() );
		}

		return aResult;
	}

	private bool mSaveData()
	{
		bool aResult = false;

		try
		{
			System.IO.FileStream   theFile   = new System.IO.FileStream( pDataPath, System.IO.FileMode.Create );
			System.IO.BinaryWriter theWriter = new System.IO.BinaryWriter( theFile );
			theWriter.Write( pData.pVersion );
			theWriter.Write( pData.pRunCount );
			theWriter.Write( pData.pItunesURL );
			theWriter.Write( pData.pGoogleURL );
            theWriter.Write(pData.pNFNumber);
            theWriter.Close();
			theFile.Close();
			aResult = true;
		}
		catch ( Exception theException )
		{
			Debug.Log( "clNewsfeed::mSaveData -> Exception: " + theException.ToString() );
		}

		return aResult;
	}

	private void mAnalize()
	{
        // Before cACTIVATE_DATE, or when the profile has no-ads, the feed ends without counting
        // the run.
        if ( DateTime.Now < cACTIVATE_DATE )
        {
            pPrgCtrl = enPrgCtrl.Done;
            return;
        }

		if ( clGameRefs.pProfileManager.mGetNoAds() )
		{
			pPrgCtrl = enPrgCtrl.Done;
			return;
		}

		if ( pData.pRunCount >= cSHOW_AT_RUN_DEFAULT )
		{
            pData.pRunCount = cSHOW_AT_RUN_DEFAULT; // Keep this otherwise it will keep incrementing
            pPrgCtrl = enPrgCtrl.Download;
		}
		else
		{
			// Example: a count of 0 becomes 1 and is saved, and no download happens this session.
			pData.pRunCount++;

			if ( pData.pRunCount > cSHOW_AT_RUN_DEFAULT )
			{
				pData.pRunCount = cSHOW_AT_RUN_DEFAULT;
			}

			mSaveData();
			pPrgCtrl = enPrgCtrl.Done;
		}
	}
	
	private void mResolver()
	{
		// BinaryReader.ReadString expects a length prefix before each string, so the tail must
		// hold exactly two such strings. Any failure is logged, pCanShow keeps its value and the
		// state still becomes Done.
		try
		{
			using System.IO.FileStream   theFile   = new System.IO.FileStream( pImagePath, System.IO.FileMode.Open );
			using System.IO.BinaryReader theReader = new System.IO.BinaryReader( theFile );
			if ( theReader != null )
			{
				theReader.BaseStream.Position = theFile.Length - 130; // 64 chars per string + 2 terminators. OSX uses UTF-8.
				pData.pItunesURL = theReader.ReadString().Trim();
				pData.pGoogleURL = theReader.ReadString().Trim();
				pData.pRunCount  = cSHOW_AT_RUN_DEFAULT;
			}
			theReader.Close();
			theFile.Close();
			mSaveData();

			pCanShow = true;
		}
		catch ( Exception theException )
		{
			Debug.Log( "clNewsfeed::mLoadData -> Exception: " + theException.ToString() );
		}

		pPrgCtrl = enPrgCtrl.Done;
	}

	public bool mItsDone()
	{
		return	( pPrgCtrl == enPrgCtrl.Done );
	}

	public bool mCanShow()
	{
		if ( !pCanShow || clGameRefs.pProfileManager.mGetNoAds() )
		{
			return false;
		}
		else
		{
			// Besides an existing image, this needs a non-empty Google URL that differs from the
			// fixed market URL literal. On success pStoreURL is set as a side effect.
			if (	System.IO.File.Exists( pImagePath ) &&
					!string.IsNullOrEmpty( pData.pGoogleURL ) &&
					string.CompareOrdinal( pData.pGoogleURL, "market://details?id=com.calvora.idlehoardingtwo" ) != 0)
            {
                pStoreURL = pData.pGoogleURL;
				return true;
			}
		}

		return false;
	}

	void Awake()
	{
		pData = new clData();

		// The data file is loaded or created here, before Start, so pData is ready when mAnalize
		// first runs.
		pDataPath = clAuxFunctions.mGetApplicationSavePath() + cDATA_FILENAME;
		
		mInitiate();
	}
	
	void Start()
	{
		pImagePath = clAuxFunctions.mGetApplicationSavePath() + cIMAGE_FILENAME;
		pPrgCtrl = enPrgCtrl.Analize;
	}
	
	void Update()
	{
		switch ( pPrgCtrl )
		{
		case enPrgCtrl.Analize:
			mAnalize();
			break;

		case enPrgCtrl.Download:
			// Switching to Idle before the coroutine starts keeps later frames from launching a
			// second download, and the callback moves the state on. Example: a pNFNumber of 2
			// requests cURL + "nf_2.jpg".
			pPrgCtrl = enPrgCtrl.Idle;
			string theURL = cURL + "nf_" + pData.pNFNumber + ".jpg";
			StartCoroutine( mDownloadFile( theURL, pImagePath, mDownloadFileCallback ) );
			break;

		case enPrgCtrl.Idle:
			break;

		case enPrgCtrl.Resolver:
			mResolver();
			break;
		}
	}

}
