using UnityEngine;

/// <summary>
/// Scene object "MenuManager": shows one menu page at a time (0 main menu, 1 settings, 2 results,
/// 3 tutorial, 4 pause, 5 shop, 7 map) and holds the menu camera the buttons hit-test through and
/// the popup manager.
/// </summary>
public class clMenuManager : MonoBehaviour {
    public Camera           pMenuCameraObject;
    public GameObject[]     pages;
    public clPopupManager   pPopupManager;

    private int             pMenuIndex = -1;

    private static clMenuManager pInstance;

    /// <summary>
    /// Found by name on first use, so it does not depend on which Awake runs first.
    /// </summary>
    public static clMenuManager GetInstance() {
        if ( pInstance == null ){
            pInstance = GameObject.Find("MenuManager").GetComponent<clMenuManager>();
        }
        return pInstance;
    }

    /// <summary>
    /// Leaves the popups alone: the offline earnings popup may already be up from launch.
    /// </summary>
    public void Initialize() {
        RequestMenuIndex(0);
    }

    /// <summary>
    /// Index -1 hides every page.
    /// </summary>
    public void RequestMenuIndex( int aIndex ) {
        for ( int i = 0; i < pages.Length; i++ ){
            if ( pages[i] != null ){
                pages[i].SetActive( i == aIndex );
            }
        }
        pMenuIndex = aIndex;
    }

    public void RequestClearMenu() {
        RequestMenuIndex(-1);
    }

//NOTIFIABLE EVENTS: buttons attach these as their target methods on the MenuManager object (the engine is made per run, so scene buttons cannot point at it)
#region NOTIFIABLE EVENTS

    /// <summary>
    /// Close button of the settings, shop and map pages: those open from the idle screen, which is
    /// brought back; the shop opened after a reset has no run behind it and goes back to the main menu.
    /// </summary>
    public void mEventBtClose() {                               //Notify: - called on button press
        if ( clGameRefs.pEngine == null ){
            RequestMenuIndex(0);
            return;
        }
        RequestClearMenu();
        clGameRefs.pEngine.pScript.theInterface.ShowIdleInterface();
        clGameRefs.pEngine.pScript.precision.IdleStateShow();
    }

    /// <summary>
    /// Only during a run and with no page up, so the pause page cannot bury a page that has its own way back.
    /// </summary>
    public void mEventBtPause() {                               //Notify: - called on button press
        if ( clGameRefs.pEngine != null && pMenuIndex < 0 ){
            clGameRefs.pEngine.pScript.RequestManageState( clEngine.MANAGE_ACTION_MENU );
        }
    }

    public void mEventBtResume() {                              //Notify: - called on button press (pause page)
        clGameRefs.pEngine.pScript.ReturnFromManageState();
    }
#endregion
}
