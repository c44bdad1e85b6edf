using UnityEngine;

/// <summary>
/// Plays the game's sounds by index (clGameDefs cSOUND_*) through one source, and the music
/// through another, started at launch as a play-on-awake source would be.
/// </summary>
public class clSoundManager : MonoBehaviour {
	public AudioClip[]	pSounds;
	public AudioSource	pSoundSource;
	public AudioSource	pMusicSource;

	void Start()
	{
		pMusicSource.Play();
	}

	public void mPlaySound( int aIdx )
	{
		pSoundSource.PlayOneShot( pSounds[aIdx] );
	}

	public void mStopMusic()
	{
		pMusicSource.Stop();
	}

	/// <summary>
	/// Stops the sounds still playing and/or the music.
	/// </summary>
	public void mReset( bool aSounds, bool aMusic )
	{
		if ( aSounds )
		{
			pSoundSource.Stop();
		}
		if ( aMusic )
		{
			pMusicSource.Stop();
		}
	}
}
