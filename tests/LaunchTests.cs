using System.Reflection;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void LaunchShowsTheMainMenuAndPlayStartsTheRunAfterTheFades()
	{
		var game = new TestGame();
		game.Do("wait 0.6");
		Assert.StartsWith("page 0 popups -", game.Screen());
		// Play, even during the menu's fade-in, fades to black (0.5 s) before the run is made, then
		// the run fades in (1 s) and plays.
		game.Do("tap Play", "wait 0.25");
		Assert.True(clScreenFader.pVisible);
		Assert.InRange(clScreenFader.pColor.a, 0.3f, 0.7f);
		Assert.Null(clGameRefs.pEngine);
		game.Do("wait 2");
		string screen = game.Screen();
		Assert.StartsWith("page - popups -", screen);
		Assert.Contains("PrecisionLabel", screen);
		Assert.False(clScreenFader.pVisible);
		Assert.Equal(0, clScreenFader.pColor.a);
		var state = typeof(clGameManager).GetField("pPrgCtrl", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal("Play", state.GetValue(clGameRefs.pGameManager).ToString());
	}
}
