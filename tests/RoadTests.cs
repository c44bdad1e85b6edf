using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RoadTests
{
	readonly ITestOutputHelper o;
	public RoadTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Probe()
	{
		var game = new TestGame();
		game.Do("wait 1");
		var pd = clPatternDefs.pPatternData;
		for (int l = 0; l < pd.pAllPatterns.Count; l++)
		{
			var b = pd.pAllPatterns[l];
			o.WriteLine("list " + l + " count " + b.pPattern.Count);
			for (int p = 0; p < b.pPattern.Count; p++)
			{
				var pat = b.pPattern[p];
				o.WriteLine("  pat " + p + " steps " + pat.Length + " PI " + string.Join(",", pat.Select(s => s.patternInstruction + ":" + s.patternParam1)));
				foreach (var s in pat) o.WriteLine("    " + string.Join(" ", s.nodeInstruction.Select((n, i) => n == 0 ? "E" + s.nodeParamA[i] + "/" + s.nodeParamB[i] + "/" + s.nodeParamC[i] : n == 2 ? "T" + s.nodeParamA[i] : n == 1 ? "." : "v")));
			}
		}
		game.Do("tap Play", "wait 2");
		var e = clGameRefs.pEngine.pScript;
		o.WriteLine("state " + e.currentState + " disp " + e.enemyDispenser.patternType + " idx " + e.enemyDispenser.patternIndex + " onroad " + e.maestro.enemiesOnRoad);
		o.WriteLine(game.Screen());
		game.Do("tap Throw");
		for (int i = 0; i < 25; i++)
		{
			game.Do("wait 1");
			o.WriteLine($"t{i} z={e.jumper.transform.position.z:F1} cam={clGameRefs.pMainCamera.pTransform.position.z:F1} type={e.enemyDispenser.patternType} pidx={e.enemyDispenser.patternIndex} sh={e.enemyDispenser.shufflePatternIndex} onroad={e.maestro.enemiesOnRoad} cnt={e.enemyDispenser.enemyCount} tile={clOceanManager.instance.requestedTileType} tip={clOceanManager.instance.tipVirtualIndex} js={e.jumper.currentState}");
		}
	}
}
