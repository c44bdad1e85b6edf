using UnityEngine;

/// <summary>
/// Base class for monobehaviours
/// </summary>
public class clMonoBase : MonoBehaviour
{
	//
	// Data Types
	//
	public enum enBehavior { Null, A, B, C, D, E, F };
	public enum enDirection { Null, Left, Right };

	[System.Serializable]
	public struct stSettings
	{
		public float pDistActive;
		public float pTargetPosY;		// Target y position
	}

	public struct stActive
	{
		public bool  pEnabled;      // Is it active?
		public float pDistance;		// World distance to the character
	}

	// 
	// Properties
	//
	protected bool           pEnabled;    // Am I enabled?
	protected bool           pWarmUp;     // Does the mono needs warming up
	//		
	protected Transform      pTransform;  // Out of the box transfrom
	protected Vector3	     pPosition;
	protected float          pDeltaTime;
	//
	protected int            pLayerMask;
	//
	protected clMonoBase.stActive pActive; // Runtime active state componentes
	public static bool pWarmUpDone = false;

    [HideInInspector]
    public int pID;

    [HideInInspector]
    public int pType;

    public Transform pParticles;

    [SerializeField]
    public enBehavior pBehavior;

    [SerializeField]
    public enDirection pDirection;

    [SerializeField]
    public stSettings pSettings;

	//
	// Methods
	//
	
	/// <summary>
	/// Sets the object up with default values from outside
	/// </summary>
	public virtual void mDefaults( int aType, int aID, Vector3 aPosition )
	{
	}

	public virtual void mDefaults( int aType, int aID, Vector3 aPosition, enBehavior aBehavior, enDirection aDirection, stSettings aSettings )
	{
	}

	/// <summary>
	/// Reset this instance so that it can be repooled
	/// </summary>
	public virtual void mReset()
	{
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
		pTransform = transform;
	}

	/// <summary>
	/// Enable or disable the mono
	/// </summary>
	public void mEnabled( bool aEnabled )
	{
		pEnabled = aEnabled;
	}

	/// <summary>
	/// Does nothing once the static pWarmUpDone is set. Otherwise only the first call marks this
	/// instance as warmed and deactivates its GameObject, and later calls change nothing.
	/// </summary>
	protected void mWarmUp()
	{
		if ( pWarmUpDone )
		{
			return;
		}

		if ( !pWarmUp )
		{
			pWarmUp = true;
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loads the prefab "Particles/PAR_" + aParticle from Resources and names the instance
	/// aParticle so mKillParticle can find it by name. An empty name spawns nothing.
	/// </summary>
	protected void mFireParticle( string aParticle, Vector3 aPosition, bool aLocal )
	{
		if ( aParticle.Length > 0 )
		{
			string thePath = "Particles/PAR_" + aParticle;
			GameObject theInst = Instantiate( Resources.Load( thePath ) ) as GameObject;
			if( theInst != null )
			{
				theInst.name = aParticle;

				// World-space spawn under the playfield's particles folder at aPosition. The local
				// branch instead treats aPosition as an offset under pParticles and leaves the
				// instance unparented if pParticles is null.
				if ( aLocal == false )
                {
                    theInst.transform.parent = clGameRefs.pPlayfield.mGetParentFolder(clGameDefs.cGAME_ELEMENT_PARTICLE);
                    theInst.transform.position = aPosition;
                }
				else
				{
					if ( aLocal == true )
					{
						if ( pParticles != null )
						{
							theInst.transform.parent = pParticles;
							theInst.transform.localPosition = aPosition;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only direct children of pParticles are matched, and every child with the name is handled.
	/// pParticles must be set. Unity defers Destroy to the end of the frame, so removing children
	/// inside this loop does not skip any.
	/// </summary>
	protected void mKillParticle( string aParticle, bool aImmediately )
	{
		foreach( Transform t in pParticles )
		{
			if ( string.CompareOrdinal( t.name, aParticle ) == 0 )
			{
				if ( aImmediately )
				{
					Destroy( t.gameObject );
				}
				else
				{
					// A non-immediate kill lets an auto-destruct system end its loop instead of
					// cutting it off. Without that component the object is destroyed at once.
					clAutoDestructParticleSystem theParticles = t.GetComponent<clAutoDestructParticleSystem>();
					if ( theParticles != null )
					{
						theParticles.KillLoop();
					}
					else
					{
						Destroy( t.gameObject );
					}
				}
			}
		}
	}
	
}
