/*
 * Drives one kind of pooled enemy from activation to removal. StartEnemy places it on a node with
 * a chosen mesh, height offset, optional drift velocity and rotation. Update then runs a small
 * state machine until the enemy is killed or falls behind the camera. Init takes it out of the
 * pool and holds it in STATE_WAIT_START until StartEnemy moves it to STATE_IDLE.
 */
using UnityEngine;

public class clEnemy_A : clEnemyBase
{	
	public const int STATE_IDLE 								= 0;
	public const int STATE_WAIT_START							= 1;
	
	public const int STATE_DEAD									= 100;


// INSPECTOR VARIABLES *************************

	[Header("Aerial Override")]
	public bool isAerial;

	[Header("Movement Override")]
	public bool isMover;	
	/// <summary>
	/// Base drift in local space; each axis gets between 0 and the matching moverVelocityrndRange
	/// component added in StartEnemy.
	/// </summary>
	public Vector3 moverVelocity			= Vector3.zero;	
	public Vector3 moverVelocityrndRange	= Vector3.zero;		
	private Vector3 velocityVector;
	
	[Header("Collider Mod")]
	public float colliderUpdateModX = 1.0f;
	public float colliderUpdateModY = 1.0f;
	public float colliderUpdateModZ = 1.0f;

	public float aerialOffsetY = 50.0f;
	public float aerialOffsetYrndRange = 5.0f;
	
	#region MonoOverrides
	public override void Start()
	{	
		base.Start();
		
		transform.localPosition = clEnemyFactory.cDEFAULT_ENEMY_POSITION;	
	}
	#endregion
	
	public override void Finish()
	{ 
		// Reparenting first means base.Finish runs with the enemy already back under the factory.
		transform.parent = factoryParent;
		base.Finish();
	}
	
	public override void PauseAnimations()
	{

	}
	
	public override void UnPauseAnimations()
	{

	}
	
	public override void Init()
	{
		base.Init();
		
		// Marks the slot unavailable, so the factory's search skips it from now on.
		isAvailable 					= false;
		currentState 					= STATE_WAIT_START;
	}
	
