using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>The newsfeed banner: clNewsManager downloads through the engine's WWW, with the proxy pointed
/// at the stand-in server.</summary>
public class NewsTests
{
	const string cITUNES = "itms-apps://apps.example/banner/1", cGOOGLE = "market://details?id=example.banner";

	static string State(clNewsManager m) =>
		typeof(clNewsManager).GetField("pPrgCtrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m).ToString();

	/// <summary>Runs frames with short real sleeps until the newsfeed stops: Done, or Null after a failure.</summary>
	static string Settle(TestGame game)
	{
		bool started = false;
		for (int i = 0; i < 600; i++)
		{
			game.Player.Frames(1);
			string state = clGameRefs.pNewsManager == null ? "" : State(clGameRefs.pNewsManager);
			started |= state != "" && state != "Null";
			if (state == "Done" || started && state == "Null") return state;
			Thread.Sleep(5);
		}
		return "still running";
	}

	/// <summary>newsfeed.dat as clNewsManager writes it: version, run count, the two links, banner number.</summary>
	static (int, int, string, string, int) Data(TestGame game)
	{
		using var r = new BinaryReader(File.OpenRead(Path.Combine(game.SaveFolder, "newsfeed.dat")));
		return (r.ReadInt32(), r.ReadInt32(), r.ReadString(), r.ReadString(), r.ReadInt32());
	}

	static byte[] Link(string url) => new byte[] { 64 }.Concat(Encoding.ASCII.GetBytes(url.PadRight(64))).ToArray();

	[Fact]
	public void SecondLaunchDownloadsAndResolvesTheBannerAndAFailedDownloadKeepsTheOldFiles()
	{
		string banners = Directory.CreateTempSubdirectory("banners").FullName;
		byte[] banner = Encoding.ASCII.GetBytes("any image bytes").Concat(Link(cITUNES)).Concat(Link(cGOOGLE)).ToArray();
		File.WriteAllBytes(Path.Combine(banners, "nf_0.jpg"), banner);
		var server = new NewsServer(banners, 0);
		server.Start();
		IWebProxy proxy = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
		try
		{
			// The first launch only counts.
			var game = new TestGame();
			string image = Path.Combine(game.SaveFolder, "newsfeed.jpg");
			Assert.Equal("Done", Settle(game));
			Assert.Equal((2, 1, "", "", 0), Data(game));
			Assert.False(File.Exists(image));

			// The second downloads nf_0, reads its links and can show it.
			game = game.Relaunch();
			Assert.Equal("Done", Settle(game));
			Assert.Equal(banner, File.ReadAllBytes(image));
			Assert.Equal((2, 1, cITUNES, cGOOGLE, 1), Data(game));
			Assert.True(clGameRefs.pNewsManager.mCanShow());
			Assert.Equal(cGOOGLE, clGameRefs.pNewsManager.pStoreURL);

			// The third asks for nf_1, which the server lacks (404): it stops, shows nothing, keeps the files.
			byte[] data = File.ReadAllBytes(Path.Combine(game.SaveFolder, "newsfeed.dat"));
			game = game.Relaunch();
			Assert.Equal("Null", Settle(game));
			Assert.False(clGameRefs.pNewsManager.mCanShow());
			Assert.Null(clGameRefs.pNewsManager.pStoreURL);
			Assert.Equal(data, File.ReadAllBytes(Path.Combine(game.SaveFolder, "newsfeed.dat")));
			Assert.Equal(banner, File.ReadAllBytes(image));
		}
		finally
		{
			HttpClient.DefaultProxy = proxy;
			server.Stop();
		}
	}
}
