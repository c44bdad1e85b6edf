/*
 * Sends a given object from a start position through the base GoToTarget, passing NTF_RELOAD_HOUSE
 * and the house index as text, and reveals a trail hidden at Start.
 */
using UnityEngine;

public class clGoToReload : clGoToTarget{

	[Header("Components")]
	public ParticleSystem  parTrail;

    void Start () {
        parTrail.gameObject.SetActive(false);
    }

	public void GotoHouseIndex (Vector3 startPos, GameObject go, int targetHouseID) {
        GoToTarget(startPos, go, 0.5f, 0, "NTF_RELOAD_HOUSE", targetHouseID.ToString());
        parTrail.gameObject.SetActive(true);
    }

    public bool IsAvailable (){
        return ( currentState == eState.IDLE || currentState == eState.DONE );
    }
}
