/*
 * Drives the app's top-level flow: each enabled Update runs the sub-sequence chosen by pPrgCtrl
 * for the main menu, the start of a run, the game-over wait or the reset between runs, and each
 * sub-sequence keeps its own step enum. Fade steps are polled every frame and move on once
 * clScreenFader.mFade returns false. A run begins when mEventMainMenuBtPlay starts the menu
 * fade-out, whose end calls mPlayGame to create the HUD and a new engine; that engine later calls
 * mStartFadeOut and, on game over, mEventPlayerGameOver. Resets fade out, clear shared game data,
 * destroy the HUD and engine, then continue at the step held in pResetTarget.
 */
using UnityEngine;

public class clGameManager : MonoBehaviour {
    enum enPrgCtrl {
        Null,
        Idle,
        Start,
        MainMenu,
        Play,
        Reset,
        Victory,
        GameOver
      }

    enum enStartSeq {
        Null,
        FadeIn,
        Enter,
        PlayerControl
    }
    
    enum enResetGame {
        Null,
        FadeOut,
        ResetData,
        DestroyObjs,
        MainMenu,
        Shop,
        PlayLevel
    }
    
    enum enMenuCtrl {
        Null,
        FadeIn,
        Idle,
        FadeOut
    }

    /// <summary>
    /// Both timeouts are measured from mEventPlayerGameOver, which clears pDelayCounter.
    /// </summary>
    private const float cGAMEOVER_TIMEOUT_INTERSTITIAL = 8f;
    private const float cGAMEOVER_TIMEOUT_POPMSG = 2f;

    private bool          pEnabled;
    private enPrgCtrl     pPrgCtrl;
    private enStartSeq    pStartSeq;
    private enResetGame   pResetGame;
    private enResetGame   pResetTarget;
    private enMenuCtrl    pMainMenu;
    /// <summary>
    /// 0 means no game-over popup is open. A positive value is the id to pass to
    /// RequestDismissPopUp.
    /// </summary>
    private int           pPopUpInterID;
    private float         pDelayCounter;
    /// <summary>
    /// Cached at the top of each enabled Update. It is scaled time, so it reads 0 while
    /// Time.timeScale is 0.
    /// </summary>
    private float         pDeltaTime;
    private bool          pTutorial;

    /// <summary>
    /// Always instantiates a new engine; during a reset, mHoldersDestroy removes the previous one
    /// before mPlayGame runs again. The clone is renamed to drop Unity's (Clone) suffix.
    /// </summary>
    private void mCreateEngine() {
        Object      lPrefab = Resources.Load( clGameDefs.cPREFAB_GAME_PATH + clGameDefs.cPREFAB_ENGINE_NAME );
        GameObject  lNewObj = Instantiate( lPrefab ) as GameObject;
        lNewObj.name        = clGameDefs.cPREFAB_ENGINE_NAME;

        clGameRefs.pEngine = new clGenericHolder<clEngine>();
        clGameRefs.pEngine.mAssign( ref lNewObj );
    }

    private void mCreateHUD(){
        // The HUD is reused across runs and is only recreated after mHoldersDestroy has cleared
        // the reference.
        if ( clGameRefs.pHUD == null ){
            Object      lPrefab = Resources.Load( clGameDefs.cPREFAB_HUD_NAME );
            GameObject  lNewObj = Instantiate( lPrefab ) as GameObject;
            clGameRefs.pHUD     = new clGenericHolder<clHUD>();
            clGameRefs.pHUD.mAssign( ref lNewObj );
        }
    }

    private void mCreateMainMenu() {
        // The first call finds the scene's MenuManager object by name and initializes it. Later
        // calls only switch back to menu 0.
        if ( clGameRefs.pMenuManager == null ){
            GameObject  lNewObj             = GameObject.Find("MenuManager");
            clGameRefs.pMenuManager         = new clGenericHolder<clMenuManager>();
            clGameRefs.pMenuManager.mAssign( ref lNewObj );
            clGameRefs.pMenuManager.pScript.Initialize();
        }else{
            clGameRefs.pMenuManager.pScript.RequestMenuIndex(0);
        }
    }

