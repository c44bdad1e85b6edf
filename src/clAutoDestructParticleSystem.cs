using UnityEngine;

/// <summary>
/// Destroys its object once the particle system has no live particles left: at the end of a
/// one-shot effect, or after KillLoop stops a looping one.
/// </summary>
public class clAutoDestructParticleSystem : MonoBehaviour
{
	private ParticleSystem pParticleSystem;

	void Awake()
	{
		pParticleSystem = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if ( !pParticleSystem.IsAlive() )
		{
			Destroy( gameObject );
		}
	}

	public void KillLoop()
	{
		pParticleSystem.Stop();
	}
}
