/*
 * Provides the shared lifecycle of reusable enemy objects. Start caches the Rigidbody and its mass
 * and drag, the collider, and the engine's maestro, jumper and dispenser, so it must run before
 * any other member. Kill notifies the dispenser and maestro, then marks the enemy free and idle
 * again. AttachToPlayer either grants a power-up or, when the player's strength is high enough,
 * parents the enemy to the jumper and removes its Rigidbody; ResetAndReturnToFactory and
 * ReenablePhysics undo that in turn. Subclasses supply collider updates, start-up, effects and
 * animation pausing through the abstract members.
 */
using UnityEngine;

public abstract class clEnemyBase : MonoBehaviour {

	/// <summary>
	/// Values written to currentState: Kill puts the enemy in limbo, and AttachToPlayer marks it as
	/// carried by the player.
	/// </summary>
	public const int STATE_LIMBO = -333;
	public const int STATE_ATTACHED = -444;

	public int id;
	public int GUID;
	public bool isDoneWithPlayer;
	public int currentState;
	public int factoryType;
	public Vector3 defaultFactoryPosition;
	public Transform factoryParent;
	public int enemyDifficultyLevel;

	public Transform pParticles;
	protected Rigidbody rb;

	protected Collider theCollider;

	/// <summary>
	/// Values of hasAttached. AttachToPlayer only proceeds in IN_REGULAR_PLAY and sets 3 on
	/// attaching. ResetAndReturnToFactory moves 3 to REL_POSITION_TO_IMPACT, and ReenablePhysics
	/// returns it to IN_REGULAR_PLAY.
	/// </summary>
	public static class ATTACH_STATE { public const int IN_REGULAR_PLAY = 0; public const int REL_POSITION_TO_IMPACT = 5; }

	[Header ("Collider Setup")]
	public int hasAttached;
	public bool usingCustomCollider;
	protected Collider customCollider;
	

	[Header("Mesh Setup")]
	public GameObject[] objectsToActivate;
	public bool randomizeRotation;
	public Vector3 rotationRange = new Vector3(0, 360, 0);
	public bool isAvailable = true;
	public int activeMeshIndex;
	public float activeMeshHeight;
	public float swallowInterpolationValue;

	public clJumper jumper;
	public clEnemyDispenser enemyDispenser;
	public clMaestro maestro;

	/// <summary>
	/// Captured in Start because AttachToPlayer destroys the Rigidbody and ReenablePhysics has to
	/// build an equal one.
	/// </summary>
	private float backupRb_Mass;
	private float backupRb_Drag;
	private float backupRb_AngularDrag;

	protected int reenablePhysicsFrameCount;

	public abstract void UpdateCollider();
	public abstract void StartEnemy(int maestroNode, int param1, int param2);
	public abstract void KillFX();
	public abstract void PauseAnimations();
	public abstract void UnPauseAnimations();
	
