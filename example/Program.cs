// The start: `dotnet run --project example [-- --save DIR]` builds the game's scene and plays it from
// commands on standard input, one a line, until `quit` or the end of the input:
//   wait S              run S seconds of game time (60 frames a second)
//   tap NAME            a finger touches the active object NAME (e.g. Play, Throw, Collect) and lifts
//   drag NAME DX DY S   a finger holds on NAME (- for the screen centre), moves DX,DY pixels over S seconds, lifts
//   pause / resume      the app goes to the background / comes back
//   screen              prints the menu page and popups on screen and every visible text
//   quit
// Debug.Log lines go to standard output. The save folder is --save DIR, else the GAME_SAVE_DIR
// environment variable, else the engine's default persistent data folder ("persistent" beside the program).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--save") save = args[i + 1];
		var player = new Player(string.IsNullOrEmpty(save) ? UnityEngine.Application.persistentDataPath : save);
		string line;
		while (!player.Quit && (line = Console.ReadLine()) != null)
		{
			string output = player.Execute(line);
			if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
		}
	}
}
