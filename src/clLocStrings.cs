/// <summary>
/// Texts shown by the game, one entry per language, indexed by clGameData.pLocalization.pLanguageIdx
/// (0 English).
/// </summary>
public class clLocStrings
{
	public static readonly string[] cLST_FREE_UPGRADE		= { "FREE UPGRADE" };
	public static readonly string[] cLST_NEW_BEST			= { "NEW BEST!" };
	public static readonly string[] cLST_POWER_BONUS		= { "POWER BONUS!" };
	public static readonly string[] cLST_FEEDBACK_PERFECT	= { "PERFECT!" };
	public static readonly string[] cLST_FEEDBACK_GOOD		= { "GOOD!" };
	public static readonly string[] cLST_FEEDBACK_OK		= { "OK" };
	public static readonly string[] cLST_TAP				= { "TAP TO THROW" };
	public static readonly string[] cLST_UPGRADE			= { "UPGRADE" };
}
