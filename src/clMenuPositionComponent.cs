using UnityEngine;

/// <summary>
/// Springs its transform's localPosition between the showing position (where it stands at Awake)
/// and hiddenPosition; a move may wait a delay first. startHidden puts it at hiddenPosition on Awake.
/// </summary>
public class clMenuPositionComponent : MonoBehaviour
{
	public Vector3	hiddenPosition;
	public bool		startHidden;
	public float	stiffness	= 200.0f;
	public float	damping		= 24.0f;
	public float	nearDistance = 0.05f;

	private Vector3	pShowingPosition;
	private Vector3	pVelocity;
	private bool	pShowing;
	private float	pDelay;

	void Awake()
	{
		pShowingPosition	= transform.localPosition;
		pShowing			= true;

		if ( startHidden )
		{
			SnapToHiddenPosition();
		}
	}

	public void SpringToShowingPosition( float aDelay = 0.0f )
	{
		pShowing	= true;
		pDelay		= aDelay;
	}

	public void SpringToHiddenPosition( float aDelay = 0.0f )
	{
		pShowing	= false;
		pDelay		= aDelay;
	}

	public void SnapToHiddenPosition()
	{
		pShowing				= false;
		pDelay					= 0.0f;
		pVelocity				= Vector3.zero;
		transform.localPosition	= hiddenPosition;
	}

	public void ChangeHiddenPosition( Vector3 aPosition )
	{
		hiddenPosition = aPosition;
	}

	/// <summary>
	/// True once the move has begun and the pivot is within nearDistance of where it is going.
	/// </summary>
	public bool IsNearEnough()
	{
		return pDelay <= 0.0f && Vector3.Distance( transform.localPosition, mTarget() ) < nearDistance;
	}

	private Vector3 mTarget()
	{
		return pShowing ? pShowingPosition : hiddenPosition;
	}

	void Update()
	{
		float lTime = Time.deltaTime;

		if ( pDelay > 0.0f )
		{
			pDelay -= lTime;
			if ( pDelay > 0.0f )
			{
				return;
			}
			lTime	= -pDelay;
			pDelay	= 0.0f;
		}

		// A damped spring, stepped in slices of at most 1/60 s so a long frame stays stable.
		Vector3 lPosition = transform.localPosition;
		Vector3 lTarget = mTarget();
		while ( lTime > 0.0f )
		{
			float lStep = System.Math.Min( lTime, 1.0f / 60.0f );
			pVelocity += ( lTarget - lPosition ) * ( stiffness * lStep ) - pVelocity * ( damping * lStep );
			lPosition += pVelocity * lStep;
			lTime -= lStep;
		}
		transform.localPosition = lPosition;
	}
}