    private void mHoldersEnabled( bool aEnable ){
        // Dereferences the HUD, so it needs a run to have created it. It is only called from the
        // reset fade-out.
        clGameRefs.pHUD.pScript.mEnabled( aEnable );
    }

    private void mHoldersDestroy() {
        if ( clGameRefs.pHUD != null ){
            Destroy( clGameRefs.pHUD.pObject );
            clGameRefs.pHUD = null;
        }
        if ( clGameRefs.pEngine != null ){
            Destroy( clGameRefs.pEngine.pObject );
            clGameRefs.pEngine = null;
        }
    }

    private void mCreateShop() {
        clGameRefs.pMenuManager.pScript.RequestMenuIndex(5);
    }

    private void mGameCenterPostScore(){
        // Posts the profile's best score, not the score of the run that just ended.
        long lScore         = clGameRefs.pProfileManager.mGetScoreBest();
        string lLeaderboard = "SCORE";
        clGameCenterWrapper.pInstance.mReportScore( lScore, lLeaderboard );
    }

    private void mInitiate() {
        pTutorial           = false;
        pDelayCounter       = 0.0f;
        pStartSeq           = enStartSeq.Null;
        pResetGame          = enResetGame.Null;
        pMainMenu           = enMenuCtrl.Null;
        pPrgCtrl            = enPrgCtrl.Null;
    }

    private void mMainMenu() {
        switch( pMainMenu ){
            case enMenuCtrl.FadeIn:
                if(!clScreenFader.mFade(-10, Color.black, 1, 0, 1f, true)){
                    pMainMenu   = enMenuCtrl.Idle;
                }
                break;
            case enMenuCtrl.Idle:
                break;
            case enMenuCtrl.FadeOut:    //Call this when start button is tapped once
                if(!clScreenFader.mFade(-10, Color.black, 0, 1, 0.5f, false)){
                    clGameRefs.pSoundManager.mStopMusic();
                    pMainMenu   = enMenuCtrl.Null;
                    mPlayGame();
                }
                break;
        }
    }

    private void mPlayGame() {
        // The profile's tutorial flag picks the game mode. clGameData.mReset runs before the mode
        // and running flag are set, so the reset cannot overwrite them.
        pTutorial                           = clGameRefs.pProfileManager.mGetTutorial();
        clGameData.mReset();
        clGameData.pGame.pMode              = ( pTutorial == true ) ? clGameData.enGameMode.Tutorial : clGameData.enGameMode.Classic;
        clGameData.pGame.pRunning           = true;

        clGameRefs.pMainCamera.pScript.mReset();
        clOceanManager.instance.ResetTilesToDefaultPosition();

        mCreateHUD();
        mCreateEngine();
        
        // pStartSeq stays Null here, so mStartSequence does nothing until the engine calls
        // mStartFadeOut.
        pStartSeq                           = enStartSeq.Null;
        pPrgCtrl                            = enPrgCtrl.Start;
    }

    private void mStartSequence() {
        switch( pStartSeq ){
            case ( enStartSeq.FadeIn ):
                if(!clScreenFader.mFade(-10, Color.black, 1, 0, 1f, true)){
                    pStartSeq   = enStartSeq.PlayerControl;
                }
                break;
                
            case ( enStartSeq.PlayerControl ):
                pStartSeq = enStartSeq.Null;
                pPrgCtrl  = enPrgCtrl.Play;
                break;
        }
    }

