/*
 * Drives whole game sessions through TestGame command strings (waits, taps, drags, screen dumps)
 * and checks both the printed screen and live objects reached through clGameRefs, clIdleManager
 * and the profile manager. Play brings a session from launch to a precision meter waiting for the
 * tap, Throw times that tap on the needle's return sweep, and Until advances 0.017 s frames until
 * a condition holds, so most tests are Play, Throw, then Until on some state. The E, Idle and
 * Profile accessors look their objects up on every use, so after Collect or Relaunch they reach
 * the new run's objects. The last test skips Play and builds its own objects between
 * EngineHost.BeginLoad and EndLoad.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What a played game does and the small classes it rests on, each through a launch of the start
/// driven by the player's commands. The road's random spawns are seeded, so a run grabs the same
/// objects every time.
/// </summary>
public class GameFlowTests
{
	/// <summary>
	/// Each use reads clGameRefs afresh; the Collect test's NotSame check relies on this once a new
	/// engine has been built.
	/// </summary>
	static clEngine E => clGameRefs.pEngine.pScript;
	static clIdleManager Idle => clIdleManager.GetInstance();
	static clProfileManager Profile => clGameRefs.pProfileManager;

	/// <summary>Launches to the main menu, sets the profile state given (best score, levels) and plays
	/// until the precision meter waits for the tap.</summary>
	static TestGame Play(int? best = null, int? size = null, TestGame game = null)
	{
		game ??= new TestGame();
		// Reseeded on every call, the call after Relaunch included, so the spawns that follow
		// start from the same state.
		UnityEngine.Random.InitState(7);
		game.Do("wait 1.5"); // past the menu's 1 s fade-in
		// Both values are written while the main menu shows, before Play is tapped; null leaves
		// the loaded profile untouched.
		if (best != null) Profile.mSetScore(best.Value);
		if (size != null) Idle.strengthLevel = size.Value;
		game.Do("tap Play");
		// clGameRefs.pEngine stays null until the tap has built the engine; 2 s at 60 frames a
		// second allows 120 frames.
		Until(game, () => clGameRefs.pEngine != null, 2);
		game.Do("wait 0.1"); // the meter's Start (before it, its state reads IDLE)
		Until(game, () => E.precision.currentState == clPrecision.eSTATE.IDLE, 2);
		return game;
	}

	/// <summary>Runs frames until cond holds (fails after maxSeconds).</summary>
	static void Until(TestGame game, Func<bool> cond, float maxSeconds)
	{
		// The condition is checked before each frame, so one already true costs no frames; the cap
		// is maxSeconds × 60 frames, e.g. 2 s gives 120 steps of 0.017 s, about 2.04 s of game
		// time.
		for (int f = 0; !cond(); f++)
		{
			Assert.True(f < maxSeconds * 60, "timed out");
			game.Do("wait 0.017");
		}
	}

	/// <summary>The needle's place between needleMin (0) and needleMax (1).</summary>
	static float Needle(clPrecision p) => (p.trNeedle.localPosition.x - p.needleMin.x) / (p.needleMax.x - p.needleMin.x);

	/// <summary>Lets the needle sweep to its end; taps Throw as it comes back within off of the centre.</summary>
	static void Throw(TestGame game, float off)
	{
		var p = E.precision;
		// Waiting for the far end first makes the tap land on the way back, as the needle falls to
		// 0.5 + off: off 0.01 taps at 0.51 or below, off 0.08 at 0.58 or below.
		Until(game, () => Needle(p) > 0.99f, 2);
		Until(game, () => Needle(p) <= 0.5f + off, 2);
		game.Do("tap Throw");
	}

	static string RunToPopup(TestGame game)
	{
		Until(game, () => E.jumper.currentState == clJumper.ePlayerState.DEAD, 30);
		game.Do("wait 0.5");
		return game.Screen();
	}

	[Fact]
	public void PrecisionNeedleSweepsATapLocksItGoodOrPerfectAndPerfectThrowsWithPowerAndBlur()
	{
		foreach (bool perfect in new[] { false, true })
		{
			var game = Play(best: 10);
			var p = E.precision;
			float before = Needle(p);
			game.Do("wait 0.3");
			Assert.True(Needle(p) > before, "the needle sweeps");
			Throw(game, perfect ? 0.01f : 0.08f);
			// One frame lets the tap take effect before the locked value is read.
			game.Do("wait 0.017");
			float locked = Needle(p);
			Assert.Equal(locked, p.anglePrecisionValue, 3);
			// For example, a lock at 0.56 gives 1 - |0.56 - 0.5| = 0.94.
			Assert.Equal(1 - Math.Abs(locked - 0.5f), p.valStage[0], 3);
			Assert.Contains(perfect ? "PERFECT!" : "GOOD!", game.Screen());
			game.Do("wait 0.3");
			// 0.3 s later the needle still sits where the tap locked it.
			Assert.Equal(locked, Needle(p));

			Until(game, () => E.jumper.currentState == clJumper.ePlayerState.FLYING, 3);
			game.Do("wait 0.1");
			var cam = clGameRefs.pMainCamera.pScript;
			Assert.Equal(perfect, p.powerThrow);
			Assert.Equal(perfect, game.Screen().Contains("POWER BONUS!"));
			// Speed is the POWER level's times the precision value (at least 10), plus 20% on a power throw.
			Assert.Equal(perfect ? 10 * p.valStage[1] + 2 : 10, E.jumper.speed, 3);
			// The blur is above 0.3 just after a power throw only, and is back to exactly 0 after
			// 1.5 s more.
			Assert.Equal(perfect, cam.blurWeight > 0.3f);
			game.Do("wait 1.5");
			Assert.Equal(0, cam.blurWeight);
		}
	}

	[Fact]
	public void FlightGrabsUpToTheSizeLevelAndTheHoardingCapAndSteers()
	{
		// SIZE level 3 grabs the road's A (level 0) and B (level 3) objects; HOARDING level 0 holds 6.
		var game = Play(best: 10, size: 3);
		Throw(game, 0.01f);
		var j = E.jumper;
		Until(game, () => j.transform.position.z > 240, 15);
		// At HOARDING level 0 the cap is 6, and this seeded flight fills it.
		Assert.Equal(6, j.hoardingMaxObjects);
		Assert.Equal(6, j.hoardedObjectsThisRun);
		var types = j.attachedEnemyList.Select(e => e.factoryType).ToList();
		Assert.Contains(clEnemyFactory.cENEMY_B, types);
		// No grabbed object needs a SIZE level above the current 3.
		Assert.All(j.attachedEnemyList, e => Assert.True(clEnemyDispenser.cENEMY_META[e.factoryType].attachLevel <= 3));
		// Each grabbed object has been re-parented under the jumper's transform.
		Assert.All(j.attachedEnemyList, e => Assert.Same(j.transform, e.transform.parent));
		// hoardingValue is the sum of the grabbed objects' marketValue entries.
		Assert.Equal(types.Sum(t => clEnemyDispenser.cENEMY_META[t].marketValue), j.hoardingValue);
		Assert.True(E.theInterface.icoFull.activeSelf);
		Assert.Contains("EndRun: END RUN", game.Screen());

		float x = j.transform.position.x;
		// The drag must move the jumper more than 0.5 units toward +x.
		game.Do("drag - 150 0 0.5");
		Assert.True(j.transform.position.x > x + 0.5f, "steers right");
		game.Do("tap EndRun", "wait 0.1");
		Assert.Equal(clJumper.ePlayerState.DEAD, j.currentState);
		// The run score is the hoard's value cast to int.
		Assert.Equal((int)j.hoardingValue, Idle.runScore);
	}

	[Fact]
	public void FlightPulsesOnceForEachObjectTooBigToGrabAndNotAtAllWithVibrationOff()
	{
		foreach (bool vibration in new[] { true, false })
		{
			var game = Play(best: 10);
			Profile.mSetVibration(vibration);
			Throw(game, 0.01f);
			// pulses keeps the count from before the flight, so the vibration-off pass can prove
			// none were added.
			int pulses = StandIns.Haptics.Count, heavy = 0;
			while (E.jumper.transform.position.z < 160)
			{
				int before = StandIns.Haptics.Count;
				// One frame at a time, so each new pulse is tied to the frame that produced it.
				game.Player.Frames(1);
				// Pulses are added to heavy only for frames whose last pulse is Heavy.
				if (StandIns.Haptics.Last == StandIns.HapticStyle.Heavy) heavy += StandIns.Haptics.Count - before;
			}
			// This seeded flight bumps into two objects above SIZE level 0.
			Assert.Equal(vibration ? 2 : 0, heavy);
			if (!vibration) Assert.Equal(pulses, StandIns.Haptics.Count);
		}
	}

	[Fact]
	public void SlowMotionAskedAgainWhileRunningStillReturnsToFullSpeed()
	{
		var game = Play(best: 10);
		Throw(game, 0.01f);
		game.Do("wait 1");
		// The first request drops scrollFactor to 0.2.
		E.DoSlowMotion();
		game.Do("wait 0.2");
		Assert.Equal(0.2f, clEngine.scrollFactor);
		// A second request while the slowdown runs must not hold it at 0.2: a second later the
		// factor is back to 1.
		E.DoSlowMotion();
		game.Do("wait 1");
		Assert.Equal(1f, clEngine.scrollFactor);
	}

	[Fact]
	public void HudOnAScreenNarrowerThanItsLayoutsTakesTheNarrowest()
	{
		int width = Screen.width, height = Screen.height;
		// Screen is static and read by the other tests, so the old size is put back in finally.
		Screen.width = 900;
		Screen.height = 2000;
		try
		{
			Play(best: 10);
			Assert.Equal(-2.46f, clGameRefs.pHUD.pScript.pPoints.pTransform.position.x);
			Assert.Equal(2.05f, clGameRefs.pHUD.pScript.pTokens.pTransform.position.x);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	[Fact]
	public void ProgressShowsTheRunMoneyAndANewBestOnceTheBestIsPassed()
	{
		var game = Play(best: 100);
		var ui = E.theInterface;
		float min = ui.transformProgressMinPos.position.x, max = ui.transformProgressMaxPos.position.x;
		// With a best of 100 the best marker sits at 0.2 of the bar, so the whole bar stands for
		// 500, the same scale as the 65 / 500 fill checked below.
		Assert.Equal(0.2f, (ui.transformBestLocator.position.x - min) / (max - min), 3);
		Throw(game, 0.01f);
		var j = E.jumper;
		Until(game, () => j.hoardingValue > 0, 10);
		string screen = game.Screen();
		Assert.Contains("ProgressMoney: 65$", screen);
		Assert.Contains("ProgressCount: 1", screen);
		Assert.Equal(65 / 500f, ui.gaugeProgress.fill.localScale.x, 3);
		// The 65 so far is below the best of 100, so no NEW BEST yet.
		Assert.DoesNotContain("NEW BEST!", screen);
		Until(game, () => j.hoardingValue > 100, 10);
		// One more frame lets the screen show the value that passed 100.
		game.Do("wait 0.017");
		screen = game.Screen();
		Assert.Contains("ProgressMoney: " + j.hoardingValue + "$", screen);
		Assert.Contains("NEW BEST!", screen);
	}

	[Fact]
	public void RunEndsWithItsMoneyCollectedAndTheNextRunStarts()
	{
		var game = Play();
		Throw(game, 0.01f);
		string screen = RunToPopup(game);
		int money = (int)E.jumper.hoardingValue;
		Assert.True(money > 0);
		Assert.StartsWith("page - popups 16", screen);
		Assert.Contains("RunMoney: " + money + "$", screen);
		// The first run's money becomes the best, and the games-played count is 1.
		Assert.Equal(money, Profile.mGetScoreBest());
		Assert.Equal(1, Profile.mStatGetGamesPlayed());

		// Collect posts NTF_BTN_COLLECT_RUN with pData["result"] 0: the idle manager banks the money.
		var firstEngine = E;
		game.Do("tap Collect", "wait 2");
		// Collect moves the run's money into the shop tokens.
		Assert.Equal(money, Profile.mGetShopTokens());
		// Collect starts the next run on a new engine, which E now returns.
		Assert.NotSame(firstEngine, E);
		Assert.Equal(clJumper.ePlayerState.IDLE, E.jumper.currentState);
		screen = game.Screen();
		Assert.StartsWith("page - popups -", screen);
		Assert.Contains("Currency: " + money + "$", screen);
		Assert.Contains("Best: " + money, screen);
		Assert.Contains("PrecisionLabel", screen);
	}

	[Fact]
	public void UpgradesOnTheFourTabsTakeTheirCostAndRaiseTheirLevel()
	{
		var game = Play(best: 10);
		// 1000 tokens pay for the four first upgrades: 1000, 800, 600, 400, leaving 200.
		Profile.mSetShopTokens(1000);
		// Each tab is paired with the clIdleManager level its Upgrade button raises.
		var levels = new (string tab, Func<int> level)[] { ("TabSize", () => Idle.strengthLevel), ("TabPower", () => Idle.speedLevel),
			("TabHoarding", () => Idle.skippingLevel), ("TabOffline", () => Idle.offlineLevel) };
		long tokens = 1000;
		foreach (var (tab, level) in levels)
		{
			// The tab tap posts NTF_ACTIVATE_TAB_n, which reaches clInterface's method without a clNotification.
			string screen = game.Do("tap " + tab, "screen");
			Assert.Contains("TabTitle: " + (tab == "TabSize" ? "SIZE" : tab == "TabPower" ? "POWER" : tab == "TabHoarding" ? "HOARDING" : "OFFLINE"), screen);
			Assert.Contains("TabLevel: Lv 1", screen);
			// Every tab costs 200 at level 0 and 240 at level 1.
			Assert.Contains("UpgradeCost: Upgrade for 200$", screen);
			screen = game.Do("tap Upgrade", "screen");
			tokens -= 200;
			Assert.Equal(tokens, Profile.mGetShopTokens());
			Assert.Equal(1, level());
			Assert.Contains("TabLevel: Lv 2", screen);
			Assert.Contains("UpgradeCost: Upgrade for 240$", screen);
			Assert.Contains("Currency: " + tokens + "$", screen);
		}
		// The tab still open is OFFLINE, which at level 1 earns 240$ per hour.
		Assert.Contains("TabDesc: Earning 240$ per hour", game.Screen());
		game.Do("tap TabHoarding");
		// HOARDING level 1 holds 7, one more than the level-0 cap of 6.
		Assert.Contains("TabDesc: Grab up to 7 items", game.Screen());

		// The ball and the camera follow the SIZE level.
		var cam = clGameRefs.pMainCamera.pScript;
		// SIZE level 1 scales the ball to 0.65 and sets the camera offset to 3 + 30/199 ≈ 3.151 up
		// and -7 - 40/199 ≈ -7.201 along z.
		Assert.Equal(0.65f, E.jumper.transform.localScale.x, 3);
		Assert.Equal(3 + 30 / 199f, cam.playerOffset.y, 3);
		Assert.Equal(-7 - 40 / 199f, cam.playerOffset.z, 3);
	}

	[Fact]
	public void UpgradeCostBracketsMaxLevelAndATabThatCannotBeAfforded()
	{
		var game = Play(best: 10);
		var ui = E.theInterface;

		// 199 tokens are one short of the 200 cost: the button is grey, the tab shows no warning,
		// and the tap changes neither the level nor the tokens.
		Profile.mSetShopTokens(199);
		game.Do("tap TabPower", "tap Upgrade");
		Assert.Equal(ui.colorGreyButton, ui.srUpgradeButton.color);
		Assert.False(ui.warningTabs[clInterface.cTAB_SPEED].activeSelf);
		Assert.Equal(0, Idle.speedLevel);
		Assert.Equal(199, Profile.mGetShopTokens());
		// At exactly 200 the button takes the tab's colour and the tab's warning shows.
		Profile.mSetShopTokens(200);
		game.Do("tap TabPower");
		Assert.Equal(ui.colorTabSpeed, ui.srUpgradeButton.color);
		Assert.True(ui.warningTabs[clInterface.cTAB_SPEED].activeSelf);

		// Geometric below level 17, then linear by brackets (cost at the level before the upgrade).
		foreach (var (level, cost) in new[] { (16, 3697L), (17, 4080L), (35, 12400L), (140, 332500L), (198, 15986500L) })
		{
			Idle.strengthLevel = level;
			// Reset before each upgrade so the drop in tokens equals that one cost.
			Profile.mSetShopTokens(100_000_000);
			game.Do("tap TabSize", "tap Upgrade");
			Assert.Equal(level + 1, Idle.strengthLevel);
			Assert.Equal(100_000_000 - cost, Profile.mGetShopTokens());
		}
		string screen = game.Screen();
		// Level 199 is the top: MAX replaces the level, the cost line is gone and the warning is
		// off.
		Assert.Contains("TabLevel: MAX", screen);
		Assert.DoesNotContain("UpgradeCost", screen);
		Assert.False(ui.warningTabs[clInterface.cTAB_STRENGTH].activeSelf);
		long tokens = Profile.mGetShopTokens();
		// A tap at MAX changes neither the level nor the tokens.
		game.Do("tap Upgrade");
		Assert.Equal(199, Idle.strengthLevel);
		Assert.Equal(tokens, Profile.mGetShopTokens());
	}

	[Fact]
	public void TutorialOnAFirstLaunchTeachesTapSteerAndUpgrade()
	{
		// Play with no arguments keeps the freshly launched profile, which runs the tutorial: the
		// tap prompt shows, the settings and the motivator don't.
		var game = Play();
		string screen = game.Screen();
		Assert.Contains("TapText: TAP TO THROW", screen);
		Assert.DoesNotContain("Settings:", screen);
		Assert.DoesNotContain("Motivator", screen);
		Throw(game, 0.01f);
		screen = game.Do("wait 0.1", "screen");
		Assert.DoesNotContain("TAP TO THROW", screen);
		Assert.DoesNotContain("PERFECT!", screen);
		Assert.Contains("STEER LEFT AND RIGHT", game.Do("wait 4", "screen"));
		Assert.DoesNotContain("STEER LEFT AND RIGHT", game.Do("wait 4", "screen"));
		Assert.Null(clTutorial.instance);

		// The next run, with the first run's money: buy the HOARDING upgrade before anything else.
		RunToPopup(game);
		game.Do("tap Collect", "wait 2");
		screen = game.Screen();
		// On the second run the tutorial opens on HOARDING with an UPGRADE prompt.
		Assert.Contains("UpgradeText: UPGRADE", screen);
		Assert.Contains("TabTitle: HOARDING", screen);
		// While it waits for the upgrade, Throw and the other tabs are ignored: the meter stays
		// IDLE and the tab stays HOARDING.
		game.Do("tap Throw", "tap TabSize", "wait 0.5");
		Assert.Equal(clPrecision.eSTATE.IDLE, E.precision.currentState);
		Assert.Contains("TabTitle: HOARDING", game.Screen());
		game.Do("tap Upgrade", "wait 0.5");
		Assert.Equal(1, Idle.skippingLevel);
		Assert.Null(clTutorial.instance);
		// After the upgrade the tutorial is gone, so tab changes and Throw work again.
		game.Do("tap TabSize", "tap Throw", "wait 0.1");
		Assert.Contains("TabTitle: SIZE", game.Screen());
		Assert.NotEqual(clPrecision.eSTATE.IDLE, E.precision.currentState);
	}

	[Fact]
	public void MotivatorHintsTheNextSizeThenLeavesOnTheThrowAndTheNextRunHintsAnother()
	{
		var game = Play(best: 10, size: 1);
		Assert.Contains("Motivator: Reach SIZE 4 to grab even larger objects", game.Screen());
		Throw(game, 0.01f);
		Assert.DoesNotContain("Motivator", game.Do("wait 1", "screen"));
		RunToPopup(game);
		game.Do("tap Collect", "wait 2");
		string hint = game.Screen().Split('\n').Single(l => l.Contains("Motivator:"));
		// The next run's hint ends with one of these five endings.
		Assert.Contains(new[] { "in the City!", "at the Airport!", "at the Beach!", "military gear!", "in the sky!" }, h => hint.EndsWith(h));
	}

	[Fact]
	public void ProfileIsKeptAcrossLaunches()
	{
		var game = Play(best: 10);
		Profile.mSetShopTokens(1000);
		game.Do("tap TabSize", "tap Upgrade");
		// Relaunch keeps the saved profile, and Play gets no best or size here, so the checks
		// below see what the first session saved.
		var second = Play(game: game.Relaunch());
		string screen = second.Screen();
		Assert.Equal(1, Idle.strengthLevel);
		Assert.Equal(0.65f, E.jumper.transform.localScale.x, 3);
		Assert.Contains("Currency: 800$", screen);
		Assert.Contains("Best: 10", screen);
		Assert.Contains("TabLevel: Lv 2", screen);
		Assert.Null(clTutorial.instance);
	}

	/// <summary>Records the notification its method receives.</summary>
	public class ArrivalListener : MonoBehaviour
	{
		public clNotification received;
		/// <summary>
		/// Its name matches the notification the test registers this listener for.
		/// </summary>
		public void NTF_TEST_ARRIVED(clNotification n) => received = n;
	}

	[Fact]
	public void GoToTargetTravelsToItsTargetAndPostsItsNotification()
	{
		var game = new TestGame();
		game.Do("wait 1");
		// Fields set before Awake, as a scene file sets them.
		EngineHost.BeginLoad();
		var target = new GameObject("Target");
		target.transform.position = new Vector3(2, 4, 0);
		var mover = new GameObject("Mover").AddComponent<clGoToTarget>();
		var listener = mover.gameObject.AddComponent<ArrivalListener>();
		mover.target = target;
		mover.timeToTarget = 1;
		mover.startDelay = 0.5f;
		mover.notification = "NTF_TEST_ARRIVED";
		mover.hashData = "house 3";
		mover.actOnStart = true;
		mover.hideWhenDone = false;
		EngineHost.EndLoad();
		// Registered after EndLoad and before any frame runs, so it is in place before the move
		// can end.
		clNotificationCenter.AddObserver(listener, "NTF_TEST_ARRIVED");

		game.Do("wait 0.4");
		// 0.4 s is inside the 0.5 s startDelay, so the mover is still at the origin; Assert.Equal
		// on Vector3 goes through Equals, which compares exactly.
		Assert.Equal(Vector3.zero, mover.transform.position);
		game.Do("wait 0.6");
		// At 1.0 s the mover is half way through its 1 s trip toward x 2, so x is allowed 0.5 to
		// 1.5.
		Assert.InRange(mover.transform.position.x, 0.5f, 1.5f);
		Assert.Null(listener.received);
		game.Do("wait 0.6");
		// By 1.6 s the 0.5 s delay and 1 s trip are over; the mover ends exactly on the target,
		// and the notification carries the mover as sender and hashData under cHASH_KEY.
		Assert.Equal(clGoToTarget.eState.DONE, mover.currentState);
		Assert.Equal(target.transform.position, mover.transform.position);
		Assert.Same(mover, listener.received.pSender);
		Assert.Equal("house 3", listener.received.pData[clGoToTarget.cHASH_KEY]);
	}
}
