using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using PD = clPatternDefs;

/// <summary>The road of a run played from the start: the maestro's grid, the dispenser's patterns, the
/// factory's pool and the ocean's tile requests.</summary>
public class RoadTests
{
	static clEngine E => clGameRefs.pEngine?.pScript;

	/// <summary>Play, up to the frame before the road is first filled; returns the nodes' positions then.</summary>
	static Vector3[] StartRun(TestGame game)
	{
		game.Do("wait 1", "tap Play");
		for (int f = 0; E?.currentState != clEngine.STATE_START_GAME; f++) { Assert.True(f < 300, "no run"); game.Player.Frames(1); }
		return E.maestro.nodesArray.Select(n => n.transform.position).ToArray();
	}

	/// <summary>Throws the ball and runs frames until <paramref name="until"/>.</summary>
	static void Fly(TestGame game, Func<bool> until, Action eachFrame)
	{
		game.Do("tap Throw");
		for (int f = 0; !until(); f++) { Assert.True(f < 1200, "the flight did not get there"); game.Player.Frames(1); eachFrame(); }
	}

	/// <summary>A pattern's node entries of one instruction, in the order the dispenser reads them.</summary>
	static IEnumerable<(int type, int col, int step)> Entries(PD.stStepperPattern[] p, int instruction) =>
		Enumerable.Range(0, p.Length).Reverse().SelectMany(s => Enumerable.Range(0, clMaestro.cCOLUMNS)
			.Where(c => p[s].nodeInstruction[c] == instruction).Select(c => (p[s].nodeParamA[c], c, s)));

	static HashSet<int> Types(PD.ePatternType list) =>
		PD.pPatternData.pAllPatterns[(int)list].pPattern.SelectMany(p => Entries(p, PD.NI_ENMY)).Select(e => e.type).ToHashSet();

	static bool OnRoad(IEnumerable<int> types) =>
		E.enemyFactory.enemyArray.Any(e => !e.isAvailable && e.hasAttached == 0 && types.Contains(e.factoryType));

	static string Spot(int type, Vector3 p) => type + "@" + Math.Round(p.x) + "," + Math.Round(p.z);

	[Fact]
	public void PlayLaysTheFirstEasyPatternOnTheMaestroNodes()
	{
		var game = new TestGame();
		Vector3[] nodes = StartRun(game);
		game.Do("wait 1.9");
		var pattern = PD.pPatternData.pAllPatterns[(int)PD.ePatternType.EASY].pPattern[0];
		int rows = pattern.Length;
		// Steps are read last to first onto rows 0 up: step s lies on row rows-1-s.
		var expected = Entries(pattern, PD.NI_ENMY).Select(e => Spot(e.type, nodes[E.maestro.GetNodeIndex(rows - 1 - e.step, e.col)]));
		float farRow = nodes[E.maestro.GetNodeIndex(rows - 1, 0)].z;
		var placed = E.enemyFactory.enemyArray.Where(e => !e.isAvailable && e.transform.position.z < farRow + 1)
			.Select(e => Spot(e.factoryType, e.transform.position));
		Assert.Equal(expected.OrderBy(s => s), placed.OrderBy(s => s));
	}

