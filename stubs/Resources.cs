// Part of the stand-in for the Unity engine: Resources.Load (host-registered prefabs, TextAssets from the shipped Resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(byte[] data) { bytes = data; }
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>The shipped Resources folder (default: "Resources" beside the program).</summary>
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Host: what Load(path) returns; a GameObject is taken out of the scene as a prefab.</summary>
		public static void Register(string path, Object prefab)
		{
			if (prefab is GameObject g) EngineHost.MakePrefab(g);
			registered[path] = prefab;
		}
		internal static void Reset() => registered.Clear();

		/// <summary>A registered object, else Root/path.bytes (or .txt) as a TextAsset, else for
		/// "Particles/..." a blank placeholder prefab with a ParticleSystem, else null.</summary>
		public static Object Load(string path)
		{
			if (registered.TryGetValue(path, out var o) && o) return o;
			foreach (string ext in new[] { ".bytes", ".txt" })
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return registered[path] = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			if (!path.StartsWith("Particles/")) return null;
			var g = new GameObject(Path.GetFileName(path));
			EngineHost.MakePrefab(g);
			g.AddComponent<ParticleSystem>();
			return registered[path] = g;
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}
