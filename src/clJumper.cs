/*
 * Drives a ball that is launched forward, collects the objects it touches, and ends the run when
 * it stalls or is asked to stop. Process is called from outside and runs the state machine: INIT
 * moves to IDLE, Fly switches to FLYING, a stall or RequestEndRun moves to SINKING, and SINKING
 * reports the run and moves to DEAD. While FLYING, FixedUpdate applies the physics each step: a
 * one-shot launch push, forward force while forceTime lasts, steering from touch or mouse,
 * downforce by height, and x/y limits. DetectAttachments also runs each flying step and adds up
 * hoardingValue, which Process sends to the interface and to the end of the run. Init must run
 * before Fly, because it creates attachedEnemyList and sets idleManager.
 */
using System.Collections.Generic;
using UnityEngine;


public class clJumper : MonoBehaviour
{
    /// <summary>
    /// Values for perfectInitialBoostState and shutdownBlurState: 0 means nothing pending, 1 a
    /// power throw, 2 a normal throw. shutdownBlurState is also set to -1 once the blur is off.
    /// </summary>
    private const int cBOOST_DISABLED = 0;
    private const int cBOOST_PERFECT = 1;
    private const int cBOOST_STANDARD = 2;
    /// <summary>
    /// Fly adds skippingLevel + 1 to this, so skippingLevel 2 allows 8 objects per run.
    /// </summary>
    public const int cBASE_GRAB_COUNT = 5;
    public enum ePlayerState
    {
        IDLE,
        INIT,
        FLYING,
        SINKING,
        DEAD = 333
    }
    public ePlayerState currentState;
    public bool DEBUG_changeState;
    public bool DEBUG_outputSkipTapData;
    public bool DEBUG_outputSkipVisualData;
    public clEnemyFactory enemyFactory;
    public bool willDie;
    public bool isInvincible;
    public bool DEBUG_AutoStep;
    public clIdleManager idleManager;
    public clPrecision precision;

    public GameObject parPowerThrow;

    public Rigidbody rb;

    public SphereCollider theCollider;

    [Header("Movement Data")]
    public float size;
    public float speed;
    public float forceTime;
    public float hoardingMaxObjects;
    public float previousZ;
    public float sameDeltaZElapsedTime;

    [Header("Stone and Jumper")]
    public Transform shadowTransform;
    float defaultShadowScale;
    Transform pTransform;
    public MeshRenderer mrTheBall;

    public const float cTRANSFORM_Z_SCORE_MULT = 1.0f;
    int collisionLayerMask;


    /// <summary>
    /// Leaves the state at INIT, so the next Process call resets side input and moves to IDLE.
    /// </summary>
    public void Init()
    {
        pTransform = transform;
        enemyFactory = clGameRefs.pEngine.pScript.enemyFactory;

        idleManager = clIdleManager.GetInstance();
        shadowTransform.gameObject.SetActive(true);

        attachedEnemyList = new List<clEnemyBase>(100);
        // Falls from 1.1 at strength level 0 to 0.1 at cMAX_LEVEL; at half of cMAX_LEVEL it is
        // 0.6.
        downPitch = Mathf.Lerp(1.1f, 0.1f, (float)clIdleManager.GetInstance().strengthLevel / clIdleManager.cMAX_LEVEL);
        downForce = 300f;
        currentState = ePlayerState.INIT;
    }

    /// <summary>
    /// Applies the player material stored at the profile's shop index.
    /// </summary>
    public void UpdateCharacter(bool deletePrevious)
    {
        int shopIndex = clGameRefs.pProfileManager.mGetShopIndex();
        mrTheBall.material = clShopAssets.instance.playerMaterials[shopIndex];
    }

    void InitSideMoveInput()
    {
        hadInputLastFrame = false;
        hasInput = false;
        touchDelta = Vector2.zero;
    }