	public override void StartEnemy(int nodeID, int param1, int param2)
	{
		// -1 asks for a random mesh; any other value is used as the mesh index.
		if(param1 == -1)
		{
			RandomizeMesh();
		}
		else
		{
			SetMeshIndex(param1);
		}
		
		// Half the mesh height raises the centre above the node; a height of 4 with aerial offset
		// 50 and range 5 gives y between 52 and 57.
		float yPosition = activeMeshHeight/2.0f;
		
		if(isAerial)
		{
			yPosition += aerialOffsetY;
			
			if(aerialOffsetYrndRange != 0.0f)
			{
				yPosition += Random.Range(0.0f, aerialOffsetYrndRange);
			}
		}
		
		if(isMover)
		{
			velocityVector = new Vector3(moverVelocity.x + Random.Range(0.0f, moverVelocityrndRange.x)
									   , moverVelocity.y + Random.Range(0.0f, moverVelocityrndRange.y)
									   , moverVelocity.z + Random.Range(0.0f, moverVelocityrndRange.z));
		}		

		// The node's world position is used, so the result does not depend on the enemy's parent.
		rb.position = maestro.nodesArray[nodeID].transform.position + new Vector3(0.0f, yPosition, 0.0f);	

		currentState = STATE_IDLE;
		

		// Type S always spawns unrotated; other types take a yaw of param2 degrees, or a random
		// rotation within rotationRange when param2 is 9999.
		if(factoryType != clEnemyFactory.cENEMY_S)
		{
			//Randomized to "Paint" the rows with different degrees of rotation
			if(param2 == 9999)
			{
				rb.rotation = Quaternion.Euler(Random.Range(0.0f, rotationRange.x), Random.Range(0.0f, rotationRange.y), Random.Range(0.0f, rotationRange.z));
			}
			else
			{
				rb.rotation = Quaternion.Euler(0.0f, param2, 0.0f);
			}
		}
		else
		{
			rb.rotation = Quaternion.identity;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(currentState)
		{
			case STATE_IDLE:
			{
				if(factoryType == clEnemyFactory.cENEMY_S)
				{
					// For type S, the collider handler runs each frame while the enemy is more
					// than 10 units behind the camera and still at positive z.
					if(transform.position.z < clGameRefs.pMainCamera.pTransform.position.z - 10)
					{   
						if(transform.position.z > 0.0f)
						{
							HandleEnableColider();
						}
					}
				}				
				if(hasAttached == ATTACH_STATE.IN_REGULAR_PLAY)
				{
					if(isMover)
					{
						if(transform.position.z > 0.0f)
						{
							// Space.Self makes the spawn rotation change the drift direction.
							rb.transform.Translate(velocityVector * Time.deltaTime, Space.Self);
							
							if(transform.position.x < -200.0f || transform.position.x > 200.0f)
							{
								Kill();
								// Breaking out skips the behind-camera check for an enemy that was
								// just killed.
								break;
							}
						}
					}						
					if(transform.position.z < clGameRefs.pMainCamera.pTransform.position.z - 10)
					{   
						if(transform.position.z > 0.0f)
						{
							Kill();	
						}
					}
				}
				break;
			}
				//Re-Enable physics after X amount of frames
			case STATE_ATTACHED:
			{				
				if(hasAttached == ATTACH_STATE.REL_POSITION_TO_IMPACT)
				{
					// Counts frames down only while attached relative to an impact, then restores
					// physics once the count reaches 0.
					reenablePhysicsFrameCount--;
					
					if(reenablePhysicsFrameCount <= 0)
					{
						ReenablePhysics();
					}
				}
				break;
			}
				
		}
	}	
	
	public override void KillFX()
	{
		// Uses the shared default position rather than the per-slot defaultFactoryPosition.
		transform.localPosition = clEnemyFactory.cDEFAULT_ENEMY_POSITION;
		transform.rotation 		= Quaternion.identity;
	}
	
	public override void NotifyPlayerContact()
	{
		isDoneWithPlayer = true;
	}
	
	public override void NotifyTakeDamage(float damageVal)
	{
		// Any damage value kills this enemy, and the state is set before Kill runs.
		currentState = STATE_DEAD;
		Kill();
	}
	
	public void GiveCollectorReward()
	{
		
	}

	public void NTF_ENEMY_HIT(clNotification n)
	{
		
	}
	
	public override void UpdateCollider()
	{
		// Renderer bounds are world-space, so a 2×4×2 box with all mods at 1 gives a height of 4
		// and a default collider size of (2,4,2).
		activeMeshHeight	= objectsToActivate[activeMeshIndex].GetComponent<MeshRenderer>().bounds.size.y * colliderUpdateModY;		
		
		customCollider = objectsToActivate[activeMeshIndex].GetComponent<BoxCollider>();
		
		//If the enemy being activated has a custom collider, use that, else update the default collider with the mesh dimensions
		if(!customCollider)
		{
			usingCustomCollider = false;
			((BoxCollider)theCollider).size		= new Vector3(objectsToActivate[activeMeshIndex].GetComponent<MeshRenderer>().bounds.size.x * colliderUpdateModX, objectsToActivate[activeMeshIndex].GetComponent<MeshRenderer>().bounds.size.y * colliderUpdateModY, objectsToActivate[activeMeshIndex].GetComponent<MeshRenderer>().bounds.size.z * colliderUpdateModZ);
			theCollider.enabled = true;
		}
		else
		{
			usingCustomCollider = true;
			theCollider.enabled = false;
			// Enumerating a Transform visits only its direct children, and only their colliders
			// are enabled.
			foreach(Transform child in customCollider.transform)
			{
				Collider childCollider = child.GetComponent<Collider>();
				if(childCollider != null)
				{
					childCollider.enabled = true;
				}
			}
		}
	}
}
