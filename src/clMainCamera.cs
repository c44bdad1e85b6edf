/*
 * Runs the gameplay camera. Awake caches the transform, fetches the depth-of-field settings of a
 * post-processing volume, registers the camera in clGameRefs and sets the round start pose. Each
 * LateUpdate then fades the volume weight according to blurState. It also recomputes playerOffset
 * from the idle manager's strength level, eases toward the jumper plus that offset, and tilts from
 * angleOnGround toward angleOnAir as the jumper climbs. SetBlur only chooses the fade direction
 * and the focus values; LateUpdate does the fading frame by frame.
 */
using UnityEngine;

public class clMainCamera : MonoBehaviour
{
    enum enPrgCtrl
    {
        Null,
        Idle,
        Move
    }

    #region VARIABLES

    private enPrgCtrl pPrgCtrl;
    private bool pEnabled;

    [HideInInspector]
    public stViewSize pViewSize;

    [HideInInspector]
    public stAperture pAperture;

    [HideInInspector]
    public float pAR;

    private Transform pTransform;
    public Camera pCamera;

    private float pScaleHeight;

    private stShake pShake;

    #endregion



    public void mReset()
    {
        ResetForNewRound();
    }

    public void mSetCtrlToMove()
    {
        pPrgCtrl = enPrgCtrl.Move;
    }

    public void mSetCtrlToIdle()
    {
        pPrgCtrl = enPrgCtrl.Idle;
    }

    public struct stViewSize
    {
        public float pWidth;
        public float pHeight;

        /// <summary>
        /// Orthographic size is half the visible height in world units, so a size of 5 at aspect
        /// 1.5 gives a view 10 high and 15 wide.
        /// </summary>
        public void mSetCurrent(float aOrthographicSize, float aAspectRatio)
        {
            pHeight = 2f * aOrthographicSize;
            pWidth = pHeight * aAspectRatio;
        }
    }

    public struct stAperture
    {
        public float pFront;
        public float pBack;
        public float pTop;
        public float pBottom;
    }

    public struct stShake
    {
        public bool pEnabled;
        public int pType;

        public float pDelay;
        public float pDecay;
        public float pIntensity;

        public Vector3 pOriginalPos;
        public Quaternion pOriginalRot;
    }
    
    [HeaderAttribute("Cam Settings")]
    public float lerpValue;
    public bool lerpWithDeltaTime;
    Vector3 cDEFAULT_POSITION;
    public Vector3 playerBaseOffset;
    public Vector3 playerOffset;

    [HeaderAttribute("Blur Control")]
	public GameObject postProcessingObject;
	UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessingVolume;
	UnityEngine.Rendering.PostProcessing.PostProcessProfile postProfile;
	UnityEngine.Rendering.PostProcessing.DepthOfField depthOfField;

	public float blurWeight;
	public int blurState = -1;

    public float angleOnGround = 30;
    public float angleOnAir = 90;

	void Awake()
	{
        Application.targetFrameRate = clGameDefs.cTARGET_FRAME_RATE;

		postProcessingVolume = postProcessingObject.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
		// SetBlur(true) writes through depthOfField, so the profile assigned to this volume needs
		// a depth-of-field override.
		postProcessingVolume.profile.TryGetSettings(out depthOfField);
        postProcessingVolume.weight = 1.0f;

		// Starting at full weight and then calling SetBlur(false) makes the scene open blurred and
		// fade to sharp over half a second.
		blurWeight = 1.0f;
		SetBlur (false);

        // pTransform has to be assigned before ResetForNewRound, which rotates through it.
        pTransform = transform;

        GameObject pGameObject = gameObject;
        clGameRefs.pMainCamera = new clGenericHolder<clMainCamera>();
        clGameRefs.pMainCamera.mAssign(ref pGameObject);
        ResetForNewRound();

       
	}

    /// <summary>
    /// Snaps to the default position plus the current offset, tilted at the ground angle, so the
    /// next LateUpdate eases from this pose instead of last round's.
    /// </summary>
    public void ResetForNewRound() {
        transform.position = cDEFAULT_POSITION + playerOffset;
        pTransform.localRotation = Quaternion.Euler(angleOnGround, 0, 0);
    }

