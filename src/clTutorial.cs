/*
 * Drives a staged tutorial overlay through one static instance. On start it localizes two labels,
 * hides every stage and picks one. Stage 0 is for a player whose best score is 0, and stage 1 is
 * for a player with no upgrade levels who can afford the strength upgrade. Otherwise the tutorial
 * removes itself. Update watches for each stage's exit condition.
 */
using UnityEngine;

using TMPro;

public class clTutorial : MonoBehaviour
{
	public static clTutorial instance = null;
	public static class stStage { public const int TAP_TO_START = 0; }
	
	public TextMeshPro 	txtTap;
	public TextMeshPro	txtUpgrade;
	public GameObject[] stages;
	public int			activeStage = -1;
	
	private int			currentState;
	
	public bool			moveToStage2;
	public float		elapsedTime;
	
	/// <summary>
	/// Only sets a flag, which Update reads while stage 0 is active. It does nothing once the
	/// tutorial has been destroyed.
	/// </summary>
	public static void AdvanceStage_0	()
	{
		if (!instance)
			return;
		
		instance.moveToStage2 = true;
	}
	
	void Awake ()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		txtTap.text 		= clLocStrings.cLST_TAP [clGameData.pLocalization.pLanguageIdx];
		txtUpgrade.text		= clLocStrings.cLST_UPGRADE [clGameData.pLocalization.pLanguageIdx];
		
		activeStage 		= -1;
		
		// Hide everything by default
		for( int inc = 0; inc < stages.Length; inc++ )
		{
			stages[inc].SetActive( false );
		}
		
		if (clGameRefs.pProfileManager.mGetScoreBest () == 0 )
		{
			activeStage 		= 0;
			stages[0].SetActive( true );
		}
		else
		{
			// The tutorial is activated after the strength is purchased. If no levels are purchased, then show the first stage of th etutorial.
			clIdleManager theIdleManager	= clIdleManager.GetInstance();
			if ( theIdleManager.strengthLevel == 0 && theIdleManager.speedLevel == 0 && theIdleManager.skippingLevel == 0 && theIdleManager.offlineLevel == 0 )
			{
				// But only show the tutorial if the player has enough coins for the purchase - otherwise it will look broken!
				long tokens = clGameRefs.pProfileManager.mGetShopTokens();
				if ( tokens >= theIdleManager.GetStrengthUpgradeCost() )
				{
					activeStage 		= 1;
					stages[1].SetActive( true );
					// Gameplay input and tab buttons stay off while stage 1 shows; case 1 of
					// Update turns both back on once a skipping level is bought.
					clGameRefs.pEngine.pScript.precision.TutorialSetInputEnabled( false );
					clGameRefs.pEngine.pScript.theInterface.ActivateTab( clInterface.cTAB_SKIPPING );
					clGameRefs.pEngine.pScript.theInterface.TutorialSetTabButtonInputEnabled( false );
				}
				else
				{
					// Remove the tutorial
					HideAndDestroy();
				}
			}
			else
			{
				// Remove the tutorial
				HideAndDestroy();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch( activeStage )
		{
		case 0:
			if ( moveToStage2 == true )
			{
				stages[0].SetActive( false );
				activeStage = 2;
				currentState= 0;
			}
			break;
		case 1:
			if ( clIdleManager.GetInstance().skippingLevel > 0 )
			{
				clGameRefs.pEngine.pScript.precision.TutorialSetInputEnabled( true );
				clGameRefs.pEngine.pScript.theInterface.TutorialSetTabButtonInputEnabled( true );
				stages[1].SetActive( false );
				activeStage = -1;
				
				HideAndDestroy();
			}
			break;
		case 2:
			
				switch( currentState )
				{
				case 0:
				
					elapsedTime += Time.deltaTime;
					// Stage 2 appears after 2 s, or after 3.2 s while powerThrow is set. The check
					// runs every frame, so at 2.5 s it fires only if powerThrow is false.
					float vTime = 2.0f;
					if ( clGameRefs.pEngine.pScript.precision.powerThrow == true )
					{
						vTime = 3.2f;
					}
					
					if ( elapsedTime > vTime )
					{
						elapsedTime = 0;
						stages[2].SetActive( true );
						++currentState;
					}
					break;
				case 1:
						// The stage 2 prompt stays for 4 s at most and is removed early if the run
						// ends.
						elapsedTime += Time.deltaTime;
					
						if (( elapsedTime > 4.0f ) || (clIdleManager.GetInstance().runHasEnded == true ))
						{
							stages[2].SetActive( false );
							++currentState;
						
							HideAndDestroy();
						}
					break;
				}
			
			break;
		}
	}
	
	public static void HideAndDestroy()
	{
		if ( instance == null )
			return;
		
		// Destruction waits 0.1 s, but instance is cleared at once, so later AdvanceStage_0 or
		// HideAndDestroy calls return straight away.
		GameObject.DestroyObject( instance.gameObject, 0.1f );
		instance = null;
	}
}
