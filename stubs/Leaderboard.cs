// Stands in for the platform leaderboard service and its player sign-in (Game Center) that
// clGameCenterWrapper posts to. No player can sign in on these machines, so every score report
// is refused and nothing is posted.
namespace StandIns
{
	public static class Leaderboard
	{
		public static bool IsSignedIn { get; private set; }
		public static int RefusedReports { get; private set; }

		public static bool ReportScore(long score, string leaderboard)
		{
			if (!IsSignedIn)
			{
				RefusedReports++;
				return false;
			}
			return true;
		}
	}
}
