// Part of the stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines) and the script attributes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

		/// <summary>Engine components' own Awake (e.g. a particle system that plays on awake).</summary>
		internal virtual void EngineAwake() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	/// <summary>What StartCoroutine returns; the player loop resumes it once a frame (after Update).</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		/// <summary>Runs the routine up to its first yield now; the rest resumes each frame
		/// (a yielded WWW holds it until the download is done).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this, routine = routine, frame = EngineHost.frameNo };
			if (EngineHost.Advance(c)) EngineHost.coroutines.Add(c);
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	/// <summary>AddComponent adds the named components first when the object lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
	}
}