    /// <summary>
    /// Each step takes its own frame. Example for play again: the fade-out frames, then ResetData,
    /// then DestroyObjs, then PlayLevel on the following frame, which calls mPlayGame and sets
    /// pPrgCtrl to Start.
    /// </summary>
    private void mGameReset(){
        switch ( pResetGame ){
            case ( enResetGame.FadeOut ):
                if(!clScreenFader.mFade(-10, Color.black, 0, 1, 0.5f, false)){
                    // The HUD script is switched off once the screen is fully black, two steps
                    // before its object is destroyed.
                    mHoldersEnabled( false );
                    pResetGame = enResetGame.ResetData;
                }
            break;
            case ( enResetGame.ResetData ):                
                clGameData.mReset();                
                clGameRefs.pSoundManager.mReset( true, true );
                clGameRefs.pPlayfield.mReset();
                clGameRefs.pMainCamera.pScript.mReset();
                clOceanManager.instance.ResetTilesToDefaultPosition();

                pResetGame = enResetGame.DestroyObjs;
            break;
            case ( enResetGame.DestroyObjs ):
                mHoldersDestroy();
                System.GC.Collect();
                pResetGame = pResetTarget;
            break;
            case( enResetGame.MainMenu ):
                // mInitiate sets pPrgCtrl to Null, so each target sets its own control value
                // afterwards. PlayLevel gets its value from mPlayGame.
                mInitiate();
                mCreateMainMenu();
                pMainMenu   = enMenuCtrl.FadeIn;
                pPrgCtrl    = enPrgCtrl.MainMenu;
            break;
            case( enResetGame.Shop ):
                mInitiate();
                mCreateShop();
                pMainMenu   = enMenuCtrl.FadeIn;
                pPrgCtrl    = enPrgCtrl.MainMenu;
            break;
            case( enResetGame.PlayLevel ):
                mInitiate();
                mPlayGame();
            break;
        }
        
    }

    //Victory
    private void mVictory() {
        // Runs once: it opens menu 2 and sets pPrgCtrl to Null so that it is not repeated.
        clGameRefs.pMenuManager.pScript.RequestMenuIndex( 2 );

        pPrgCtrl    = enPrgCtrl.Null;
    }

    /// <summary>
    /// Waits 0.25 s, then shows the interstitial as soon as one is loaded and parks in Idle.
    /// Example with pRequest.pInterstitial set but nothing loaded: at 2 s a popup without buttons
    /// is requested and its id is stored in pPopUpInterID, which blocks further requests while it
    /// is non-zero. At 8 s, mEventGameOverBtPlayAgain dismisses it and starts a reset. With no
    /// interstitial requested, the reset starts at 0.25 s.
    /// </summary>
    private void mGameOver() {        
        pDelayCounter   += pDeltaTime;
        if ( pDelayCounter >= 0.25f ){            
            if ( clGameRefs.pAdManager.pRequest.pInterstitial == true ){
                if ( clGameRefs.pAdManager.mIsInterstitialLoaded() ){
                    //Interstitial Ready to show
                    clGameRefs.pAdManager.mShowInterstitial();
                    pPrgCtrl        = enPrgCtrl.Idle;
                } else {
                    //Normal Pop up message
                    if ( pDelayCounter >= cGAMEOVER_TIMEOUT_POPMSG && pPopUpInterID == 0 ){                        
                        //Show Popup Message
                        pPopUpInterID   = clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupNoButtons( 8, string.Empty, string.Empty, string.Empty, false, 0.0f );
                    }
                    if ( pDelayCounter >= cGAMEOVER_TIMEOUT_INTERSTITIAL) {
                        //Failed to load interstitial in time
                        mEventGameOverBtPlayAgain();
                    }
                }            
            } else {
                //Interstitial not enabled
                mEventGameOverBtPlayAgain();
            }
        }        
    }
    

    private void mRequestGameOverMenu(){
        if ( pPopUpInterID > 0 ){
            clGameRefs.pMenuManager.pScript.pPopupManager.RequestDismissPopUp( pPopUpInterID );
            pPopUpInterID       = 0;
        }
        clGameRefs.pMenuManager.pScript.RequestMenuIndex( 2 );
        pPrgCtrl            = enPrgCtrl.Null;
    }

//NOTIFIABLE EVENTS can attach functions in this group to UI buttons etc... and they'll be called when the app receives the notification (to do something)
#region NOTIFIABLE EVENTS



    public void mStartFadeOut() {
        pStartSeq = enStartSeq.FadeIn;
    }

    /// <summary>
    /// Acts only after an interstitial was shown, the one case that leaves pPrgCtrl in Idle.
    /// </summary>
    public void mShowGameResults() {
        if ( pPrgCtrl == enPrgCtrl.Idle ){
            mEventGameOverBtPlayAgain();
        }
    }
	