	[Fact]
	public void AsTheBallFliesRowsKeepComingTilesAreRequestedAndPassedObjectsGoBackToThePool()
	{
		var game = new TestGame();
		StartRun(game);
		game.Do("wait 1.9");
		clMaestro maestro = E.maestro;
		clEnemyFactory factory = E.enemyFactory;
		clEnemyDispenser d = E.enemyDispenser;
		Transform camera = clGameRefs.pMainCamera.pTransform;
		float filledTo = maestro.nodesArray[0].transform.position.z;
		var first = factory.enemyArray.Where(e => !e.isAvailable).OrderBy(e => e.transform.position.z).Take(5).ToList();
		float firstEnd = first.Max(e => e.transform.position.z);

		// Each pattern parsed on the way hands its tile entry to the ocean manager.
		var loaded = (d.patternType, d.patternIndex);
		int parsed = 0;
		Fly(game, () => camera.position.z - 10 > firstEnd + 1, () =>
		{
			if ((d.patternType, d.patternIndex) == loaded) return;
			var pattern = PD.pPatternData.pAllPatterns[(int)loaded.patternType].pPattern[loaded.patternIndex];
			Assert.Equal(Entries(pattern, PD.NI_TILE).Last().type, clOceanManager.instance.requestedTileType);
			loaded = (d.patternType, d.patternIndex);
			parsed++;
		});
		Assert.True(parsed > 0 && maestro.nodesArray[0].transform.position.z > filledTo);
		Assert.Contains(factory.enemyArray, e => !e.isAvailable && e.transform.position.z >= filledTo);

		// Left behind the camera: grabbed by the ball, or killed back to the pool (free, parked, handed out
		// again), or already placed again ahead.
		Assert.All(first, e => Assert.True(e.hasAttached == 3 && e.transform.parent == E.jumper.transform
			|| e.hasAttached == clEnemyBase.ATTACH_STATE.IN_REGULAR_PLAY && (e.isAvailable
				? Vector3.Distance(e.transform.localPosition, clEnemyFactory.cDEFAULT_ENEMY_POSITION) < 0.01f
				: e.transform.position.z > camera.position.z), e.name));
		clEnemyBase free = first.Where(e => e.isAvailable).OrderBy(e => e.id).FirstOrDefault();
		Assert.NotNull(free);
		Assert.Equal(free.id, factory.GetEnemyOfTypeIndex(free.factoryType, false));
		Assert.Equal(factory.enemyArray.Count(e => !e.isAvailable), maestro.enemiesOnRoad);
	}

	[Fact]
	public void ABoatLeavingTheCameraRangeAndComingBackBobsAroundTheSamePose()
	{
		var game = new TestGame();
		game.Do("wait 1");
		var boat = new GameObject("Boat").AddComponent<clBuoyancy>();
		boat.axisTiltZ = boat.dip = true;
		Transform t = boat.transform;
		float restY = 0, nearZ = clGameRefs.pMainCamera.pTransform.position.z + 50;
		t.position = new Vector3(0, restY, nearZ);
		// Five times it goes out of range near the top of its dip and comes back.
		for (int i = 0; i < 5; i++)
		{
			for (int f = 0; t.position.y - restY < 0.25f; f++) { Assert.True(f < 300); game.Player.Frames(1); }
			t.position += new Vector3(0, 0, 200);
			game.Player.Frames(1);
			t.position -= new Vector3(0, 0, 200);
			game.Player.Frames(1);
		}
		for (int f = 0; f < 180; f++)
		{
			game.Player.Frames(1);
			Assert.InRange(t.position.y - restY, -0.41f, 0.41f);
			float tilt = t.localRotation.eulerAngles.z;
			Assert.InRange(tilt > 180 ? tilt - 360 : tilt, -2.21f, 2.21f);
		}
	}

	[Fact]
	public void AfterTheEasyListTheDispenserMovesOnToMediumThenHard()
	{
		var game = new TestGame();
		StartRun(game);
		clEnemyDispenser d = E.enemyDispenser;
		int emptyRows = E.maestro.emptyRoadRows;
		var seen = new List<PD.ePatternType> { d.patternType };
		game.Do("wait 1.9");
		seen.Add(d.patternType);
		Assert.True(OnRoad(Types(PD.ePatternType.MEDIUM).Except(Types(PD.ePatternType.EASY))), "no MEDIUM object on the road");

		var hardOnly = Types(PD.ePatternType.HARD).Except(Types(PD.ePatternType.MEDIUM)).Except(Types(PD.ePatternType.EASY)).ToList();
		Fly(game, () => d.patternType == PD.ePatternType.HARD && OnRoad(hardOnly), () => { if (seen.Last() != d.patternType) seen.Add(d.patternType); });
		Assert.Equal(new[] { PD.ePatternType.EASY, PD.ePatternType.MEDIUM, PD.ePatternType.HARD }, seen);
		// Into HARD, the empty rows between patterns shrink by one.
		Assert.Equal(emptyRows - 1, E.maestro.emptyRoadRows);
	}
}