	/// <summary>
	/// Shows only the requested mesh object. An index outside 0..Length-1 is logged and replaced by
	/// a random mesh rather than throwing. UpdateCollider runs after every switch, once the new
	/// mesh is active.
	/// </summary>
	public void SetMeshIndex(int theIndex)
	{
		if (theIndex < 0 || theIndex >= objectsToActivate.Length)
        {
            Debug.Log("ERROR: Requesting invalid mesh on enemy: " + this.gameObject.name + " | Factory type: " + factoryType + " | requested id: " + theIndex);
            RandomizeMesh();
            return;
        }

		// -1 means no mesh is active yet, as Start sets it.
		if(activeMeshIndex != -1)
			objectsToActivate[activeMeshIndex].SetActive(false);

		activeMeshIndex = theIndex;
		objectsToActivate[activeMeshIndex].SetActive(true);
		UpdateCollider();
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so for three meshes the pick is 0, 1
	/// or 2.
	/// </summary>
	public void RandomizeMesh()
	{
		if(activeMeshIndex != -1)
			objectsToActivate[activeMeshIndex].SetActive(false);

		activeMeshIndex = Random.Range(0, objectsToActivate.Length);
		objectsToActivate[activeMeshIndex].SetActive(true);		
		UpdateCollider();
	}

	/// <summary>
	/// Subclasses overriding Start must call this version, since Kill, AttachToPlayer and the
	/// collider helpers rely on the references cached here.
	/// </summary>
	public virtual void Start()
	{
		rb = GetComponent<Rigidbody>();
		backupRb_Mass = rb.mass;
		backupRb_Drag = rb.drag;
		backupRb_AngularDrag = rb.angularDrag;

		theCollider = GetComponent<Collider>();
		usingCustomCollider = false;

		hasAttached = ATTACH_STATE.IN_REGULAR_PLAY;

		maestro = clGameRefs.pEngine.pScript.maestro;
		jumper = clGameRefs.pEngine.pScript.jumper;
		enemyDispenser = clGameRefs.pEngine.pScript.enemyDispenser;

		activeMeshIndex = -1;
	}

	public virtual void Finish() { }
	public virtual void Init()
	{
		GUID = clGameRefs.pEngine.pScript.enemyFactory.GetNewGUID();
	}

	public virtual void Process() { }
	public virtual void GoUnder() { }

	/// <summary>
	/// Notifies the dispenser first so its live enemyCount drops, then the maestro, then plays the
	/// subclass kill effects before the enemy is marked free for reuse.
	/// </summary>
	public void Kill()
	{
		enemyDispenser.NotifyEnemyHasBeenKilled(id);
		maestro.NotifyEnemyHasBeenKilled(id);
		KillFX();

		isAvailable = true;
		isDoneWithPlayer = false;
		currentState = STATE_LIMBO;
		// A VelocityChange torque of minus the angular velocity cancels all spin at once,
		// independent of mass; with linear velocity zeroed as well, Sleep leaves the body at rest.
		rb.AddTorque(-rb.angularVelocity, ForceMode.VelocityChange);
		rb.velocity = Vector3.zero;
		rb.Sleep();
		
	}

	public virtual void Clear() {}
	public virtual void Lock() {}
	public virtual void NotifyPlayerContact() {}

	public virtual void NotifyTakeDamage(float damageVal) {}

	public bool IsAvailable()
	{
		return isAvailable;
	}

	public bool IsDoneWithThePlayer()
	{
		return isDoneWithPlayer;
	}

	/// <summary>
	/// Loads the prefab Particles/PAR_&lt;name&gt; from Resources and instantiates it. With aLocal
	/// false it goes under the engine transform at a world position. With aLocal true it goes under
	/// pParticles at a local position, or stays unparented with a log line when pParticles is null.
	/// An empty name returns before anything is loaded.
	/// </summary>
	protected void mFireParticle(string aParticle, Vector3 aPosition, bool aLocal)
	{
	    UnityEngine.Object lResource;
		GameObject lParticle;
		
		string lResourcePath = "";
		
		if(aParticle.Length <= 0) return;
		
		lResourcePath = "Particles/PAR_" + aParticle;
		
		lResource = Resources.Load(lResourcePath);

		lParticle = Instantiate(lResource) as GameObject;

		if (lParticle != null)
		{
			lParticle.name = aParticle;
			
			if (aLocal == false)
			{
				lParticle.transform.parent = clGameRefs.pEngine.pTransform;
				lParticle.transform.position = aPosition;
			}
			else if (aLocal == true)
			{
				if (pParticles != null)
				{
					lParticle.transform.parent = this.pParticles;
					lParticle.transform.localPosition = aPosition;
				}
				else
				{
					Debug.Log("Wanted local particles but no particles folder available. cretate one for object:" + gameObject.name);
				}
			}
		}
	}

	public void NTF_GLB_PAUSE_ANIMATIONS()
	{
		PauseAnimations();
	}

	public void NTF_GLB_UNPAUSE_ANIMATIONS()
	{
		UnPauseAnimations();
	}

	/// <summary>
	/// With a custom collider, its own collider and the colliders on its direct children are turned
	/// off; grandchildren are not visited because enumerating a Transform yields immediate children
	/// only.
	/// </summary>
	protected void HandleDisableColider()
	{
		if (!usingCustomCollider)
		{
			theCollider.enabled = false;
		}
		else
		{
			customCollider.enabled = false;
			foreach (Transform child in customCollider.transform)
			{
				Collider childCollider = child.GetComponent<Collider>();
				if (childCollider != null)
				{
					childCollider.enabled = false;
				}
			}
		}		
	}

	/// <summary>
	/// Mirror of HandleDisableColider, used by ReenablePhysics to restore collisions.
	/// </summary>
	protected void HandleEnableColider()
	{
		if (!usingCustomCollider)
		{
			theCollider.enabled = true;
		}
		else
		{
			customCollider.enabled = true;
			foreach (Transform child in customCollider.transform)
			{
				Collider childCollider = child.GetComponent<Collider>();
				if (childCollider != null)
				{
					childCollider.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when the enemy becomes attached to the jumper. An enemy that is not in
	/// regular play is refused, so a second call on an attached enemy does nothing.
	/// </summary>
	public bool AttachToPlayer()
	{		
		if(hasAttached != ATTACH_STATE.IN_REGULAR_PLAY)
		{
			
			return false;
		}
		

		// Power-up spikes never attach. Mesh 0 grants a speed boost, mesh 1 a jump boost, and any
		// other mesh neither; in each case the sound plays and the collider is turned off.
		if(factoryType == clEnemyFactory.cENEMY_S)//power-up spikes
		{
			switch (activeMeshIndex)
			{
				case 0:
					jumper.AddSpeedBoost();
					break;
				case 1:
					jumper.AddJumpingBoost();
					break;
			}

			clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_POWERUP);

			HandleDisableColider();
			return false;
		}

		

		int myStrengthLevel = clIdleManager.GetInstance().strengthLevel;


		// cENEMY_META is indexed by factoryType. For example, factoryType 2 reads cMETA_ENEMY_B,
		// whose attachLevel of 3 means a strength level of 3 or more attaches it.
		if (myStrengthLevel >= clEnemyDispenser.cENEMY_META[factoryType].attachLevel)
		{
			
			// Disabling the component stops Unity from calling its per-frame callbacks while it
			// rides on the player.
			this.enabled = false;

			if(factoryType == clEnemyFactory.cENEMY_M || factoryType == clEnemyFactory.cENEMY_N)//pie and donut enemy
			{
				this.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				rb.position = new Vector3(jumper.rb.position.x, jumper.rb.position.y, jumper.rb.position.z);
			}
			else
			{
				rb.position = new Vector3(rb.position.x, jumper.rb.position.y - (clGameRefs.pEngine.pScript.jumper.size * 0.8f), jumper.rb.position.z);
			}
			this.transform.parent = clGameRefs.pEngine.pScript.jumper.transform;
			// Removing the Rigidbody lets the enemy move with its new parent instead of being
			// simulated. ReenablePhysics later adds a new one from the saved values.
			Destroy(rb);
			
			hasAttached = 3;
			currentState = STATE_ATTACHED;

			HandleDisableColider();

			return true;
		}
		
		return false;
		
	}

	/// <summary>
	/// Acts only on an enemy attached through AttachToPlayer (hasAttached 3). It goes back under
	/// the factory at the default position with unit scale, which undoes the 0.4 scale. Physics
	/// stays off, reenablePhysicsFrameCount is set to 2, and the state becomes
	/// REL_POSITION_TO_IMPACT.
	/// </summary>
	public void ResetAndReturnToFactory()
	{
		if(hasAttached==3)
		{
			
			this.transform.parent = clGameRefs.pEngine.pScript.enemyFactory.transform;
			this.transform.localScale = Vector3.one;
			this.transform.position = clEnemyFactory.cDEFAULT_ENEMY_POSITION;
			this.transform.rotation = Quaternion.identity;

			hasAttached = ATTACH_STATE.REL_POSITION_TO_IMPACT;
			reenablePhysicsFrameCount = 2;

			this.enabled = true;
		}
	}

	/// <summary>
	/// Rebuilds the Rigidbody destroyed by AttachToPlayer with the mass and drag saved in Start. It
	/// turns the collider back on and returns the enemy to the same available, idle state that Kill
	/// uses, plus regular play.
	/// </summary>
	protected void ReenablePhysics()
	{

		rb = this.gameObject.AddComponent<Rigidbody>();
		rb.mass	= backupRb_Mass;
		rb.drag	= backupRb_Drag;
		rb.angularDrag = backupRb_AngularDrag;

		HandleEnableColider();
		isAvailable = true;
		isDoneWithPlayer = false;
		currentState = STATE_LIMBO;
		hasAttached = ATTACH_STATE.IN_REGULAR_PLAY;

	}
}
