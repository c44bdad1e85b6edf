using StandIns;

/// <summary>
/// Posts scores to the platform leaderboard; the service refuses them while the player is not
/// signed in.
/// </summary>
public class clGameCenterWrapper
{
	public static clGameCenterWrapper pInstance = new clGameCenterWrapper();

	public void mReportScore( long aScore, string aLeaderboard )
	{
		Leaderboard.ReportScore( aScore, aLeaderboard );
	}
}
