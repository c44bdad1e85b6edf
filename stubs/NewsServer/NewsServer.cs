// Stands in for the game's newsfeed server (the host clNewsManager downloads its banners from):
// serves the nf_<n>.jpg files of a folder over HTTP on 127.0.0.1, also as an http_proxy target
// (absolute-URI requests), so the game's URL stays as it is. Anything else gets 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class NewsServer
{
	readonly string folder;
	TcpListener listener;

	public int Port { get; private set; }

	public NewsServer(string folder, int port)
	{
		this.folder = folder;
		Port = port;
	}

	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop() => listener.Stop();

	void Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; } // stopped
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	// One request a connection: request line and headers, then the answer and Connection: close.
	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.ASCII);
				string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }

				// The target is "/path/nf_1.jpg" or, through a proxy, "http://host/path/nf_1.jpg".
				string target = requestLine.Length == 3 ? requestLine[1].Split('?')[0] : "";
				string name = target.Substring(target.LastIndexOf('/') + 1);
				string path = Path.Combine(folder, name);
				byte[] body = requestLine[0] == "GET" && Regex.IsMatch(name, @"^nf_\d+\.jpg$") && File.Exists(path)
					? File.ReadAllBytes(path) : null;

				Console.WriteLine($"{string.Join(' ', requestLine)} -> {(body != null ? 200 : 404)}");
				string head = (body != null ? "HTTP/1.1 200 OK\r\nContent-Type: image/jpeg\r\n" : "HTTP/1.1 404 Not Found\r\n")
					+ $"Content-Length: {body?.Length ?? 0}\r\nConnection: close\r\n\r\n";
				stream.Write(Encoding.ASCII.GetBytes(head));
				if (body != null) stream.Write(body);
			}
			catch (IOException) { } // the client went away
		}
	}

	// dotnet run --project stubs/NewsServer -- FOLDER [PORT]   (PORT 0 or none: any free port)
	static void Main(string[] args)
	{
		if (args.Length < 1 || !Directory.Exists(args[0]))
		{
			Console.Error.WriteLine("usage: NewsServer FOLDER [PORT]");
			Environment.Exit(2);
		}
		var server = new NewsServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
		server.Start();
		Console.WriteLine($"NewsServer serving {Path.GetFullPath(args[0])} on http://127.0.0.1:{server.Port}/");
		Thread.Sleep(Timeout.Infinite);
	}
}
