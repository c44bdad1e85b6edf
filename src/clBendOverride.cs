/*
 * At start, overrides the curved-world controller's bend and bias sizes only when the main
 * camera's width-to-height ratio is within 0.74–0.76.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class clBendOverride : MonoBehaviour
{
	public CurvedWorld_Controller bendController;
	
	// Use this for initialization
	void Start ()
	{
		float aspPort = clGameRefs.pMainCamera.pScript.pCamera.aspect;
		
		if ((aspPort >= 0.74f) && (aspPort <= 0.76f))
		{
			bendController._V_CW_Bend_Size	= -1.0f;
			bendController._V_CW_Bias_Size	= 30.0f;
		}
	}
}
