// Part of the stand-in for the Unity engine: what Instantiate copies (the hierarchy, every component and
// its serialized state, references inside the copied hierarchy pointed at the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) return original.ShallowCopy();

			var map = new Dictionary<Object, Object>();
			EngineHost.suppressAwake++;
			GameObject copy;
			try
			{
				copy = CopyTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var kv in map)
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, ComponentFields(c.GetType()), map);
				Transform t = copy.transform;
				if (pos.HasValue || !(parent is null) && !worldStays)
				{
					t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation;
					if (!(parent is null)) t.SetParent(parent, false);
					if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
				}
				else
				{
					t.localPosition = src.transform.position; t.localRotation = src.transform.rotation;
					if (!(parent is null)) t.SetParent(parent, true);
				}
			}
			finally { EngineHost.suppressAwake--; }
			EngineHost.AwakeTree(copy);
			return original is Component oc ? map[oc] : copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
			g.SetActiveRaw(src.activeSelf);
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (var c in src.comps) if (!(c is Transform)) map[c] = g.AddComponentRaw(c.GetType());
			foreach (var ch in src.transform.children) CopyTree(ch.gameObject, map).transform.SetParentRaw(g.transform);
			return g;
		}

		/// <summary>Fields below Component: the engine's own state (unless [NonSerialized]) and, for
		/// scripts, what the engine serializes: public or [SerializeField], not static/readonly/[NonSerialized].</summary>
		static FieldInfo[] ComponentFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out var f)) return f;
				var list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
					foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (t.Assembly == engine ? !fi.IsInitOnly && (fi.Attributes & FieldAttributes.NotSerialized) == 0 : IsSerialized(fi)) list.Add(fi);
				return fieldCache[type] = list.ToArray();
			}
		}

		static bool IsSerialized(FieldInfo fi) => !fi.IsInitOnly && (fi.Attributes & FieldAttributes.NotSerialized) == 0 && !fi.IsLiteral
			&& (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && Serializable(fi.FieldType);

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return true;
			// Nested containers, such as an array of lists or a list of lists, pass this check and
			// are copied element by element here, whereas Unity's serializer does not serialize
			// nested containers and leaves such a field at the new instance's starting value.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			// A struct field passes the value-type check earlier in this method even without
			// [Serializable], so a script's plain struct is copied whole, where Unity leaves it at
			// the new instance's starting value.
			return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static FieldInfo[] ValueFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out var f)) return f;
				return fieldCache[type] = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(IsSerialized).ToArray();
			}
		}

		static void CopyFields(object src, object dst, FieldInfo[] fields, Dictionary<Object, Object> map)
		{
			foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		/// <summary>Values as they are (structs by value), engine objects remapped into the copy, arrays and
		/// lists element by element, [Serializable] classes and structs of the scripts field by field.</summary>
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				// A null [Serializable] class field stays null here, whereas Unity's serializer
				// gives the copy a new instance; a derived instance also keeps its own type, where
				// Unity copies it as the field's declared type.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
					return arr;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.Assembly == engine && t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
			object copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, ValueFields(t), map);
			return copy;
		}
	}
}
