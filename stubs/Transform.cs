// Part of the stand-in for the Unity engine: Transform (local pose, parent chain, world pose by matrix composition).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Local point to world: parent's world matrix times this one's TRS.</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentRaw is null ? r : parentRaw.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentRaw is null ? p : parentRaw.InverseTransformPoint(p);
			q = Quaternion.Inverse(localRotation) * (q - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

		public Vector3 position
		{
			get => parentRaw is null ? localPosition : parentRaw.TransformPoint(localPosition);
			set => localPosition = parentRaw is null ? value : parentRaw.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentRaw is null ? localRotation : parentRaw.rotation * localRotation;
			set => localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentRaw is null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale);

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
			=> position += relativeTo == Space.World ? translation : rotation * translation;
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		/// <summary>Setting the parent keeps the world pose (as SetParent(p, true)).</summary>
		public Transform parent { get => parentRaw; set => SetParent(value, true); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, parentRaw)) return;
			for (Transform t = p; !(t is null); t = t.parentRaw)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform to its own child"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			parentRaw?.children.Remove(this);
			parentRaw = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				localScale = p is null ? ws : Div(ws, p.lossyScale);
			}
			EngineHost.Reparented(gameObject);
		}
		internal void SetParentRaw(Transform p) { parentRaw = p; p.children.Add(this); }

		public int childCount => children.Count;
		/// <summary>
		/// An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException in
		/// this stub, whereas Unity's GetChild throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		/// <summary>A direct child by name, or a path of names separated by '/'.</summary>
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in cur.children) if (c.name == part) { next = c; break; }
				if (next is null) return null;
				cur = next;
			}
			return cur;
		}

		/// <summary>The direct children (a snapshot, so the loop may re-parent or destroy them).</summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