    /// <summary>
    /// Called once per flying physics step. On the first step of a press it only records the anchor
    /// touchDownPos. While the press is held, touchDelta is the offset from the anchor, and the
    /// anchor creeps toward the finger. On release, touchDelta is zeroed.
    /// </summary>
    void HandleSideMoveInput()
    {
        hasInput = false;
        bool _inputWasProcessed = false;
        Vector2 _inputPosition = Vector2.zero;

        // Android and iOS - Check for touch
        if (Input.touchCount > 0)
        {
            _inputPosition = Input.touches[0].position;
            _inputWasProcessed = true;
        }
        
        //PC - Check for mouse input
        if (SystemInfo.deviceType == DeviceType.Desktop && Input.GetButton("Fire1"))
        {
            _inputPosition = Input.mousePosition;
            _inputWasProcessed = true;
        }

        if (_inputWasProcessed)
        {
            hasInput = true;
        }

        if (hadInputLastFrame == false)
        {
            if (hasInput)
            {
                touchDownPos = _inputPosition;
                hadInputLastFrame = true;
                
            }
        }
        else
        {
            if (hasInput)
            {
                hadInputLastFrame = true;

                touchDelta = _inputPosition - touchDownPos;
                // A factor of 1 × deltaTime moves the anchor 2% of the gap per 0.02 s step, so a
                // finger held still slowly loses its steering offset.
                touchDownPos= Vector2.Lerp( touchDownPos, _inputPosition , 1f * Time.deltaTime);
            }
            else
            {
                hadInputLastFrame = false;
                touchDelta = Vector2.zero;
            }
        }
    }
    
   

    /// <summary>
    /// For size 4, the rest height is 4 × 0.5 + 0.1 = 2.1, which keeps the ball just above the
    /// ground. The shadow's scale is stored so Process can shrink it from there.
    /// </summary>
    public void UpdateSizeToIdleManager()
    {
        size = clIdleManager.GetInstance().GetStrengthForCurrentLevel();
        transform.localScale = new Vector3(size, size, size);
        
        defaultPlayerYpos = (size * 0.5f) + 0.1f ;
        transform.position = new Vector3(0, defaultPlayerYpos, 0);

        shadowTransform.localScale = transform.localScale * 0.8f;
        defaultShadowScale = shadowTransform.localScale.x;
    }

    void Start()
    {
        UpdateCharacter(false);
        // This stores a layer index, not a mask; DetectAttachments shifts it into a mask.
        collisionLayerMask = LayerMask.NameToLayer("Collision");

        rb = GetComponent<Rigidbody>();
        theCollider = GetComponent<SphereCollider>();
        UpdateSizeToIdleManager();
        shadowTransform.gameObject.SetActive(true);
        shadowTransform.rotation = Quaternion.Euler(90, 0, 0);


        // The handlers below are empty. Finish removes these same two observers.
        clNotificationCenter.AddObserver(this, "NTF_GLB_PAUSE_ANIMATIONS");
        clNotificationCenter.AddObserver(this, "NTF_GLB_UNPAUSE_ANIMATIONS");

    }

    public void Finish()
    {
        clNotificationCenter.RemoveObserver(this, "NTF_GLB_PAUSE_ANIMATIONS");
        clNotificationCenter.RemoveObserver(this, "NTF_GLB_UNPAUSE_ANIMATIONS");
        idleManager = null;
        precision = null;
    }

    /// <summary>
    /// AddJumpingBoost sets the timer to exactly this value. FixedUpdate gives an upward push only
    /// on the step where the timer still equals it, then counts down, and downforce is skipped
    /// until the timer runs out.
    /// </summary>
    const float cJUMP_BOOST_TIME = 1.5f;

    public void AddJumpingBoost()
    {
        boostingJumpElapsedTime = cJUMP_BOOST_TIME;
        mFireParticle("PerfectSpeedBurst", Vector3.zero, false);
    }

    /// <summary>
    /// This is only a request. The next FLYING physics step spends it as a single velocity change
    /// of speed along z.
    /// </summary>
    public void AddSpeedBoost()
    {
        speedBoostRequest = true;
        mFireParticle("PerfectSpeedBurst", Vector3.zero, false);

    }

