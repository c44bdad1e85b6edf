using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using TMPro;

/// <summary>
/// Plays the game as a player would: builds the scene with its save folder, runs frames at 60 a
/// second and carries out the input commands one line at a time (wait S, tap NAME, drag NAME|- DX DY S,
/// pause, resume, screen, quit). Execute returns what a command prints (errors too), so tests can read it.
/// </summary>
public class Player
{
	public const float cFRAME = 1f / 60f;

	/// <summary>True once "quit" was given.</summary>
	public bool Quit { get; private set; }

	public Player(string saveFolder)
	{
		EngineHost.Reset();
		FreshStatics();
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		GameScene.Build();
	}

	/// <summary>A launch starts a new process: the game's static fields go back to the values they had
	/// before the first scene, so a scene built again in this process (tests) does not inherit the last
	/// one's state.</summary>
	static void FreshStatics()
	{
		if (initialStatics == null)
			initialStatics = typeof(clGameRefs).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
		else
			foreach (var (f, v) in initialStatics) f.SetValue(null, v);
	}

	static List<(FieldInfo f, object v)> initialStatics;

	/// <summary>Runs n frames of 1/60 s with the touches given (none: every finger lifted).</summary>
	public void Frames(int n, params Touch[] touches)
	{
		Input.SetTouches(touches);
		for (int i = 0; i < n; i++) EngineHost.Frame(cFRAME);
		Input.SetTouches();
	}

	/// <summary>Carries out one command line; returns its output (empty for most).</summary>
	public string Execute(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		try
		{
			switch (a[0])
			{
				case "wait": Frames((int)Math.Round(F(a[1]) * 60)); return "";
				case "tap": return Tap(a[1]);
				case "drag": return Drag(a[1], F(a[2]), F(a[3]), F(a[4]));
				case "pause": EngineHost.ApplicationPause(true); return "";
				case "resume": EngineHost.ApplicationPause(false); return "";
				case "screen": return ScreenText();
				case "quit": Quit = true; return "";
			}
			return "unknown command: " + line;
		}
		catch (IndexOutOfRangeException) { return "missing argument: " + line; }
		catch (FormatException) { return "bad number: " + line; }
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>A finger touches NAME's screen position for one frame and lifts the next.</summary>
	string Tap(string name)
	{
		var g = Find(name);
		if (g == null) return "no active object " + name;
		Vector2 p = ScreenPoint(g.transform.position);
		Vector3 w = GameScene.MenuCamera.ScreenToWorldPoint(p);
		Collider2D hit = Physics2D.OverlapPoint(new Vector2(w.x, w.y)), own = g.GetComponent<Collider2D>();
		Frames(1, T(p, Vector2.zero, TouchPhase.Began));
		Frames(1, T(p, Vector2.zero, TouchPhase.Ended));
		return own != null && hit != own ? "tap " + name + ": covered by " + (hit != null ? hit.name : "nothing") : "";
	}

	/// <summary>A finger goes down on NAME (or the screen centre for "-"), moves by dx,dy pixels over s
	/// seconds and lifts.</summary>
	string Drag(string name, float dx, float dy, float s)
	{
		Vector2 p = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		if (name != "-")
		{
			var g = Find(name);
			if (g == null) return "no active object " + name;
			p = ScreenPoint(g.transform.position);
		}
		int n = Math.Max(1, (int)Math.Round(s * 60));
		Vector2 step = new Vector2(dx / n, dy / n);
		Frames(1, T(p, Vector2.zero, TouchPhase.Began));
		for (int i = 0; i < n; i++) { p += step; Frames(1, T(p, step, TouchPhase.Moved)); }
		Frames(1, T(p, Vector2.zero, TouchPhase.Ended));
		return "";
	}

	static Touch T(Vector2 p, Vector2 d, TouchPhase phase) => new Touch { fingerId = 0, position = p, deltaPosition = d, phase = phase };

	/// <summary>The active scene object of that name (a button before other objects of the name).</summary>
	static GameObject Find(string name)
	{
		var found = EngineHost.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).ToList();
		return found.FirstOrDefault(g => g.GetComponent<Collider2D>() != null) ?? found.FirstOrDefault();
	}

	/// <summary>World to screen pixels through the menu camera (orthographic, looking along +z), the
	/// inverse of its ScreenToWorldPoint.</summary>
	public static Vector2 ScreenPoint(Vector3 world)
	{
		Camera c = GameScene.MenuCamera;
		Vector3 l = world - c.transform.position;
		float h = c.orthographicSize, w = h * c.aspect;
		return new Vector2((l.x / w + 1) / 2 * UnityEngine.Screen.width, (l.y / h + 1) / 2 * UnityEngine.Screen.height);
	}

	/// <summary>The menu page and popups on screen, then every visible text (active and inside the
	/// screen), top to bottom.</summary>
	public string ScreenText()
	{
		var sb = new StringBuilder();
		var pages = GameScene.Menu.pages;
		var popups = GameScene.Popups.popupPages;
		string page = string.Join(",", Enumerable.Range(0, pages.Length).Where(i => pages[i] != null && pages[i].activeSelf));
		string pops = string.Join(",", Enumerable.Range(0, popups.Length).Where(i => popups[i] != null && popups[i].activeSelf));
		sb.Append("page ").Append(page.Length > 0 ? page : "-").Append(" popups ").Append(pops.Length > 0 ? pops : "-").Append('\n');
		var texts = new List<(Vector2 p, string name, string text)>();
		foreach (var g in EngineHost.SceneObjects)
		{
			if (!g.activeInHierarchy) continue;
			string t = g.GetComponent<TextMeshPro>()?.text ?? g.GetComponent<TextMesh>()?.text;
			if (string.IsNullOrEmpty(t)) continue;
			Vector2 p = ScreenPoint(g.transform.position);
			if (p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) continue;
			texts.Add((p, g.name, t.Replace("\n", " ")));
		}
		foreach (var t in texts.OrderByDescending(t => Math.Round(t.p.y)).ThenBy(t => t.p.x))
			sb.Append("  ").Append(t.name).Append(": ").Append(t.text).Append('\n');
		return sb.ToString();
	}
}
