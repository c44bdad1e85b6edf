/*
 * Registers the menu camera in clGameRefs during Awake and, in Start, stores the orthographic
 * view's width and height in world units.
 */
using UnityEngine;

public class clMenuCamera : MonoBehaviour
{
    public enum enAR
    {
        Square,
        Wide
    }

    #region VARIABLES

    private bool pEnabled;

    [HideInInspector]
    public stViewSizeInfo pViewSize;

    [HideInInspector]
    public enAR pAR;

    private Transform pTransform;

    [HideInInspector]
    public Camera pCamera;

    public static bool isIphoneX = false;

    #endregion

    public struct stViewSizeInfo
    {
        public float pWidth;
        public float pHeight;
    }

    public void mSetViewSize()
    {

        // For example, an orthographic size of 6 at aspect 0.5 gives a height of 12 and a width of
        // 6.
        pViewSize.pHeight = 2 * pCamera.orthographicSize;
        pViewSize.pWidth = pViewSize.pHeight * pCamera.aspect;
    }

    void Awake()
    {
        pTransform = transform;
        pCamera = GetComponent<Camera>();

        // The holder gets the scene object found by the name MenuCamera, not necessarily the
        // object this component sits on.
        GameObject pGameObject = GameObject.Find("MenuCamera");
        clGameRefs.pMenuCamera = new clGenericHolder<clMenuCamera>();
        clGameRefs.pMenuCamera.mAssign(ref pGameObject);

    }

    void Start()
    {
        float ar = pCamera.aspect / clGameDefs.cASPECT_RATIO;
        ar = ((ar - 1) * 2);

        mSetViewSize();

    }

    void Update()
    {

    }
}
