// Part of the stand-in for the Unity engine: Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		internal const float Deg2Rad = (float)Math.PI / 180f;
		internal const float Rad2Deg = 180f / (float)Math.PI;
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		internal static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
	}

	/// <summary>Engine random numbers over System.Random; InitState/seed restart the sequence.</summary>
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int lastSeed;

		public static void InitState(int seed) { lastSeed = seed; rng = new System.Random(seed); }

		public static int seed { get => lastSeed; set => InitState(value); }

		/// <summary>A float in [0, 1], both ends included.</summary>
		static float value => rng.Next(0x1000001) / (float)0x1000000;

		/// <summary>Float range: both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>Int range: max excluded (min when the range is empty).</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