    /// <summary>
    /// Acts only while FLYING. The order within a step is: pending pushes, attachments, forward
    /// force, steering, downforce, then the position limits.
    /// </summary>
    void FixedUpdate()
    {
        if (currentState == ePlayerState.FLYING)
        {

            if (speedBoostRequest)
            {
                speedBoostRequest = false;
                rb.AddForce(Vector3.forward * speed, ForceMode.VelocityChange);
            }

            // Fly sets one of these two states, so the run starts with exactly one velocity push
            // of speed along z, and the state then goes back to disabled.
            if(perfectInitialBoostState == cBOOST_PERFECT)
            {
                perfectInitialBoostState = cBOOST_DISABLED;
                rb.AddForce(Vector3.forward * speed, ForceMode.VelocityChange);
            }

            if(perfectInitialBoostState == cBOOST_STANDARD)
            {
                perfectInitialBoostState = cBOOST_DISABLED;
                rb.AddForce(Vector3.forward * speed, ForceMode.VelocityChange);
            }

            DetectAttachments();

            // Forward distance moved since the last physics step; it is used to scale steering
            // after the powered phase.
            deltaRbZ = Mathf.Abs(rb.position.z - previousRbZ);

            float speedmulti = (float)idleManager.speedLevel / clIdleManager.cMAX_LEVEL;
            float sidemultiplyer = 1;
            // The steering gain goes from 5 at speed level 0 to 22 at cMAX_LEVEL.
            float ForceMultiplyer = Mathf.Lerp(5f, 22f, speedmulti);


            float applySpeedModifier = 100f;
            // Apply forward movement
            if (forceTime > 0)
            {
                rb.AddForce(Vector3.forward * speed, ForceMode.Acceleration);

                rb.AddTorque(Vector3.right * (speed * 0.25f), ForceMode.Acceleration);
                // Records the last powered step's distance as the reference for sidemultiplyer
                // once forceTime runs out.
                maxRbzDelta = deltaRbZ;
            }
            else
            {
                // process speed factor, should not eat end of the jump too quickly

                sidemultiplyer = deltaRbZ / (maxRbzDelta != 0 ? maxRbzDelta : 0.1f);
                // Steering shrinks as the ball slows: a step of 0.3 against a reference of 0.6
                // gives 0.5. The clamp keeps it within 0..1, and a zero reference is replaced by
                // 0.1.
                sidemultiplyer = Mathf.Clamp(sidemultiplyer, 0, 1);
            }



            HandleSideMoveInput();
            float processXPos = 0;

            if (hasInput)
            {
                processXPos = touchDelta.x * Time.deltaTime * ForceMultiplyer;
                // The raw steering value is clamped to ±100 before being scaled down by speed
                // loss.
                processXPos = sidemultiplyer * Mathf.Clamp(processXPos, -applySpeedModifier, applySpeedModifier);

                // Since && binds before ||, force is applied unless it would push further out
                // beyond ±100 in x.
                if (pTransform.position.x > -100 && processXPos < 0 || pTransform.position.x < 100 && processXPos > 0)
                {
                    bool useVelocityMode = true;
                    // Steering against the current x velocity is halved but applied as an instant
                    // velocity change, so the ball turns back at once.
                    if ((rb.velocity.x < 0 && processXPos > 0) || (rb.velocity.x > 0 && processXPos < 0))
                    {
                        useVelocityMode = false;
                        processXPos = processXPos * 0.5f;
                    }
                    rb.AddForce(new Vector3(processXPos, 0, 0), useVelocityMode ? ForceMode.Acceleration : ForceMode.VelocityChange);
                }
                // The roll torque follows the steering even when the boundary check above blocked
                // the force.
                rb.AddTorque(Vector3.forward * -(processXPos * 0.1f), ForceMode.Acceleration);

            }
            
            // Keeps counting below zero; any value ≤ 0 means the powered phase is over.
            forceTime -= Time.deltaTime;

            // Apply Downforce

            if (boostingJumpElapsedTime <= 0)
            {
                // With downForce 300 from Init, the pull is 300 above y 150, 150 above 100, 75
                // above 50, and 15 above rest height + 1.1. There is none near the ground.
                if (rb.position.y > 150)
                {
                    rb.AddForce(new Vector3(0, -downForce, 0), ForceMode.Acceleration);
                }
                else
                    if (rb.position.y > 100)
                {
                    rb.AddForce(new Vector3(0, -downForce * 0.5f, 0), ForceMode.Acceleration);
                }
                else
                    if (rb.position.y > 50)
                {
                    rb.AddForce(new Vector3(0, -downForce * 0.25f, 0), ForceMode.Acceleration);
                }
                else
                        if (rb.position.y > (defaultPlayerYpos + 1.1f))
                {
                    rb.AddForce(new Vector3(0, -downForce * 0.05f, 0), ForceMode.Acceleration);
                }
           }
            else
            {
                // An exact float comparison, true only on the first step after AddJumpingBoost set
                // the timer; it adds 40 to 55 units of upward velocity.
                if(boostingJumpElapsedTime == cJUMP_BOOST_TIME)
                {
                    rb.AddForce(new Vector3(0, 40f + UnityEngine.Random.Range(0f, 15f), 0), ForceMode.VelocityChange);
                }
                boostingJumpElapsedTime -= Time.deltaTime;
            }
             
            //Safety
            if (rb.position.x < -100)
            {
                rb.AddForce(new Vector3(200, 0, 0), ForceMode.Acceleration);
            }
            if (rb.position.x > 100)
            {
                rb.AddForce(new Vector3(-200, 0, 0), ForceMode.Acceleration);
            }
            if (rb.position.x < -180)
            {
                rb.position = new Vector3(-180, rb.position.y, rb.position.z);
            }
            if (rb.position.x > 180)
            {
                rb.position = new Vector3(180, rb.position.y, rb.position.z);
            }
            if (rb.position.y < -50)
            {
                rb.position = new Vector3(0, 150, rb.position.z + 25);
            }

            flightPreviousY = rb.position.y;

        }

        // Updated on every step, not only in flight, so the first flying step measures deltaRbZ
        // from the last resting position.
        previousRbZ = rb.position.z;


    }

