// Part of the stand-in for the Unity engine: GameObject (components, activity, layer, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool isPrefab;
		bool active = true;

		public Transform transform { get; }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.AddObject(this);
		}

		void Attach(Component c) { c.go = this; comps.Add(c); EngineHost.Register(c); }

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentRaw is null || transform.parentRaw.gameObject.activeInHierarchy);
		internal bool Live => !destroyed && !isPrefab && activeInHierarchy;

		/// <summary>Activating runs Awake on components that have not had it (not while loading).</summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) EngineHost.AwakeTree(this); else EngineHost.StopInactiveCoroutines();
		}
		internal void SetActiveRaw(bool value) => active = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) throw new ArgumentException("A GameObject already has a Transform");
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in rc.types) if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = AddComponentRaw(type);
			if (EngineHost.CanAwake(this)) EngineHost.AwakeComponent(c);
			return c;
		}
		internal Component AddComponentRaw(Type type) { var c = (Component)Activator.CreateInstance(type); Attach(c); return c; }

		public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
		internal Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		internal T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t.parentRaw) { T r = t.gameObject.GetComponent<T>(); if (r != null) return r; }
			return default;
		}

		/// <summary>Calls the method named methodName on every script of this object (it may take the value or nothing).</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) found |= Messages.Send(mb, methodName, value);
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active scene object with this name (prefabs are not in the scene).</summary>
		public static GameObject Find(string name)
		{
			foreach (var g in EngineHost.all) if (g.Live && g.name == name) return g;
			return null;
		}
	}
}
