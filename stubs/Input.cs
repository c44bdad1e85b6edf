// Part of the stand-in for the Unity engine: Input (touches, mouse, buttons), fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>State stays as the host last set it, frame after frame.</summary>
	public static class Input
	{
		static Touch[] current = new Touch[0];
		static readonly HashSet<string> buttons = new HashSet<string>();

		/// <summary>Host: the touches of the coming frames (none to lift every finger).</summary>
		public static void SetTouches(params Touch[] touches) => current = (Touch[])(touches ?? new Touch[0]).Clone();
		/// <summary>Host: holds or releases a virtual button such as "Fire1".</summary>
		public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		internal static void Reset() { current = new Touch[0]; buttons.Clear(); mousePosition = Vector3.zero; }

		public static int touchCount => current.Length;
		public static Touch[] touches => (Touch[])current.Clone();
		public static Touch GetTouch(int index) => current[index];
		public static Vector3 mousePosition { get; set; }
		public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
	}
}
