/*
 * A pickup built on the enemy base class with almost no behaviour of its own. Init takes a fresh
 * GUID from the engine's enemy factory, marks the coin unavailable and sets it idle. StartEnemy
 * places it at the world origin, and Process does no work in either state. Taking damage is what
 * collects it.
 */
using UnityEngine;

public class clCoin : clEnemyBase
{
	public	bool				hasAttacked;
	
	public SpriteRenderer		theSprite;
	
	public const int			STATE_IDLE = 0;
	public const int			STATE_DIE = 1;
	public const int			STATE_DEAD = 100;
	
	public const float 			cENEMY_DEATH_X = 0.0f;
	public const float 			cENEMY_START_X = 9.0f;
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Finish()
	{
		base.Finish();
	}
	
	public override void PauseAnimations()
	{
	}
	
	public override void UnPauseAnimations()
	{
	}
	
	public override void Init ()
	{
		GUID = clGameRefs.pEngine.pScript.enemyFactory.GetNewGUID();
		
		isAvailable = false;
		currentState = STATE_IDLE;
		hasAttacked					= false;
	}
	
	public override void GoUnder ()
	{
		base.GoUnder ();
	}
	
	public override void StartEnemy (int maestroNode, int param1, int param2)
	{
		transform.position	= Vector3.zero;
		currentState = STATE_IDLE;
	}
	
	public override void Process ()
	{
		switch (currentState)
		{
			case STATE_IDLE:
			
				break;
				
			case STATE_DIE:
			
				break;
		}
	}
	
	public override void KillFX ()
	{
		// Return the enemy to the factory.
		transform.localPosition = clEnemyFactory.cDEFAULT_ENEMY_POSITION;
	}
	
	/// <summary>
	/// Player contact only flags the coin as done with the player and awards nothing.
	/// </summary>
	public override void NotifyPlayerContact ()
	{
		// Notification
		this.isDoneWithPlayer 	= true;
	}
	
	/// <summary>
	/// Any hit adds one token and then calls Kill, whatever damageVal is; the amount is never read.
	/// </summary>
	public override void NotifyTakeDamage (float damageVal)
	{
		clGameData.pProperties.pTokens++;
		Kill();
	}
	
	public void NTF_ENEMY_HIT(clNotification n)
	{
	}
	
	public override void UpdateCollider ()
	{
	}
}
