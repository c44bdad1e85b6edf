// Part of the stand-in for the Unity engine: the host's side (scene loading, prefabs, the player loop,
// reset) and the script messages (Awake, Start, FixedUpdate, Update, LateUpdate, OnApplicationPause,
// SendMessage) called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Collider2D> colliders2D = new List<Collider2D>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
		static bool loading;
		internal static int suppressAwake, frameNo;
		static double fixedTime;

		/// <summary>All live scene GameObjects, in creation order (prefabs excluded).</summary>
		public static IReadOnlyList<GameObject> SceneObjects => all.Where(g => !g.destroyed && !g.isPrefab).ToList();

		/// <summary>From here to EndLoad, new objects and components get no Awake (a scene file sets fields first).</summary>
		public static void BeginLoad() => loading = true;

		/// <summary>Runs Awake on every active scene object, in creation order.</summary>
		public static void EndLoad()
		{
			loading = false;
			for (int i = 0; i < all.Count; i++) if (all[i].Live) AwakeObject(all[i]);
		}

		/// <summary>Takes go and its children out of the scene: no messages, not found, not hit; Instantiate copies it.</summary>
		public static void MakePrefab(GameObject go) => SetPrefab(go, true);
		static void SetPrefab(GameObject g, bool prefab)
		{
			g.isPrefab = prefab;
			foreach (var ch in g.transform.children) SetPrefab(ch.gameObject, prefab);
		}

		/// <summary>One frame of dt seconds: Start for new behaviours, the due 0.02 s fixed steps
		/// (FixedUpdate, then rigidbodies), Update, coroutines, LateUpdate, then the due Destroys.</summary>
		public static void Frame(float dt)
		{
			frameNo++;
			dt *= Time.timeScale;
			Time.time += dt;
			Time.deltaTime = dt;
			foreach (var b in behaviours.ToArray()) if (Runnable(b)) EnsureStarted(b);
			fixedTime += dt;
			float step = Time.fixedDeltaTime;
			while (fixedTime >= step - 1e-6)
			{
				fixedTime -= step;
				Time.deltaTime = step;
				Call(m => m.fixedUpdate);
				Physics.Step(step);
			}
			Time.deltaTime = dt;
			Call(m => m.update);
			RunCoroutines();
			Call(m => m.lateUpdate);
			EndOfFrame();
		}

		/// <summary>Sends OnApplicationPause(paused) to the behaviours of active scene objects.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.Live) Messages.Call(b, Messages.For(b).pause, paused);
		}

		/// <summary>Drops the scene, the prefabs and Resources registrations, input, time, layer names and the audio record.</summary>
		public static void Reset()
		{
			foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			all.Clear(); behaviours.Clear(); colliders.Clear(); colliders2D.Clear(); bodies.Clear(); coroutines.Clear(); doomed.Clear();
			loading = false; suppressAwake = 0; frameNo = 0; fixedTime = 0;
			Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0; Time.fixedDeltaTime = 0.02f;
			Input.Reset(); Resources.Reset(); LayerMask.ResetNames(); AudioSource.Played.Clear();
		}

		internal static void AddObject(GameObject g) => all.Add(g);
		internal static void Register(Component c)
		{
			switch (c)
			{
				case MonoBehaviour b: behaviours.Add(b); break;
				case Collider k: colliders.Add(k); break;
				case Collider2D k: colliders2D.Add(k); break;
				case Rigidbody r: bodies.Add(r); break;
			}
		}

		// ---- Awake ----
		internal static bool CanAwake(GameObject g) => !loading && suppressAwake == 0 && g.Live;
		internal static void AwakeTree(GameObject g) { if (CanAwake(g)) AwakeRec(g); }
		static void AwakeRec(GameObject g)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			AwakeObject(g);
			foreach (var ch in g.transform.children.ToArray()) AwakeRec(ch.gameObject);
		}
		static void AwakeObject(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) if (!c.awoken && !c.destroyed && g.activeInHierarchy) AwakeComponent(c);
		}
		internal static void AwakeComponent(Component c)
		{
			c.awoken = true;
			if (c is MonoBehaviour b) Messages.Call(b, Messages.For(b).awake); else c.EngineAwake();
		}

		/// <summary>A re-parented object joins its new parent's side (scene or prefab) and wakes if now active.</summary>
		internal static void Reparented(GameObject g)
		{
			Transform p = g.transform.parentRaw;
			if (!(p is null) && p.gameObject.isPrefab != g.isPrefab) SetPrefab(g, p.gameObject.isPrefab);
			AwakeTree(g);
		}

		// ---- Update messages ----
		static bool Runnable(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.Live;
		static void EnsureStarted(MonoBehaviour b)
		{
			if (b.started) return;
			b.started = true;
			if (Messages.Call(b, Messages.For(b).start) is IEnumerator e) b.StartCoroutine(e);
		}
		static void Call(Func<Messages.Set, MethodInfo> pick)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (!Runnable(b) || pick(Messages.For(b)) is not MethodInfo m) continue;
				EnsureStarted(b);
				if (Runnable(b)) Messages.Call(b, m);
			}
		}

		// ---- Coroutines ----
		internal static bool Advance(Coroutine c)
		{
			try { if (c.routine.MoveNext()) return true; }
			catch (Exception e) { Debug.LogException(e); }
			c.done = true;
			return false;
		}
		static void RunCoroutines()
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.frame == frameNo) continue;
				if (c.owner.destroyed || !c.owner.gameObject.Live) { c.done = true; continue; }
				if (c.routine.Current is WWW w && !w.isDone) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static void StopInactiveCoroutines() { foreach (var c in coroutines) if (!c.owner.gameObject.Live) c.done = true; }

		// ---- Destroy ----
		internal static void ScheduleDestroy(Object obj, float delay) => doomed.Add((obj, Time.time + delay));
		static void EndOfFrame()
		{
			if (doomed.Count == 0) return;
			var now = doomed.Where(d => d.due <= Time.time + 1e-4f).ToList();
			if (now.Count == 0) return;
			doomed.RemoveAll(d => d.due <= Time.time + 1e-4f);
			foreach (var d in now) DestroyNow(d.obj);
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(c => c.destroyed); colliders.RemoveAll(c => c.destroyed);
			colliders2D.RemoveAll(c => c.destroyed); bodies.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
		}
		static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			switch (o)
			{
				case GameObject g:
					foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
					foreach (var c in g.comps) c.destroyed = true;
					g.destroyed = true;
					g.transform.parentRaw?.children.Remove(g.transform);
					break;
				case Transform _: Debug.LogError("Destroying the transform component is not permitted."); break;
				case Component c: c.destroyed = true; c.go.comps.Remove(c); break;
				default: o.destroyed = true; break;
			}
		}
	}

	/// <summary>Script messages found by name (private or public, most derived first), cached per type.</summary>
	static class Messages
	{
		internal sealed class Set { public MethodInfo awake, start, fixedUpdate, update, lateUpdate, pause; }
		static readonly Dictionary<Type, Set> sets = new Dictionary<Type, Set>();
		static readonly Dictionary<(Type, string), MethodInfo[]> named = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Set For(MonoBehaviour b)
		{
			Type t = b.GetType();
			if (!sets.TryGetValue(t, out var s))
				sets[t] = s = new Set { awake = Find(t, "Awake"), start = Find(t, "Start"), fixedUpdate = Find(t, "FixedUpdate"),
					update = Find(t, "Update"), lateUpdate = Find(t, "LateUpdate"), pause = Find(t, "OnApplicationPause", typeof(bool)) };
			return s;
		}
		static MethodInfo Find(Type type, string name, params Type[] args)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				if (t.GetMethod(name, Flags, null, args, null) is MethodInfo m) return m;
			return null;
		}

		internal static object Call(MonoBehaviour b, MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>SendMessage: a method of that name taking the value (or nothing); false when there is none.</summary>
		internal static bool Send(MonoBehaviour b, string name, object value)
		{
			Type type = b.GetType();
			if (!named.TryGetValue((type, name), out var ms))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1));
				named[(type, name)] = ms = list.ToArray();
			}
			MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo pick = value != null ? one ?? none : none ?? one;
			if (pick == null) return false;
			Call(b, pick, pick.GetParameters().Length == 1 ? new[] { value } : new object[0]);
			return true;
		}
	}
}
