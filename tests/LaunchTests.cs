using Xunit;

public class LaunchTests
{
	[Fact]
	public void LaunchShowsTheMainMenuAndPlayStartsTheRun()
	{
		var game = new TestGame();
		game.Do("wait 1");
		Assert.StartsWith("page 0 popups -", game.Screen());
		game.Do("tap Play", "wait 2");
		string screen = game.Screen();
		Assert.StartsWith("page - popups -", screen);
		Assert.Contains("PrecisionLabel", screen);
	}
}