    /// <summary>
    /// Radius 0.51 × scale reaches just past the surface of a sphere collider of radius 0.5 scaled
    /// by the same factor. For each hit, clEnemyBase is looked up on the collider's object, then on
    /// its ancestors.
    /// </summary>
    public void DetectAttachments()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, transform.localScale.x * 0.51f, 1 << collisionLayerMask);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            clEnemyBase enemyScript = hitColliders[i].gameObject.GetComponent<clEnemyBase>();
            if (!enemyScript)
            {
                var traverseParent = hitColliders[i].gameObject.transform.parent;
                while (traverseParent != null)
                {
                    enemyScript = traverseParent.gameObject.GetComponent<clEnemyBase>();
                    if (enemyScript)
                    {
                        break;
                    }
                    traverseParent = traverseParent.parent;
                }
            }

            if (enemyScript)
            {
                // Process Attachment and Add score
                
                if (enemyScript.factoryType != clEnemyFactory.cENEMY_S)
                {
                    // Once the cap is reached, this returns from the method and skips every
                    // remaining collider of this step. Objects of type cENEMY_S skip this check
                    // and can still attach.
                    if (hoardedObjectsThisRun >= hoardingMaxObjects)
                    {
                        return;
                    }
                }

                // AttachToPlayer reports whether the object accepted the attachment; the score and
                // count change only on true.
                if (enemyScript.AttachToPlayer())
                {
                    // process feedback
                    if (clGameRefs.pProfileManager.mGetVibration())
                    {

                        // A medium pulse when the object's attachLevel equals the player's
                        // strength level, a light pulse otherwise.
                        if (clEnemyDispenser.cENEMY_META[enemyScript.factoryType].attachLevel == idleManager.strengthLevel)
                        {
                            clIOSTools.Impact(clIOSTools.ImpactFeedback.Midium);
                        }
                        else
                        {
                            clIOSTools.Impact(clIOSTools.ImpactFeedback.Light);
                        }
                    }

                    attachedEnemyList.Add(enemyScript);
                    
                    
                    // Value is the object's marketValue times the run multiplier, which Fly sets
                    // to 1.
                    float objMktValue = clEnemyDispenser.cENEMY_META[enemyScript.factoryType].marketValue * hoardingMarketValueMultiplier;
                    hoardingValue += objMktValue;

                    hoardedObjectsThisRun++;

                    // Each attachment that leaves the count at or above the cap fires the FULL
                    // text, icon, sound and end-run button.
                    if (hoardedObjectsThisRun >= hoardingMaxObjects)
                    {
                        // mark run as ended for interface
                        if(clTutorial.instance != null) { clTutorial.HideAndDestroy(); }

                        FireFullFeedback("FULL");
                        
                        clGameRefs.pEngine.pScript.theInterface.EnableIcoFull();
                        clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_FULL);
                        
                        endRunEnabledOnInterface = true;
                        clGameRefs.pEngine.pScript.theInterface.EnableEndRunButton();

                    }
                    // Counted separately from hoardedObjectsThisRun, on every accepted attachment.
                    currentObjectCount++;

                }
                else if (clGameRefs.pProfileManager.mGetVibration() && enemyScript.GUID != refusedGUID)
                {
                    // A failed attach gives one heavy pulse per object, if vibration is on.
                    refusedGUID = enemyScript.GUID;
                    // Only the last refused GUID is kept, so two refused objects touched in turn
                    // pulse each time.
                    clIOSTools.Impact(clIOSTools.ImpactFeedback.Heavy);
                }



            }
            else
            {
                Debug.Log("WARNING: Collider Detected by player attach routine but no enemy script found even in parent scan: " + hitColliders[i].gameObject.name);
            }
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance: Fly sets it and SINKING clears it.
    /// </summary>
    public static bool isFlying = false;


    /// <summary>
    /// Call once per frame. It advances the state machine and then places the shadow, in every
    /// state.
    /// </summary>
    public void Process()
    {
        switch (currentState)
        {
            case ePlayerState.INIT:
                currentState = ePlayerState.IDLE;
                InitSideMoveInput();
                break;
            case ePlayerState.IDLE:
                break;
            case ePlayerState.FLYING:
                
                if (shutdownBlurState == cBOOST_PERFECT)
                {
                    // With a total of 15, the blur goes off once forceTime falls below 14.25.
                    // Setting -1 stops a repeat.
                    if (forceTime < totalForceTime * 0.95f)
                    {
                        shutdownBlurState = -1;
                        clGameRefs.pMainCamera.pScript.SetBlur(false);
                    }
                }

                float deltaMoveZ= Mathf.Abs(pTransform.position.z - previousZ);

                // A stall counts only after the powered phase: under 0.1 of z movement per call,
                // for more than 1 s in total, switches to SINKING. The break skips the previousZ
                // and progress updates for that call.
                if (deltaMoveZ < 0.1f && forceTime <= 0)
                {
                    sameDeltaZElapsedTime += Time.deltaTime;
                    if (sameDeltaZElapsedTime > 1f)
                    {
                        currentState = ePlayerState.SINKING;
                        break;
                    }
                }
                else
                {
                    sameDeltaZElapsedTime = 0;
                }

                previousZ = pTransform.position.z;
                clGameRefs.pEngine.pScript.theInterface.UpdateProgress((int)hoardingValue);
                break;
            // Runs for one call only. It records stats, reports hoardingValue truncated to int,
            // then moves to DEAD.
            case ePlayerState.SINKING:
                isFlying = false;
                if (shutdownBlurState == cBOOST_PERFECT)
                {
                    clGameRefs.pMainCamera.pScript.SetBlur(false);
                    shutdownBlurState = -1;
                }
                // process idle end run notification
                clGameRefs.pProfileManager.mStatsAddHoarded(hoardedObjectsThisRun);
                clGameRefs.pProfileManager.mStatsIncGamesPlayed();
                idleManager.EventEndRun((int)hoardingValue);
                

                clGameRefs.pEngine.pScript.theInterface.EventEndRun();
                clSubMap.UpdateMapExploreLevel(false);
                willDie = true;
                currentState = ePlayerState.DEAD;
                break;
            case ePlayerState.DEAD:
                break;
        }

        // Process Shadow position
        shadowTransform.position = new Vector3(pTransform.position.x, 0.08f, pTransform.position.z - 0.25f);

        // The shadow shrinks linearly with height: at y 15 it is half size, and at y 30 or more it
        // is zero.
        float shadowFactor = pTransform.position.y / 30f;
        shadowFactor = 1f - Mathf.Clamp(shadowFactor, 0, 1);

        shadowTransform.localScale = new Vector3(defaultShadowScale * shadowFactor, defaultShadowScale * shadowFactor, 1);
    }

    public void Fly()
    {

        // Power throw adds 20% of the level speed. The precision stage value multiplies the level
        // speed first.
        speed = idleManager.GetSpeedForCurrentLevel() * (precision.valStage[clPrecision.STAGE_SPEED]) + (precision.powerThrow ? (idleManager.GetSpeedForCurrentLevel() * 0.2f) : 0);
        hoardingMaxObjects = (idleManager.skippingLevel + 1) + clJumper.cBASE_GRAB_COUNT;
        hoardingMarketValueMultiplier = 1;

        // Computed before the 10..90 clamp below. Speed 5 gives forceTime 4 but a clamped speed of
        // 10, and anything from 18.75 up is capped at 15.
        forceTime = speed * 0.8f;

        if (forceTime > 15)
        {
            forceTime = 15;
        }

        totalForceTime = forceTime;

        // A heavier ball at higher strength levels makes the fixed forces and accelerations
        // relative to mass act differently.
        rb.mass = idleManager.strengthLevel + 1;

        clGameRefs.pEngine.pScript.theInterface.SetMaxForce(forceTime);

        if (speed < 10)
        {
            speed = 10;
        }

        if (speed > 90)
        {
            speed = 90;
        }

        // On a power throw, the blur stays on until Process sees forceTime drop below 95% of its
        // starting value.
        if (precision.powerThrow)
        {
            perfectInitialBoostState = cBOOST_PERFECT;
            shutdownBlurState = cBOOST_PERFECT;
            clGameRefs.pMainCamera.pScript.SetBlur(true);

            clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_HYPER_THROW);

            if (clGameRefs.pProfileManager.mGetVibration())
            {
                clIOSTools.Impact(clIOSTools.ImpactFeedback.Midium);
            }

            mFireParticle("PerfectSpeedBurst", Vector3.zero, false);
        }
        else
        {
            shutdownBlurState = -1;
            perfectInitialBoostState = cBOOST_STANDARD;
        }

        previousZ = pTransform.position.z;
        sameDeltaZElapsedTime = 0;

        currentState = ePlayerState.FLYING;

        isFlying = true;
    }

    /// <summary>
    /// Acts only while FLYING and only while processEndRunRequest is false; the next Process call
    /// runs SINKING.
    /// </summary>
    public void RequestEndRun()
    {
        // Force end
        if(currentState == ePlayerState.FLYING && processEndRunRequest == false)
        {
            processEndRunRequest = true;
            currentState = ePlayerState.SINKING;
        }
    }

    #region Notifications

    public void NTF_GLB_PAUSE_ANIMATIONS()
    {

    }

    public void NTF_GLB_UNPAUSE_ANIMATIONS()
    {

    }

    #endregion


    // PROTECTED

    protected void mFireParticle(string aParticle, Vector3 aPosition, bool aLocal, Transform t = null)
    {
        // Loads the prefab "Particles/PAR_" plus the name; an empty name does nothing. A non-local
        // particle is parented to the engine at a world position; a local one goes under t at a
        // local offset.
        if (aParticle.Length > 0)
        {
            string particlePath = "Particles/PAR_" + aParticle;
            GameObject pE = Instantiate(Resources.Load(particlePath)) as GameObject;
            if (pE != null)
            {
                pE.name = aParticle;
                if (!aLocal)
                {

                    pE.transform.parent = clGameRefs.pEngine.pTransform;
                    pE.transform.position = aPosition;

                }
                else
                {
                    if (aLocal == true)
                    {
                        pE.transform.parent = t;
                        pE.transform.localPosition = aPosition;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the text particle at world position (0, 2, 0) and hands it the message to show.
    /// </summary>
    public void FireSkipTapFeedback(string msg)
    {
        string textParticlePath = "Particles/TextParticleSkipTap";

        GameObject tP = Instantiate(Resources.Load(textParticlePath),
            new Vector3(0, 2f, 0), Quaternion.identity) as GameObject;
        tP.GetComponent<clTextParticle>().ActivateWithText(msg);
    }

    public void FireFullFeedback(string msg)
    {
        string textParticlePath = "Particles/TextParticleFull";

        GameObject tP = Instantiate(Resources.Load(textParticlePath),
            new Vector3(0, 2f, 0), Quaternion.identity) as GameObject;
        tP.GetComponent<clTextParticle>().ActivateWithText(msg);
    }

    /// <summary>
    /// Only flags willDie, unless invincible or already flagged; Process does not read willDie.
    /// </summary>
    public void NotifyEnemyContact(int enemyID)
    {
        if (isInvincible)
        {
            return;
        }

        if (willDie)
        {
            return;
        }

        willDie = true;
    }

    public void NotifyGroundContact()
    {
        if (isInvincible)
        {
            return;
        }

        if (willDie)
        {
            return;
        }

        willDie = true;
    }

    /// <summary>
    /// Only the collider's own object is checked for clEnemyBase, not its parents, so a child
    /// collider of an enemy counts as ground contact.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        clEnemyBase enemyScript = other.GetComponent<clEnemyBase>();
        if (!enemyScript)
        {
            NotifyGroundContact();
        }
    }

    private float downPitch;
    public float downForce;
    public float defaultPlayerYpos;
    public float boostingJumpElapsedTime;
    private float totalForceTime;

    /// <summary>
    /// Holds cBOOST_PERFECT while the power-throw blur is on, and -1 after it is cleared or for a
    /// normal throw.
    /// </summary>
    int shutdownBlurState = cBOOST_DISABLED;
    public int perfectInitialBoostState = cBOOST_DISABLED;

    /// <summary>
    /// Running total of attached market values; it is truncated to int for the progress bar and end
    /// of run.
    /// </summary>
    public float hoardingValue;
    float hoardingMarketValueMultiplier;


    public int flightState;

    public float flightMaxHeight;
    public float flightElapsedTime;
    /// <summary>
    /// Written at the end of every flying physics step.
    /// </summary>
    public float flightPreviousY;

    public int hoardedObjectsThisRun;
    int refusedGUID;

    public int currentObjectCount;
    public bool endRunEnabledOnInterface;
    public bool processEndRunRequest = false;

    public List<clEnemyBase> attachedEnemyList;

    public bool speedBoostRequest;
    public Vector2 touchDownPos;
    public Vector2 touchDelta;
    public bool hadInputLastFrame;
    public bool hasInput;

    /// <summary>
    /// These link consecutive physics steps: the last z position, the distance moved this step, and
    /// the last powered step's distance.
    /// </summary>
    public float previousRbZ;
    public float deltaRbZ;
    public float maxRbzDelta;

}
