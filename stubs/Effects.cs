// Part of the stand-in for the Unity engine: Animator, ParticleSystem, AudioSource/AudioClip
// (they keep their state and record what was asked of them; nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>Keeps the parameters last set (no controller, no clips, no animation events).</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		public float speed { get; set; } = 1f;

		/// <summary>The engine's hash of a parameter name (CRC-32 of its UTF-8 bytes).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		public void SetTrigger(int id) => parameters[id] = true;
		public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
		public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0;
		/// <summary>A trigger reads true once set (nothing consumes it here).</summary>
		public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		public bool isPlaying => playing;
		/// <summary>Plays on awake, as a new system does in the engine.</summary>
		internal override void EngineAwake() => Play();
		public void Play() => playing = true;
		public void Stop() => playing = false;
		public void Clear() { }
		public bool IsAlive() => playing;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0 };
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every clip played, in order (for tests); EngineHost.Reset clears it.</summary>
		public static readonly List<AudioClip> Played = new List<AudioClip>();

		[NonSerialized] bool playing;
		[NonSerialized] float startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		/// <summary>True from Play until Stop or, unless looping, until the clip's length has passed.</summary>
		public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

		public void Play() { if (clip == null) return; Played.Add(clip); playing = true; startTime = Time.time; }
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Played.Add(c); }
	}
}
