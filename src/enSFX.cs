/// <summary>
/// Sound indexes for clSoundManager.mPlaySound.
/// </summary>
public enum enSFX
{
	Throw = clGameDefs.cSOUND_THROW_1
}
