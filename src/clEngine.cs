/*
 * Runs one gameplay session as a per-frame state machine. Awake sets INIT, the first enabled and
 * unpaused Update initializes the components and starts pattern mode, and START_GAME hands the
 * fade-in to clGameManager. IDLE then processes the jumper, factory, dispenser and maestro each
 * frame. From IDLE, clIdleManager's game-over flag leads to DEAD, and a queued request leads to
 * MANAGE, which freezes processing until ReturnFromManageState. The speed value scrollFactor is
 * static, so it outlives each engine instance and is reset in Start.
 */
using UnityEngine;

public class clEngine : MonoBehaviour {
    private bool pEnabled;

    	//objects
	public clEnemyFactory       enemyFactory;
	public clMaestro			maestro;
	public clJumper             jumper;
    public clEnemyDispenser enemyDispenser;
    public clPrecision precision;
    public clInterface theInterface;

	//variables
	public int         currentState;
	public float       elapsedTime;

    //Vars to Manage Maestro
    public float  scrollFactorBackup;
    /// <summary>
    /// -1 means no slow motion, 0 holds the floor speed and 1 climbs back. Start sets -1 so that
    /// the first DoSlowMotion saves the current speed.
    /// </summary>
    public int    slowMotionState;
    public float  slowMotionElapsedTime;

    //Vars to manage Scroll Factor;
    public bool allowScrollFactorManipulator;
    /// <summary>
    /// When allowScrollFactorManipulator is on, Update copies this into scrollFactor at the start
    /// of every frame, even while paused, replacing whatever the previous frame left. Slow motion
    /// then adjusts it within the same frame.
    /// </summary>
    public float scrollFactorManipulator;
    public static float DEFAULT_SCROLL_FACTOR = 1f;
    public static float scrollFactor = 1f;

    //Vars to manage eState_MANAGE
    public bool requestStateManageFlag = false;
    /// <summary>
    /// EnterManageState and ReturnFromManageState both branch on this value, so the exit mirrors
    /// the entry only while it still holds the action that was accepted.
    /// </summary>
    public int lauchManageStateAction;


    //STATES
    public const int STATE_DEAD       = -1;
	public const int STATE_INIT       =  0;
	public const int STATE_START_GAME =  1;
    public const int STATE_IDLE = 2;
	public const int STATE_MANAGE     = 3;

    //MANAGE_ACTIONS
    public const int MANAGE_ACTION_NONE     = -1;
    public const int MANAGE_ACTION_MENU     = 0;
    public const int MANAGE_ACTION_EVENT    = 1;

    float bestScore;
    public static int waveNumber = 0;
    public static int currentPlayerLevelBuffer = 0;

    bool dumData = false;

    public static bool tutorialModeActive = false;

    /// <summary>
    /// Freezes scrolling and starts the two-phase slow-motion curve; the pre-freeze speed is kept
    /// so phase 1 can climb back to it (a slow motion already running keeps the speed it saved).
    /// </summary>
    public void DoSlowMotion() {
        if (slowMotionState == -1) scrollFactorBackup = scrollFactor;
        scrollFactor = 0;
        slowMotionState = 0;
        slowMotionElapsedTime = 0f;
    }

    public void mEnabled(bool aEnabled) {
        pEnabled = aEnabled;
    }

    public void mChangeCharacter() {
    }

    void Awake() {
        // Awake runs before any Update, so the first enabled frame takes the INIT branch.
        currentState = STATE_INIT;
    }

    void Start() {
        pEnabled = true;
        requestStateManageFlag = false;
        lauchManageStateAction = MANAGE_ACTION_NONE;
        waveNumber = 0;
        scrollFactor = DEFAULT_SCROLL_FACTOR;
        slowMotionState = -1;
        bestScore = clGameRefs.pProfileManager.mGetScoreBest();

    }

    //FUNCIONES PARA MANEJAR EL ESTADO DE MENUS

    public void RequestManageState(int requestedAction) {
        // Accepted only in IDLE. The flag is acted on by the next unpaused IDLE frame, and a game
        // over in that frame takes priority over it.
        if(currentState == STATE_IDLE) {
            requestStateManageFlag = true;
            lauchManageStateAction = requestedAction;
        }
    }

