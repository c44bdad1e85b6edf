/*
 * Animates a hand and arm that throws a stone. A root animator plays the idle and throw states,
 * and a sub animator plays the grip and point gestures. ThrowStone switches the root to the throw
 * state at a speed taken from clIdleManager's speed level. The ANIM_EVENT methods then return the
 * root to idle, make the engine's jumper fly, play the throw sound and start the exit. Update
 * handles a smooth pitch adjustment and the exit: after half a second it moves the hand toward
 * negative x and z and deactivates the object once z drops below -10. Showing and hiding are
 * handed to handPivot.
 */
using UnityEngine;

public class clHandManager : MonoBehaviour {

    [Header("Animators")]
    public Animator rootAnimator;
    public Animator subAnimator;

    [Header("Transform")]
    public Transform handAndArm;

    [Header("Position component")]
    public clMenuPositionComponent handPivot;

    //Animations paramters
    private int GrabStickFront = Animator.StringToHash("GrabStickFront");
    /// <summary>
    /// The trigger names are hashed once per instance and reused for every SetTrigger call.
    /// </summary>
    private int Point = Animator.StringToHash("Point");

    //Animator bools
    private const string cANIM_STATE = "pAnimState";

    //Animator values constants
    private const int cROOT_ANIM_IDLE = 0;
    /// <summary>
    /// Values written to the root animator's pAnimState integer.
    /// </summary>
    private const int cROOT_ANIM_THROW = 1;

    private float targetAngle;
    /// <summary>
    /// currentAngle is the pitch captured when AdjustHandAngle was called, not the live pitch;
    /// Update lerps away from it.
    /// </summary>
    private float currentAngle;
    private bool adjustingAngle;
    private bool leavingScene;

    /// <summary>
    /// Counts time only after leavingScene is set, and it gates the exit movement at 0.5 seconds.
    /// </summary>
    private float throwElapsedTime;

    private float adjustAngleInterpolationValue;

    [Header("DEBUG")]
    public bool DEBUG_Throw;

    /// <summary>
    /// throwed is set by ThrowStone and cleared only in Start.
    /// </summary>
    [Header("Data")]
    public bool throwed;

    // Use this for initialization
    void Start () {
        subAnimator.SetTrigger(GrabStickFront);

        rootAnimator.SetInteger(cANIM_STATE, cROOT_ANIM_IDLE);

        throwed = false;
        adjustingAngle = false;
        leavingScene = false;

        throwElapsedTime = 0.0f;
    }
	
	// Update is called once per frame
	void Update () {

        // The Inspector flag is consumed on the frame it is seen, so each tick triggers exactly
        // one throw.
        if (DEBUG_Throw)
        {
            DEBUG_Throw = false;
            ThrowStone();
        }

        if (adjustingAngle)
        {
            // At 0.5 per second, a full adjustment takes 2 seconds. For example, going from 10 to
            // 30 degrees gives 20 degrees after 1 second. Clamping the value to 1 makes the last
            // frame land exactly on the target.
            adjustAngleInterpolationValue += 0.5f * Time.deltaTime;

            if(adjustAngleInterpolationValue >= 1.0f)
            {
                adjustingAngle = false;
                adjustAngleInterpolationValue = 1.0f;
            }

            float newAngle = Mathf.Lerp(currentAngle, targetAngle, adjustAngleInterpolationValue);
            // Only the x Euler angle is replaced; y and z are read back from the current local
            // rotation.
            handAndArm.transform.localRotation = Quaternion.Euler(newAngle, handAndArm.transform.localRotation.eulerAngles.y, handAndArm.transform.localRotation.eulerAngles.z);
        }

        if (leavingScene)
        {
            // For the first 0.5 seconds after the release, time is only accumulated. After that
            // the hand moves 12 units per second along negative x and 10 along negative z in world
            // space.
            if(throwElapsedTime > 0.5f)
            {
                handAndArm.transform.Translate(-12.0f * Time.deltaTime, 0.0f, -10.0f * Time.deltaTime, Space.World);

                if(handAndArm.transform.position.z < -10.0f)
                {
                    // Deactivating the object also stops this Update.
                    gameObject.SetActive(false);
                }
            }
            else
            {
                throwElapsedTime += Time.deltaTime;
            }
        }
    }

    public void AdjustHandAngle(float targetAngle_)
    {
        currentAngle = handAndArm.eulerAngles.x;
        // The argument is an offset from the current pitch, not an absolute angle. Calling again
        // during an adjustment restarts the adjustment from wherever the hand is at that moment.
        targetAngle = currentAngle + targetAngle_;
        adjustAngleInterpolationValue = 0.0f;
        adjustingAngle = true;
    }

    public void ThrowStone()
    {
        //Speed level mapped to a normalized 0..1 scale
        int sLevel = clIdleManager.GetInstance().speedLevel;

        // Worked values: level 0 gives an animator speed of 0.5, level 25 gives about 0.503 and so
        // a speed of about 0.75, and level 50 or higher is clamped to 1 and gives a speed of 1.0.
        // clIdleManager must already exist.
        float moveSpeedBoost_offset = 1.0f * (sLevel / 49.75f);

        if(moveSpeedBoost_offset > 1.0f)
        {
            moveSpeedBoost_offset = 1.0f;
        }

        rootAnimator.speed = 0.5f + (0.5f * moveSpeedBoost_offset);
        rootAnimator.SetInteger(cANIM_STATE, cROOT_ANIM_THROW);
        this.throwed = true;
    }

    public void HideHand()
    {
        handPivot.SpringToHiddenPosition(0.0f);
    }

    public void ShowHand()
    {
        handPivot.SpringToShowingPosition(0.0f);
    }

    public void ANIM_EVENT_THROW_STONE()
    {
        // Sets the root back to its idle state and hands the flight to the engine's jumper.
        rootAnimator.SetInteger(cANIM_STATE, cROOT_ANIM_IDLE);
        clGameRefs.pEngine.pScript.jumper.Fly();

        // Starts the exit sequence handled in Update.
        leavingScene = true;
    }

    public void ANIM_EVENT_THROW_STONE_POINT()
    {
        // Plays the point gesture on the sub animator together with the throw sound.
        subAnimator.SetTrigger(Point);
        clGameRefs.pSoundManager.mPlaySound((int)enSFX.Throw);
    }

    public void ANIM_EVENT_RESET_IDLE_SUB_ANIM()
    {
        // Returns the sub animator to the grip pose used at startup.
        subAnimator.SetTrigger(GrabStickFront);
    }
}
