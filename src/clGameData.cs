/// <summary>
/// Run-time state of the game: the run's mode and flags, its points and tokens, and the language.
/// </summary>
public class clGameData
{
	public enum enGameMode { Tutorial, Classic };

	public struct stGame
	{
		public bool			pPaused;
		public enGameMode	pMode;
		public bool			pRunning;
	}

	public struct stProperties
	{
		public int pPoints;
		public int pTokens;
	}

	public struct stLocalization
	{
		public int pLanguageIdx;	// Index into the clLocStrings arrays
	}

	public static stGame			pGame;
	public static stProperties		pProperties;
	public static stLocalization	pLocalization;

	/// <summary>
	/// Clears the run state for a new run; the language is kept.
	/// </summary>
	public static void mReset()
	{
		pGame			= new stGame();
		pGame.pMode		= enGameMode.Classic;
		pProperties		= new stProperties();
	}
}
