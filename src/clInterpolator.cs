using UnityEngine;

/// <summary>
/// A value that runs from its start value to 1 over a time, after a delay, with engine time when
/// asked (Time.deltaTime times clEngine.scrollFactor). process returns Done each time the value
/// reaches an end; processing on sweeps it back toward 0 and forth again.
/// </summary>
public class clInterpolator
{
	public enum enResult { Running, Done };

	public float currentIntepolationValue;

	private float pTime;
	private float pStartValue;
	private float pDelay;
	private bool  pUseEngineScrollFactor;

	private float pDelayLeft;
	private float pDirection;
	private bool  pStarted;

	public clInterpolator( float aTime, float aStartValue, float aDelay, bool aUseEngineScrollFactor )
	{
		pUseEngineScrollFactor = aUseEngineScrollFactor;
		updateParameters( aTime, aStartValue, aDelay );
		reset();
	}

	public void updateParameters( float aTime, float aStartValue, float aDelay )
	{
		pTime		= aTime;
		pStartValue	= aStartValue;
		pDelay		= aDelay;
	}

	/// <summary>
	/// Back to the start value, stopped until start.
	/// </summary>
	public void reset()
	{
		currentIntepolationValue	= pStartValue;
		pDelayLeft					= pDelay;
		pDirection					= 1.0f;
		pStarted					= false;
	}

	public void start()
	{
		reset();
		pStarted = true;
	}

	public int process()
	{
		if ( !pStarted )
		{
			return (int)enResult.Running;
		}

		float lStep = Time.deltaTime;
		if ( pUseEngineScrollFactor )
		{
			lStep *= clEngine.scrollFactor;
		}

		if ( pDelayLeft > 0.0f )
		{
			pDelayLeft -= lStep;
			if ( pDelayLeft > 0.0f )
			{
				return (int)enResult.Running;
			}
			lStep		= -pDelayLeft;
			pDelayLeft	= 0.0f;
		}

		currentIntepolationValue += pDirection * lStep / pTime;

		if ( pDirection > 0.0f && currentIntepolationValue >= 1.0f )
		{
			currentIntepolationValue	= 1.0f;
			pDirection					= -1.0f;
			return (int)enResult.Done;
		}
		if ( pDirection < 0.0f && currentIntepolationValue <= 0.0f )
		{
			currentIntepolationValue	= 0.0f;
			pDirection					= 1.0f;
			return (int)enResult.Done;
		}
		return (int)enResult.Running;
	}

	/// <summary>
	/// Eases a linear 0..1 value with a half cosine: slow at both ends, fastest in the middle.
	/// </summary>
	public static float LinearToCosInterpolation( float t )
	{
		return (float)( ( 1.0 - System.Math.Cos( t * System.Math.PI ) ) * 0.5 );
	}
}
