using UnityEngine;

//This class holds a bunch of static data refs which makes it easy from anywhere in a scene to
//access objects and scripts directly without using Find or GetComponent stuff
public class clGameRefs{
	/// <summary>
	/// Holders set to null when their objects are destroyed; callers test for null before reuse.
	/// </summary>
	public static clGenericHolder<clMainCamera>		pMainCamera;
	public static clGenericHolder<clMenuCamera>     pMenuCamera;
    public static clGenericHolder<clMenuManager>	pMenuManager;	
    public static clLoader                          pLoader;
    public static clSoundManager                    pSoundManager;
    public static clProfileManager                  pProfileManager;
    public static clIAPManager						pIAPManager;    
    public static clAdManager                       pAdManager;
    public static clNewsManager                     pNewsManager;
    public static clPlayfield                       pPlayfield;
    public static clGameManager                     pGameManager;
    public static clGenericHolder<clEngine>			pEngine;
    public static clGenericHolder<clHUD>			pHUD;
}
