using UnityEngine;

/// <summary>
/// Bobs the object with a cosine ease: z tilt within ±finalTiltRangeZ and y dip within
/// ±finalDipRange around the pose it started with.
/// </summary>
public class clBuoyancy : MonoBehaviour
{
	public	bool	axisTiltZ;
	public	bool	dip;
	public	float	axisTiltRangeZ	=	2.0f;
	public	float	axisTiltRandZ	=	0.2f;
	public	float	dipRange		=	0.3f;
	public	float	dipRangeRand	=	0.1f;
	public	float	interpTime		=	1.0f;
	public	float	interpRandRange	=	0.5f;
	
	private	float	finalTiltRangeZ;
	private	float	finalDipRange;
	private	float	finalInterpTime;
	
	private	float	elapsedTime;
	private	float	dir;
	private	float	t;
	
	private	float	origRotZ;
	private	float	origPosY;
	
	private	bool	getNewValues;
	
	public	bool	useCamRange = true;
	public	float	camActivationRangeZ = 100.0f;
	
	void Start ()
	{
		getNewValues = true;
		
		if (axisTiltZ == true)
		{
			finalTiltRangeZ = axisTiltRangeZ + UnityEngine.Random.Range (0.0f, axisTiltRandZ);
		}
		
		if (dip == true)
		{
			finalDipRange = dipRange + UnityEngine.Random.Range (0.0f, dipRangeRand);
		}
		
		finalInterpTime = interpTime + UnityEngine.Random.Range (0.0f, interpRandRange);
		// Only an exact zero is caught; negative inputs are not.
		if (finalInterpTime == 0)
		{
			Debug.Log ("ERROR: interpolation time cannot be zero! overriding to 1.0f");
			finalInterpTime = 1.0f;
		}
		
		origRotZ = transform.localRotation.eulerAngles.z;
		origPosY = transform.localPosition.y;

		// Starting at half the period puts the object at its rest pose, where t = 0.5 gives a Lerp
		// of zero.
		elapsedTime = finalInterpTime * 0.5f;
		dir			= 1.0f;
		t			= 0.0f;
	}
	
	void Update()
	{
		// If the useCamRange property is on, optimize the object by disabling the behaviour when out of the camera range).
		if (useCamRange == true)
		{
			float angRangeZ = transform.position.z - clGameRefs.pMainCamera.pTransform.position.z;
			// Far ahead of the camera it stays frozen and re-randomises once it comes back within
			// range.
			if (angRangeZ > camActivationRangeZ)
			{
				// we are too far away to deactivate ::: BUT;;; sit around and wait till we get to the camera so we can renew our values
				// Leaving the range puts the object back at its rest pose, so waking samples that pose.
				if (getNewValues == false)
				{
					if (axisTiltZ == true)
						transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, origRotZ);
					if (dip == true)
						transform.localPosition = new Vector3(transform.localPosition.x, origPosY, transform.localPosition.z);
				}
				getNewValues = true;
				return;
			}
			else
			if (angRangeZ < 0.0f)
			{
				// we are past the camera, but we probably were spawned, so don't disable the object, just return
				return;
			}

			// Is this the first time I have been active?
			if (getNewValues == true)
			{
				getNewValues = false;
				// Get new randomised values just in case we were deactivated for our life time cycle (yes - we should do this.)
				if (axisTiltZ == true)
				{
					finalTiltRangeZ = axisTiltRangeZ + UnityEngine.Random.Range (0.0f, axisTiltRandZ);
				}
				
				if (dip == true)
				{
					finalDipRange = dipRange + UnityEngine.Random.Range (0.0f, dipRangeRand);
				}

				// The rest pose is re-sampled on waking; leaving the range put the object back at it.
				origRotZ = transform.localRotation.eulerAngles.z;
				origPosY = transform.localPosition.y;

				elapsedTime = finalInterpTime * 0.5f;
			}
		}
		
		// Elapsed time moves between 0 and finalInterpTime, reversing at each end.
		elapsedTime += (Time.deltaTime * dir);
		
		if (elapsedTime >= finalInterpTime && dir > 0)
		{
			elapsedTime = finalInterpTime;
			dir			= -1.0f; 
		}

		if (elapsedTime <= 0 && dir < 0)
		{
			elapsedTime = 0.0f;
			dir			= 1.0f; 
		}
		
		t = elapsedTime / finalInterpTime;
		
		t = clInterpolator.LinearToCosInterpolation (t);
		
		if (axisTiltZ == true)
		{
			transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, origRotZ + Mathf.Lerp(-finalTiltRangeZ,finalTiltRangeZ,t));
		}
		
		if (dip == true)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, origPosY + Mathf.Lerp(-finalDipRange,finalDipRange,t), transform.localPosition.z);
		}
	}
}
