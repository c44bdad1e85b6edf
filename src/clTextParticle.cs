/*
 * Floating text that stays idle until Activate or ActivateWithText is called, then fades in
 * through its color fader. While active it counts time, starts the fade-out once at fadeOutTime
 * and destroys its own game object at lifeTime. With the defaults, the fade-out gets 0.5 s before
 * the object is destroyed.
 */
using UnityEngine;

using TMPro;

public class clTextParticle : MonoBehaviour 
{
	public float		lifeTime = 2.5f;
	public float		fadeOutTime = 2.0f;
	public TextMeshPro	txtText;
	public clMenuColorFader colorFader;
	private float 		elapsedTime;
	
	private const int	STATE_IDLE = 0;
	private const int	STATE_ACTIVE = 1;
	private const int	STATE_DEAD = 2;
	private int 		currentState;
	private bool		hasfadedOut;
	
	void Start()
	{
		elapsedTime 		= 0.0f;
		hasfadedOut			= false;
	}

	public void Activate()
	{
        currentState 		= STATE_ACTIVE;
		colorFader.FadeIn( false );
	}

	public void ActivateWithText( string theText )
	{
		txtText.text = theText;
		currentState 		= STATE_ACTIVE;
		colorFader.FadeIn( false );
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch ( currentState )
		{
			case STATE_IDLE:
				break;
			
			case STATE_ACTIVE:
				
				elapsedTime += Time.deltaTime;
			
				// The flag keeps FadeOut from being called again on every later frame.
				if  ( hasfadedOut == false )
				{
					if ( elapsedTime >= fadeOutTime )
					{
						colorFader.FadeOut(false);
						hasfadedOut = true;
					}
				}
			
				if ( elapsedTime >= lifeTime )
				{
					currentState = STATE_DEAD;
					GameObject.Destroy( this.gameObject );
				}
			
				break;
			case STATE_DEAD:
				break;
		}
	}
}
