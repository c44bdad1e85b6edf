// Part of the stand-in for the Unity engine: Time, Debug, Application, Screen, SystemInfo, LayerMask, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of this frame; inside FixedUpdate it is the fixed step.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>Game time since the start (or the last EngineHost.Reset).</summary>
		public static float time { get; internal set; }
		/// <summary>Frames run since the start (or the last EngineHost.Reset).</summary>
		public static int frameCount => EngineHost.frameNo;
		/// <summary>How fast game time runs: 0 holds it (and the fixed steps) still.</summary>
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>Log lines go to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
		/// <summary>Pauses the editor in the engine; nothing to pause here.</summary>
		public static void Break() { }
	}

	public static class Application
	{
		/// <summary>The save folder; the host sets it (default: "persistent" beside the program).</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static int targetFrameRate { get; set; } = -1;
	}

	public static class Screen
	{
		public static int width { get; set; } = 768;
		public static int height { get; set; } = 1024;
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
	}

	/// <summary>Layer names: the engine's built-in ones plus those the host registers.</summary>
	public struct LayerMask
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static LayerMask() { ResetNames(); }
		internal static void ResetNames()
		{
			names.Clear();
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		/// <summary>Host: names project layer 'layer' (0..31).</summary>
		public static void SetLayerName(int layer, string name) => names[layer] = name;
		public static int NameToLayer(string layerName) { foreach (var kv in names) if (kv.Value == layerName) return kv.Key; return -1; }
	}

	/// <summary>Editor drawing; nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
