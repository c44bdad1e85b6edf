using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the popup pages (popupPages indexed by popup: 6 ball unlocked, 8 please wait, 16 run
/// money, 17 offline earnings) one at a time: each request gets an id above 0 and waits in line
/// behind the popup on screen. A button tap dismisses the popup on screen, shows the next in line
/// and then posts the popup's notification with pData["result"] (0 first button, 1 second).
/// Every caller passes empty texts, so the pages show their own.
/// </summary>
public class clPopupManager : MonoBehaviour {
    private class clRequest {
        public int      pID;
        public int      pPopupIdx;
        public string   pNotification;
    }

    public GameObject[] popupPages;

    private List<clRequest> pRequests = new List<clRequest>();
    private int             pNextID = 1;

    private int mRequest( int aPopupIdx, string aNotification ) {
        clRequest lRequest      = new clRequest();
        lRequest.pID            = pNextID++;
        lRequest.pPopupIdx      = aPopupIdx;
        lRequest.pNotification  = aNotification;
        pRequests.Add( lRequest );

        if ( pRequests.Count == 1 ){
            popupPages[ aPopupIdx ].SetActive( true );
        }
        return lRequest.pID;
    }

    public int RequestPopupNoButtons( int aPopupIdx, string aTitle, string aText, string aSubText, bool aFlag, float aDelay = 0.0f ) {
        return mRequest( aPopupIdx, null );
    }

    public int RequestPopupOK( int aPopupIdx, string aTitle, string aText, string aBtOK, string aNotification, bool aFlag ) {
        return mRequest( aPopupIdx, aNotification );
    }

    public int RequestPopupYesNo( int aPopupIdx, string aTitle, string aText, string aBtYes, string aBtNo, string aNotification, bool aFlag ) {
        return mRequest( aPopupIdx, aNotification );
    }

    /// <summary>
    /// Unknown or already dismissed ids are ignored; one still waiting in line just leaves it.
    /// </summary>
    public void RequestDismissPopUp( int aID ) {
        for ( int i = 0; i < pRequests.Count; i++ ){
            if ( pRequests[i].pID == aID ){
                int lPopupIdx = pRequests[i].pPopupIdx;
                pRequests.RemoveAt( i );
                if ( i == 0 ){
                    popupPages[ lPopupIdx ].SetActive( false );
                    if ( pRequests.Count > 0 ){
                        popupPages[ pRequests[0].pPopupIdx ].SetActive( true );
                    }
                }
                return;
            }
        }
    }

    private void mButton( int aResult ) {
        if ( pRequests.Count == 0 ){
            return;
        }
        string lNotification = pRequests[0].pNotification;
        RequestDismissPopUp( pRequests[0].pID );
        clNotificationCenter.PostNotification( this, lNotification, new Hashtable{ { "result", aResult } } );
    }

//NOTIFIABLE EVENTS: the popup pages' buttons attach these as their target methods on this object
#region NOTIFIABLE EVENTS
    public void mButton0() {                                    //Notify: - first button (OK, Collect)
        mButton( 0 );
    }

    public void mButton1() {                                    //Notify: - second button
        mButton( 1 );
    }
#endregion
}