    public void mStart (){  //NOTIFY: - called on button press
        
        clGameRefs.pAdManager.mShowBanner();


        //Create the Main Menu
        mCreateMainMenu();

        pMainMenu   = enMenuCtrl.FadeIn;
        pPrgCtrl    = enPrgCtrl.MainMenu;
    }

    public void mEventPlayerPoints (){ //NOTIFY: - called on player points
        clGameRefs.pHUD.pScript.mUpdateValues();
    }

    public void mEventPlayerTokens (){ //NOTIFY: - called on player tokens
        clGameData.pProperties.pTokens++;
        clGameRefs.pHUD.pScript.mUpdateValues();
    }

    public void mEventBtTutorial() {         //Notify: - Called on button press
        //Show Tutorial Menu
        clGameRefs.pMenuManager.pScript.RequestMenuIndex( 3 );
    }
                    
    public void mEventMainMenuBtPlay() {
        clGameRefs.pMenuManager.pScript.RequestClearMenu();
        // Only starts the fade-out; the run itself is created when the fade ends, in mMainMenu.
        pMainMenu                           = enMenuCtrl.FadeOut;		
    }

    /// <summary>
    /// Called by the engine as it enters DEAD. Clearing pDelayCounter restarts the game-over
    /// timeouts.
    /// </summary>
    public void mEventPlayerGameOver() {                        //Notify: - called on game over
        clGameRefs.pAdManager.mAvaliate();
        
        clGameData.pGame.pRunning           = false;
        clGameRefs.pHUD.pScript.mHide();
        mGameCenterPostScore();
        pDelayCounter   = 0.0f;
        pPrgCtrl        = enPrgCtrl.GameOver;        
    }

    /// <summary>
    /// The main-menu, shop and play-again handlers share the same reset and differ only in the step
    /// taken after the objects are destroyed.
    /// </summary>
    public void mEventGameOverBtMainMenu() {                    //Notify: - called on button press
        pResetGame          = enResetGame.FadeOut;
        pResetTarget        = enResetGame.MainMenu;
        pPrgCtrl            = enPrgCtrl.Reset;
    }

    public void mEventBtShop() {                                //Notify: - called on button press
        pResetGame          = enResetGame.FadeOut;
        pResetTarget        = enResetGame.Shop;
        pPrgCtrl            = enPrgCtrl.Reset;
    }
    
    public void mEventGameOverBtPlayAgain() {                   //Notify: - called on button press
        //1. Dismiss PopUp
        if ( pPopUpInterID > 0 ){
            clGameRefs.pMenuManager.pScript.pPopupManager.RequestDismissPopUp( pPopUpInterID );
            pPopUpInterID       = 0;
        }

        //2. Reset Level
        clIdleManager.GetInstance().ResetForNewRun();
        pResetGame          = enResetGame.FadeOut;
        pResetTarget        = enResetGame.PlayLevel;        
        pPrgCtrl            = enPrgCtrl.Reset;
    }
#endregion

    void Awake() {
        
    }

    void Start() {
        // Registers itself in clGameRefs so that the engine and the buttons can reach it. pPrgCtrl
        // stays Null until mStart is called.
        clGameRefs.pGameManager = transform.GetComponent<clGameManager>();
        pEnabled                = true;
        pPrgCtrl                = enPrgCtrl.Null;
    }

    void Update() {
        if ( pEnabled ){
            pDeltaTime = Time.deltaTime;

            switch ( pPrgCtrl ){
                case ( enPrgCtrl.Idle ):
                    break;
                case ( enPrgCtrl.MainMenu ):
                    mMainMenu();
                    break;
                case ( enPrgCtrl.Start ):
                    mStartSequence();                   
                    break;
                case ( enPrgCtrl.Play ):
                    break;
                case ( enPrgCtrl.Reset ):
                    mGameReset();
                    break;
                case ( enPrgCtrl.Victory ):
                    mVictory();
                    break;
                case ( enPrgCtrl.GameOver ):
                    mGameOver();                    
                    break;
            }
        }
    }
}
