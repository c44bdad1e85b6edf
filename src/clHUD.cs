/*
 * Shows two HUD counters, points and tokens, that slide vertically between an off-screen height
 * and an on-screen height. Start picks each counter's x position from the camera aspect ratio. It
 * then places both counters off-screen, fills in their values and begins the slide in. Update
 * advances the slide for the current phase, and each slide takes 0.25 seconds of summed frame time
 * before settling in Idle. mUpdateValues copies the counts from clGameData and rewrites a TextMesh
 * only when its count has changed.
 */
using UnityEngine;

public class clHUD : MonoBehaviour 
{
	[System.Serializable]
	public class clEntry
	{
        public Transform pTransform;
		
		public TextMesh pValue;
		
		/// <summary>
		/// Caches the last count shown. It starts at 0, so a stored count of 0 never triggers a
		/// rewrite and the TextMesh keeps its authored text.
		/// </summary>
		[HideInInspector]
		public int pNumber;
    }

	/// <summary>
	/// Null is the default value, so Update does nothing until Start sets In.
	/// </summary>
	private enum enPrgCtrl
	{
        Null = 0,
		In,
		Idle,
        Out
	}
	
	private enPrgCtrl pPrgCtrl;
	
	private float pTime;
	
	private int pARIdx;

    private Transform pTransform;

    /// <summary>
    /// Both heights are fixed when the component instance is created, by reading
    /// clMenuCamera.isIphoneX at that moment.
    /// </summary>
    private float cPOSITION_Y_OUT = clMenuCamera.isIphoneX ? 6.2f : 5.8f;
    private float cPOSITION_Y_IN = clMenuCamera.isIphoneX ? 5.15f : 4.44f;

	/// <summary>
	/// Indexed by the value Start derives from the aspect ratio: index 0 is for aspects of 0.75 and
	/// above, and index 6 is for the narrowest screens.
	/// </summary>
	private float[] cPOINTS_POSX = { -3.45f, -3.05f, -2.74f, -2.72f, -2.65f, -2.55f, -2.46f };
    private float[] cTOKENS_POSX = { 3.0f, 2.6f, 2.3f, 2.3f, 2.2f, 2.12f, 2.05f };

    public clEntry pPoints;

    public clEntry pTokens;

    //	----------------------
    private void mMoveIn()
	{
		pTime += Time.deltaTime;
		
		// At 60 fps, deltaTime is about 0.0167, so the factor reaches 1 after about 15 frames.
		// Mathf.SmoothStep clamps its factor, so an overshoot such as 1.02 still lands exactly on
		// the end height.
		float lFactor = pTime / 0.25f;
		
		float lPosY = Mathf.SmoothStep(cPOSITION_Y_OUT, cPOSITION_Y_IN, lFactor);
		
		pPoints.pTransform.position = new Vector3(pPoints.pTransform.position.x, lPosY, pPoints.pTransform.position.z);
		pTokens.pTransform.position = new Vector3(pTokens.pTransform.position.x, lPosY, pTokens.pTransform.position.z);
		
		// pTime is reset so the next slide starts counting from zero.
		if (lFactor >= 1.0f)
		{
			pTime = 0f;
			
			pPrgCtrl = enPrgCtrl.Idle;
        }
	}   //	----------------------
	private void mMoveOut()
	{
		pTime += Time.deltaTime;
		
		float lFactor = pTime / 0.25f;
		
		// The slide out always starts from cPOSITION_Y_IN, whatever the current height is, and it
		// also ends in Idle, so the counters stay off-screen afterwards.
		float lPosY = Mathf.SmoothStep(cPOSITION_Y_IN, cPOSITION_Y_OUT, lFactor);
		
		pPoints.pTransform.position = new Vector3(pPoints.pTransform.position.x, lPosY, pPoints.pTransform.position.z);
		pTokens.pTransform.position = new Vector3(pTokens.pTransform.position.x, lPosY, pTokens.pTransform.position.z);
		
		if (lFactor >= 1.0f)
		{
			pTime = 0f;
			
			pPrgCtrl = enPrgCtrl.Idle;
		}
	}   //	----------------------
	public void mEnabled(bool aEnabled)
	{
	}   //	----------------------
	/// <summary>
	/// The count is compared against the cache first, so formatting and the text update only happen
	/// when the value actually changed.
	/// </summary>
	public void mUpdateValues()
	{
		if (pPoints.pNumber != clGameData.pProperties.pPoints)
		{
			pPoints.pNumber = clGameData.pProperties.pPoints;
			pPoints.pValue.text = clAuxFunctions.mFormatValue(pPoints.pNumber);
		}

        if (pTokens.pNumber != clGameData.pProperties.pTokens)
        {
            pTokens.pNumber = clGameData.pProperties.pTokens;
            pTokens.pValue.text = clAuxFunctions.mFormatValue(pTokens.pNumber);
        }
	}   //	----------------------
	public void mHide()
	{
		// Only the phase changes here; the movement starts on the next Update.
		pPrgCtrl = enPrgCtrl.Out;
    }   //	----------------------
    private void Awake()
    {
        pTransform = transform;
    }   //	------------------------
    private void Start()
	{
        // clGameRefs must already hold the main camera when Start runs.
        float lAspect = clGameRefs.pMainCamera.pScript.pCamera.aspect;

        int lVal = 6;

        // The checks run in ascending order so the last one that passes wins; for example an
        // aspect of 0.61 gives index 3. Narrower screens below 0.46 keep index 6, the narrowest.
        if (lAspect >= 0.46f) lVal = 6;
        if (lAspect >= 0.56f) lVal = 5;
        if (lAspect >= 0.58f) lVal = 4;
        if (lAspect >= 0.6f) lVal = 3;
        if (lAspect >= 0.62f) lVal = 2;
        if (lAspect >= 0.66f) lVal = 1;
        if (lAspect >= 0.75f) lVal = 0;

        // x comes from the layout table and y is the off-screen height, while z is kept, ready for
        // the slide in.
        pPoints.pTransform.position = new Vector3(cPOINTS_POSX[lVal], cPOSITION_Y_OUT, pPoints.pTransform.position.z);
        pTokens.pTransform.position = new Vector3(cTOKENS_POSX[lVal], cPOSITION_Y_OUT, pTokens.pTransform.position.z);

        mUpdateValues();
		
		// The counters are filled in before the slide starts, so they are already correct while
		// moving in.
		pPrgCtrl = enPrgCtrl.In;

    }   //	----------------------
    void Update()
	{
		// Idle and Null match no case, so the counters stay put in those phases.
		switch (pPrgCtrl)
		{
			case enPrgCtrl.In:	mMoveIn();	break;
            case enPrgCtrl.Out:	mMoveOut();	break;
		}
	}   //	----------------------
}