    public void UpdatePlayerOffsetToIdleManager() {
        // The float cast stops integer division; a strength of half cMAX_LEVEL gives 0.5.
        float strengthNormalized = (float)clIdleManager.GetInstance().strengthLevel / clIdleManager.cMAX_LEVEL;

        // Mathf.Lerp clamps its fraction, so the offset rises by at most 30 and pulls back by at
        // most 40; at 0.5 it is 15 higher and 20 further back.
        float newY = Mathf.Lerp(playerBaseOffset.y, playerBaseOffset.y + 30, strengthNormalized);
        float newZ = Mathf.Lerp(playerBaseOffset.z, playerBaseOffset.z - 40, strengthNormalized);

        Vector3 fixedOffset = new Vector3(playerBaseOffset.x, newY, newZ);

        playerOffset = fixedOffset;
    }

    void Start()
    {
        // The offset is computed before the reset so the starting position already matches the
        // current strength.
        UpdatePlayerOffsetToIdleManager();
        ResetForNewRound();

        // Camera - for viewport size & framing
        pAperture.pBack = pViewSize.pWidth;
        pAperture.pFront = pViewSize.pWidth;

        pAperture.pTop = pViewSize.pHeight;

        pAperture.pBottom = pViewSize.pHeight;
        pEnabled = true;
    }


	public void SetBlur(bool val)
	{
		if (val) {
			blurState = 1;
			// Focus values change only when the engine, its script and the jumper all exist;
			// otherwise the fade-in still starts with the previous focus settings.
			if (clGameRefs.pEngine != null &&
				clGameRefs.pEngine.pScript != null &&
				clGameRefs.pEngine.pScript.jumper != null) {

				// The focus distance is taken once, at the moment of the call, and is not updated
				// while the blur stays on.
				var dist = Vector3.Distance (this.transform.position, clGameRefs.pEngine.pScript.jumper.transform.position);

				depthOfField.focusDistance.value = dist;
				if (clIdleManager.GetInstance () != null) {
					// Each strength level adds one unit of focal length on top of 200.
					depthOfField.focalLength.value = 200 + clIdleManager.GetInstance ().strengthLevel;
				}
			}

		} else {
			blurState = 2;
		}
	}

    /// <summary>
    /// LateUpdate runs after every Update, so the jumper's movement from this frame is already
    /// applied when the camera follows it.
    /// </summary>
    private void LateUpdate()
	{


		// State 1 fades in at 6 per second, about a sixth of a second from 0 to 1. State 2 fades
		// out at 2 per second, half a second. Hitting the limit sets -1, which no case handles, so
		// the weight then stays where it is.
		switch (blurState) {
		case 1:
			blurWeight += 6 * Time.deltaTime;
			if (blurWeight >= 1) {
				blurWeight = 1;
				blurState = -1;
			}
			postProcessingVolume.weight = blurWeight;

			break;
		case 2:
			blurWeight -= 2 * Time.deltaTime;
			if (blurWeight <= 0) {
				blurWeight = 0;
				blurState = -1;
			}

			postProcessingVolume.weight = blurWeight;
			break;
		}


        // Recomputed every frame so a strength change during play moves the camera without a
        // reset.
        UpdatePlayerOffsetToIdleManager();

        clJumper jMan = null;

        if (clGameRefs.pEngine != null &&
            clGameRefs.pEngine.pScript != null &&
            clGameRefs.pEngine.pScript.jumper != null) {
            jMan = clGameRefs.pEngine.pScript.jumper;
        }

        if (jMan != null)
        {
            var targetPos = jMan.transform.position + playerOffset;
            // With lerpWithDeltaTime the camera covers lerpValue times the frame time of the
            // remaining gap each frame; otherwise it covers lerpValue of the gap per frame.
            // Vector3.Lerp clamps to 1, so large products snap straight to the target.
            transform.position = Vector3.Lerp(transform.position, targetPos, lerpValue * (lerpWithDeltaTime ? Time.deltaTime : 1f));

            float maxHeight = 50;

            // Height is capped at 50. A negative height gives a negative fraction, which
            // Mathf.Lerp clamps to the ground angle. With the default angles, a jumper at y 25
            // gives 0.5 and a 60 degree tilt.
            float curHeight = jMan.transform.position.y <= maxHeight ? jMan.transform.position.y : maxHeight;

            float angleNormalized = curHeight / maxHeight;

            float angle = Mathf.Lerp(angleOnGround, angleOnAir, angleNormalized);

            this.transform.rotation = Quaternion.Euler(angle, 0, 0);

            switch (jMan.currentState)
            {
                case clJumper.ePlayerState.IDLE:
                    break;

                case clJumper.ePlayerState.FLYING:
                    break;
            }
        }
    }
}
