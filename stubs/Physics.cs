// Part of the stand-in for the Unity engine: colliders, Rigidbody and the physics queries and fixed-step integration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public abstract class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public bool isTrigger { get; set; }
		/// <summary>World-space axis-aligned bounds.</summary>
		public abstract Bounds bounds { get; }
		internal Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
		internal bool Live => isEnabled && !destroyed && go.Live;
		internal abstract bool OverlapsSphere(Vector3 c, float r);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => Bounds.OfBox(transform, center, size);

		/// <summary>Closest point of the (oriented, scaled) box to p, in world space; inside tells whether p is in the box.</summary>
		internal Vector3 ClosestPoint(Vector3 p, out bool inside)
		{
			Vector3 l = transform.InverseTransformPoint(p), h = size * 0.5f, q = l;
			for (int i = 0; i < 3; i++) q[i] = Math.Clamp(l[i], center[i] - Math.Abs(h[i]), center[i] + Math.Abs(h[i]));
			inside = q.Equals(l);
			return transform.TransformPoint(q);
		}
		internal override bool OverlapsSphere(Vector3 c, float r) => (ClosestPoint(c, out _) - c).sqrMagnitude <= r * r;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius));
		internal override bool OverlapsSphere(Vector3 c, float r) => (WorldCenter - c).magnitude <= r + WorldRadius;
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Contains(Vector2 p) => false;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }
		/// <summary>An axis-aligned rectangle at the transform's position, offset and size scaled by lossyScale.</summary>
		internal override bool Contains(Vector2 p)
		{
			Vector3 s = transform.lossyScale, pos = transform.position;
			float cx = pos.x + offset.x * s.x, cy = pos.y + offset.y * s.y;
			float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
			return p.x >= cx - hx && p.x <= cx + hx && p.y >= cy - hy && p.y <= cy + hy;
		}
	}

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		[field: NonSerialized] public Vector3 velocity { get; set; }
		[field: NonSerialized] public Vector3 angularVelocity { get; set; }
		[NonSerialized] Vector3 dv, dw;
		[NonSerialized] bool sleeping;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		/// <summary>Applied at the next fixed step, as the engine does.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { dv += Change(force, mode); sleeping = false; }
		/// <summary>Inertia is taken as the mass (no shape tensor).</summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { dw += Change(torque, mode); sleeping = false; }
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0 ? mass : 1f, dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / m);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}
		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; dv = dw = Vector3.zero; }
		public void WakeUp() => sleeping = false;

		/// <summary>One fixed step: forces, gravity, drag, move, then out of the static colliders.</summary>
		internal void Step(float dt, List<(Collider c, Vector3 min, Vector3 max)> statics)
		{
			if (isKinematic || sleeping) { dv = dw = Vector3.zero; return; }
			Vector3 v = velocity + dv, w = angularVelocity + dw;
			dv = dw = Vector3.zero;
			if (useGravity) v += Physics.gravity * dt;
			v *= 1f / (1f + drag * dt);
			w *= 1f / (1f + angularDrag * dt);
			if (w.magnitude > 7f) w = w.normalized * 7f;
			Transform t = transform;
			t.position += v * dt;
			if (w.sqrMagnitude > 0) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
			velocity = v; angularVelocity = w;
			Collide(dt, statics);
		}

		/// <summary>Pushes this body's own solid collider out of static solid colliders along the
		/// shortest way and drops the velocity into the surface; a sphere in contact rolls.</summary>
		void Collide(float dt, List<(Collider c, Vector3 min, Vector3 max)> statics)
		{
			Collider own = null;
			foreach (var c in go.comps) if (c is Collider k && k.Live && !k.isTrigger) { own = k; break; }
			if (own == null) return;
			Transform t = transform;
			Bounds ob = own.bounds;
			Vector3 lo = ob.min, hi = ob.max;
			foreach (var (s, smin, smax) in statics)
			{
				Vector3 n; float depth;
				if (lo.x > smax.x || smin.x > hi.x || lo.y > smax.y || smin.y > hi.y || lo.z > smax.z || smin.z > hi.z) continue;
				if (own is SphereCollider sc)
				{
					Vector3 c = sc.WorldCenter; float r = sc.WorldRadius;
					if (!SpherePush(c, r, s, out n, out depth)) continue;
					t.position += n * depth;
					lo += n * depth; hi += n * depth;
					Vector3 v = RemoveInto(velocity, n);
					Vector3 vt = v - n * Vector3.Dot(v, n);
					v -= vt - vt * (1f / (1f + angularDrag * dt));
					velocity = v;
					if (r > 0) angularVelocity = Vector3.Cross(n, vt) / r;
				}
				else
				{
					if (!BoxPush(lo, hi, smin, smax, out n, out depth)) continue;
					t.position += n * depth;
					lo += n * depth; hi += n * depth;
					velocity = RemoveInto(velocity, n);
				}
			}
		}
		static Vector3 RemoveInto(Vector3 v, Vector3 n) { float d = Vector3.Dot(v, n); return d < 0 ? v - n * d : v; }

		static bool SpherePush(Vector3 c, float r, Collider s, out Vector3 n, out float depth)
		{
			n = Vector3.zero; depth = 0;
			if (s is SphereCollider o)
			{
				Vector3 d = c - o.WorldCenter; float dist = d.magnitude, rr = r + o.WorldRadius;
				if (dist >= rr) return false;
				n = dist > 1e-6f ? d / dist : Vector3.up; depth = rr - dist; return true;
			}
			if (s is BoxCollider b)
			{
				Vector3 p = b.ClosestPoint(c, out bool inside);
				if (!inside)
				{
					Vector3 d = c - p; float dist = d.magnitude;
					if (dist >= r) return false;
					n = d / dist; depth = r - dist; return true;
				}
				// Centre inside the box: leave through the nearest face.
				Bounds bb = b.bounds;
				return BoxPush(c - Vector3.one * r, c + Vector3.one * r, bb.min, bb.max, out n, out depth);
			}
			return false;
		}

		/// <summary>Box a out of box b (world AABBs) along the axis of least overlap.</summary>
		static bool BoxPush(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, out Vector3 n, out float depth)
		{
			n = Vector3.zero; depth = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float up = bmax[i] - amin[i], down = amax[i] - bmin[i];
				if (up <= 0 || down <= 0) return false;
				Vector3 axis = Vector3.zero;
				if (up < depth) { depth = up; axis[i] = 1; n = axis; }
				if (down < depth) { depth = down; axis = Vector3.zero; axis[i] = -1; n = axis; }
			}
			return true;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		/// <summary>Active enabled 3D colliders (triggers too) on a layer of the mask that touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			var hits = new List<Collider>();
			foreach (var c in EngineHost.colliders)
				if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapsSphere(position, radius)) hits.Add(c);
			return hits.ToArray();
		}

		/// <summary>One fixed step for every live body, against the solid colliders that have no body.</summary>
		internal static void Step(float dt)
		{
			var statics = new List<(Collider, Vector3, Vector3)>();
			foreach (var c in EngineHost.colliders)
				if (c.Live && !c.isTrigger && c.attachedRigidbody is null) { Bounds b = c.bounds; statics.Add((c, b.min, b.max)); }
			foreach (var rb in EngineHost.bodies.ToArray()) if (!rb.destroyed && rb.gameObject.Live) rb.Step(dt, statics);
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		/// <summary>The enabled 2D collider under the point; the nearest to the camera (lowest z),
		/// the last created when they tie.</summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D best = null; float bestZ = float.MaxValue;
			foreach (var c in EngineHost.colliders2D)
			{
				if (!c.enabled || c.destroyed || !c.gameObject.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Contains(point)) continue;
				float z = c.transform.position.z;
				if (z <= bestZ) { best = c; bestZ = z; }
			}
			return best;
		}
	}
}
