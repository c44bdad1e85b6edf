using UnityEngine;

public class clNode : MonoBehaviour
{
    public int localId;  //the id of the current node in the current pattern
    public int worldId; //the id of the current node in the scene ( to know it's type ) 
    public int currentState;
    
    //NAVIGATION STATES
    public const int STATE_IDLE = 0;

    public static clMaestro maestro; //To access the player information
    public static clJumper jumper; //To access the player information

    private Vector3 defaultLocalPosition;

    /// <summary>
    /// The maestro and jumper references are static and shared by every node, so only the first
    /// node to start fills them.
    /// </summary>
    void Start()
    {
        defaultLocalPosition = this.transform.localPosition;
        if (!maestro)
        {
            maestro = clGameRefs.pEngine.pScript.maestro;
        }
        if (!jumper) { 
            jumper = clGameRefs.pEngine.pScript.jumper;
        }

        // The shared engine must already exist when the first node starts.
        currentState = STATE_IDLE;
    }

    public void Process()
    {
        switch (currentState)
        {

            case STATE_IDLE:

                break;
        }
    }
}