    void EnterManageState() {
        requestStateManageFlag = false;

        clNotificationCenter.PostNotification( this, "NTF_GLB_PAUSE_ANIMATIONS" );
        
        switch(lauchManageStateAction) {
            case MANAGE_ACTION_NONE:                
                break;
            
            case MANAGE_ACTION_MENU:                
                clGameRefs.pMenuManager.pScript.RequestMenuIndex( 4 );
                // With Time.timeScale at 0, Unity's Time.deltaTime reads 0, so scaled-time timers
                // stop until ReturnFromManageState sets it back to 1.
                Time.timeScale = 0;
                break;
            
            case MANAGE_ACTION_EVENT:
                if (dumData) Debug.Log("ENGINE: entered MANAGE_ACTION_EVENT");

                break;
            }
            
        // In MANAGE, Update processes no components for any action.
        currentState = STATE_MANAGE;
    }

    public void ReturnFromManageState() {
        switch(lauchManageStateAction) {
            case MANAGE_ACTION_NONE:                
                break;
            
            case MANAGE_ACTION_MENU:
                clGameRefs.pMenuManager.pScript.RequestClearMenu();
                Time.timeScale = 1;

                break;
            
            case MANAGE_ACTION_EVENT:
                if (dumData) Debug.Log("ENGINE: exited MANAGE_ACTION_EVENT");

                break;
        }

        clNotificationCenter.PostNotification( this, "NTF_GLB_UNPAUSE_ANIMATIONS" );

        currentState = STATE_IDLE;
    }

    void FinishObjects() {
        jumper.Finish();
        enemyDispenser.Finish();
        enemyFactory.Finish();
        maestro.Finish();
        precision.Finish();
        theInterface.Finish();
    }

    /// <summary>
    /// Advances the slow-motion curve by one frame. Example at 60 fps, deltaTime about 0.0167:
    /// DoSlowMotion sets the speed to 0, and phase 0 subtracts 1.67 and clamps it to 0.2, holding
    /// it there for about 24 frames until 0.4 s have passed. Phase 1 then adds about 0.083 per
    /// frame, climbing from 0.2 to a saved speed of 1 in about 0.16 s.
    /// </summary>
    void ProcessSlowDown() {
        switch (slowMotionState) {
            default:
            break;

            case 0:
                scrollFactor -= 100*Time.deltaTime;

                if (scrollFactor<0.2f){
                    scrollFactor = 0.2f;
                }

                slowMotionElapsedTime += Time.deltaTime;
                
                if (slowMotionElapsedTime >= 0.4f) {
                    slowMotionState++;
                }
            break;

            case 1:
                scrollFactor += 5*Time.deltaTime;

                if (scrollFactor >= scrollFactorBackup) {
                    scrollFactor = scrollFactorBackup;
                    // Back to -1 so that the next DoSlowMotion saves a fresh backup instead of
                    // keeping this one.
                    slowMotionState = -1;
                }
            break;
        }
    }

    void Update() {
        if (allowScrollFactorManipulator) {
            scrollFactor = scrollFactorManipulator;
        }

        if ( pEnabled && ( !clGameData.pGame.pPaused ) ){

			switch ( currentState ){
                case STATE_INIT:
                    enemyFactory.Init();
                    jumper.Init();
                    precision.Init();
                    enemyDispenser.Init();
                    maestro.Init();
                    theInterface.Init();
                    elapsedTime = 0;

                    maestro.Process();

                    enemyDispenser.StartPatternMode();

                    currentState = STATE_START_GAME;
                break;

                case STATE_START_GAME:
                    // clGameManager's start sequence waits for this call before it begins its
                    // fade-in.
                    clGameRefs.pGameManager.mStartFadeOut();
                    currentState = STATE_IDLE;
                break;

                case STATE_IDLE:
                    jumper.Process();
                    enemyFactory.Process();
                    enemyDispenser.Process();

                    maestro.Process();

                    //Process Slow Motion
                    ProcessSlowDown();

                    // Checked after this frame's processing and ahead of any pending manage
                    // request.
                    if (clIdleManager.GetInstance().triggerGameOver) {
                        if (dumData) Debug.Log("ENGINE: GAME OVER!");

                        FinishObjects();

                        currentState = STATE_DEAD;

                        clGameRefs.pHUD.pObject.SetActive(false);

                        clGameRefs.pGameManager.mEventPlayerGameOver();

                    }
                    else if (requestStateManageFlag == true) {
                        EnterManageState();
                    }
                break;

                case STATE_MANAGE:
                    switch (lauchManageStateAction) {
                        case MANAGE_ACTION_NONE:
                        break;

                        case MANAGE_ACTION_MENU:
                        break;

                        case MANAGE_ACTION_EVENT:
                        break;
                    }
                break;


			// After game over, the jumper, factory and dispenser keep running and slow motion runs
			// to its end, but the maestro is no longer processed.
			case STATE_DEAD:                
                jumper.Process();
                enemyFactory.Process();
                enemyDispenser.Process();
                ProcessSlowDown();
                break;
            }
        }
    }

    
}
