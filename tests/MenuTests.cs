using System;
using Xunit;

/// <summary>The menus and popups played with taps: the unlock popup, offline earnings, the pages
/// opened from the idle screen, pause.</summary>
public class MenuTests
{
	/// <summary>A relaunch on a profile past the tutorial (best 1, SIZE level 11 fills the 6 grabs with
	/// 510$ in 6 s), its target 500$ or 1000$, last seen minutes ago.</summary>
	static TestGame Launch(int targetLevel = 1, double minutesAway = 0)
	{
		var first = new TestGame();
		first.Do("wait 0.2");
		var pm = clGameRefs.pProfileManager;
		var d = pm.mGetIdleData();
		d.strengthLevel = 10;
		d.targetLevel = targetLevel;
		d.lastSession = DateTime.Now.AddMinutes(-minutesAway);
		pm.mSetIdleData(d);
		pm.mSetScore(1);
		pm.mSaveData();
		var game = first.Relaunch();
		game.Do("wait 1");
		return game;
	}

	/// <summary>While the app is away the save's last session is set minutes back, as time passing.</summary>
	static void Away(TestGame game, double minutes)
	{
		game.Do("pause");
		var d = clGameRefs.pProfileManager.mGetIdleData();
		d.lastSession = DateTime.Now.AddMinutes(-minutes);
		clGameRefs.pProfileManager.mSetIdleData(d);
		game.Do("resume");
	}

	static void WaitFor(TestGame game, Func<bool> done)
	{
		for (int i = 0; i < 60 && !done(); i++) game.Do("wait 0.5");
	}

	/// <summary>Once the 6 grabs are full, ends the run.</summary>
	static void EndRunWhenFull(TestGame game)
	{
		WaitFor(game, () => game.Screen().Contains("EndRun:"));
		game.Do("tap EndRun", "wait 0.5");
	}

	static string Popups(TestGame game) => game.Screen().Split('\n')[0];
	static long Money => clGameRefs.pProfileManager.mGetShopTokens();

	[Fact]
	public void ReachingTheTargetUnlocksTheNextBallBeforeTheRunMoney()
	{
		var game = Launch(targetLevel: 0);
		game.Do("tap Play", "wait 2", "tap Throw");
		EndRunWhenFull(game);
		Assert.Equal("page - popups 6", Popups(game));
		Assert.Equal("", game.Do("tap UnlockOK"));
		Assert.Equal("page - popups 16", Popups(game));
		game.Do("tap Collect", "wait 3");
		Assert.Equal("page - popups -", Popups(game));
		Assert.Equal(clIdleManager.GetInstance().runScore, Money);
		Assert.True(clGameRefs.pProfileManager.mGetShopPurchaseState(1));
		Assert.Equal("Ball1", clGameRefs.pEngine.pScript.jumper.mrTheBall.material.name);
	}

	[Fact]
	public void OfflineEarningsAreCollectedAtLaunchAndOnResumeFromTwoMinutesOn()
	{
		var game = Launch(minutesAway: 10);
		Assert.Equal("page 0 popups 17", Popups(game));
		Assert.Contains("OfflineMoney: 30$", game.Screen());
		game.Do("tap CollectOffline");
		Assert.Equal(30, Money);
		Away(game, 1.5); // under the 2 minutes that earn
		Assert.Equal("page 0 popups -", Popups(game));
		Away(game, 10);
		game.Do("tap CollectOffline");
		Assert.Equal("page 0 popups -", Popups(game));
		Assert.Equal(60, Money);
	}

	[Fact]
	public void TheVideoChoiceCollectsDoubleOnceTheVideoEnds()
	{
		var game = Launch(minutesAway: 10);
		Assert.Equal("page 0 popups 17", Popups(game));
		// The popup's second button (the video), then the ad network's report that it was watched.
		GameScene.Popups.mButton1();
		clIdleManager.GetInstance().HasVideoRewardResult(true);
		Assert.Equal(60, Money);
		game.Do("tap Play", "wait 2", "tap Throw");
		EndRunWhenFull(game);
		Assert.Equal("page - popups 16", Popups(game));
		GameScene.Popups.mButton1();
		clIdleManager.GetInstance().HasVideoRewardResult(true);
		Assert.Equal(60 + 2 * clIdleManager.GetInstance().runScore, Money);
		game.Do("wait 3");
		Assert.Equal(clJumper.ePlayerState.IDLE, clGameRefs.pEngine.pScript.jumper.currentState);
	}

	[Fact]
	public void OfflineEarningsComingDuringAFlightWaitForTheRunMoneyCollect()
	{
		var game = Launch();
		game.Do("tap Play", "wait 2", "tap Throw", "wait 1");
		Away(game, 10);
		Assert.Equal("page - popups -", Popups(game));
		Away(game, 0.5); // a second short absence keeps the first one's minutes
		EndRunWhenFull(game);
		Assert.Equal("page - popups 16", Popups(game));
		game.Do("tap Collect");
		Assert.Equal("page - popups 17", Popups(game));
		game.Do("tap CollectOffline");
		Assert.Equal(clIdleManager.GetInstance().runScore + 30, Money);
	}

	[Fact]
	public void ShopSettingsAndMapCloseBackToTheIdleScreen()
	{
		var game = Launch();
		game.Do("tap Play", "wait 2");
		foreach (string page in new[] { "5 Shop", "1 Settings", "7 Map" })
		{
			string[] p = page.Split(' ');
			game.Do("tap " + p[1], "wait 1");
			string screen = game.Screen();
			Assert.StartsWith("page " + p[0] + " popups -", screen);
			Assert.DoesNotContain("Currency", screen);
			Assert.DoesNotContain("PrecisionLabel", screen);
			// Pause is ignored while a page is up, else the pause page would bury it.
			game.Do("tap Pause", "tap " + p[1] + "Close", "wait 1");
			screen = game.Screen();
			Assert.StartsWith("page - popups -", screen);
			Assert.Contains("Currency", screen);
			Assert.Contains("PrecisionLabel", screen);
		}
		game.Do("tap Throw", "wait 1");
		Assert.True(clJumper.isFlying);
	}

	[Fact]
	public void PauseShowsThePausePageAndResumeLetsTheRunEnd()
	{
		var game = Launch();
		game.Do("tap Pause");
		Assert.Equal("page 0 popups -", Popups(game));
		game.Do("tap Play", "wait 2", "tap Pause");
		// The pause page covers the idle screen: nothing under it opens until Resume.
		game.Do("tap Shop", "wait 1");
		Assert.Equal("page 4 popups -", Popups(game));
		game.Do("tap Resume", "tap Throw", "wait 2", "tap Pause");
		Assert.Equal("page 4 popups -", Popups(game));
		var ball = clGameRefs.pEngine.pScript.jumper.transform.position;
		game.Do("wait 2");
		Assert.Equal(ball, clGameRefs.pEngine.pScript.jumper.transform.position);
		game.Do("tap Resume");
		Assert.Equal("page - popups -", Popups(game));
		WaitFor(game, () => !clJumper.isFlying);
		Assert.Equal("page - popups 16", Popups(game));
	}
}
