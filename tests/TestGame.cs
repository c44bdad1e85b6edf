using System;
using System.IO;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of the start (example/Player) on a save folder of its own, driven by the player's commands.
/// </summary>
public class TestGame
{
	public readonly Player Player;
	public readonly string SaveFolder;

	public TestGame(string saveFolder = null)
	{
		SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Player = new Player(SaveFolder);
	}

	/// <summary>Runs the command lines in order; returns what the last one printed.</summary>
	public string Do(params string[] lines)
	{
		string output = "";
		foreach (string line in lines) output = Player.Execute(line);
		return output;
	}

	public string Screen() => Player.Execute("screen");

	/// <summary>A second launch on the same save folder.</summary>
	public TestGame Relaunch() => new TestGame(SaveFolder);
}
