// Stands in for the Unity engine: 2D colliders, Physics2D queries against the box colliders in the scene (in the
// XY plane, each box in its own transform), Rigidbody2D, HingeJoint2D. No simulation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public partial class PhysicsMaterial2D : Object
	{
	}

	public partial class Collider2D : Behaviour
	{
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// The base never overlaps or hits, so PolygonCollider2D and other shapes that are not
		/// boxes are never found here, while Unity tests their real shapes.
		/// </summary>
		internal virtual bool OverlapPoint(Vector2 p) { return false; }
		internal virtual bool OverlapBox(Vector2 min, Vector2 max) { return false; }
		internal virtual bool OverlapCircle(Vector2 c, float r) { return false; }
		internal virtual bool Raycast(Vector2 origin, Vector2 dir, float distance, out float hitDistance) { hitDistance = 0f; return false; }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; } = Vector2.zero;

		Vector2 Local(Vector2 world) { return transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z)); }
		Vector2 Min { get { return offset - size * 0.5f; } }
		Vector2 Max { get { return offset + size * 0.5f; } }

		public override Bounds bounds
		{
			get { return Bounds.Transformed(new Bounds(new Vector3(offset.x, offset.y, 0f), new Vector3(size.x, size.y, 0f)), transform.localToWorldMatrix); }
		}

		internal override bool OverlapPoint(Vector2 p)
		{
			Vector2 l = Local(p), lo = Min, hi = Max;
			return l.x >= lo.x && l.x <= hi.x && l.y >= lo.y && l.y <= hi.y;
		}

		internal override bool OverlapBox(Vector2 min, Vector2 max)
		{
			// This uses the collider's world axis-aligned bounds, so a rotated box counts as its
			// larger enclosing rectangle, while Unity tests the box itself.
			Bounds b = bounds;
			return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y;
		}

		internal override bool OverlapCircle(Vector2 c, float r)
		{
			Vector2 l = Local(c), lo = Min, hi = Max;
			Vector2 closest = new Vector2(Mathf.Clamp(l.x, lo.x, hi.x), Mathf.Clamp(l.y, lo.y, hi.y));
			Vector3 w = transform.TransformPoint(new Vector3(closest.x, closest.y, 0f));
			return (new Vector2(w.x, w.y) - c).sqrMagnitude <= r * r;
		}

		internal override bool Raycast(Vector2 origin, Vector2 dir, float distance, out float hitDistance)
		{
			hitDistance = 0f;
			if (OverlapPoint(origin)) return true;
			if (dir.sqrMagnitude < 1e-12f) return false;
			Vector2 o = Local(origin);
			Vector3 d3 = transform.worldToLocalMatrix.MultiplyVector(new Vector3(dir.x, dir.y, 0f));
			Vector2 d = new Vector2(d3.x, d3.y), lo = Min, hi = Max;
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int a = 0; a < 2; a++)
			{
				if (Math.Abs(d[a]) < 1e-12f)
				{
					if (o[a] < lo[a] || o[a] > hi[a]) return false;
					continue;
				}
				float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			Vector3 hit = transform.TransformPoint(new Vector3(o.x + d.x * tmin, o.y + d.y * tmin, 0f));
			hitDistance = (new Vector2(hit.x, hit.y) - origin).magnitude;
			return hitDistance <= distance;
		}
	}

	public partial class PolygonCollider2D : Collider2D
	{
	}

	public partial struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
	}

	public partial class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Object o in EngineRuntime.FindObjects(typeof(Collider2D), false))
			{
				Collider2D c = (Collider2D)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		static List<RaycastHit2D> CastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				float d;
				if (!c.Raycast(origin, dir, distance, out d)) continue;
				RaycastHit2D hit = new RaycastHit2D();
				hit.m_Collider = c;
				hit.m_Distance = d;
				hit.m_Point = origin + dir * d;
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = CastAll(origin, direction, distance, layerMask);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		// A box swept along the direction: each collider's box is grown by the half size of the cast box.
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			// angle is ignored and each collider is taken as its world bounds, while Unity rotates
			// the cast box by angle and sweeps it against the collider's real shape.
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector2 lo = new Vector2(b.min.x - size.x * 0.5f, b.min.y - size.y * 0.5f);
				Vector2 hi = new Vector2(b.max.x + size.x * 0.5f, b.max.y + size.y * 0.5f);
				float tmin = 0f, tmax = float.PositiveInfinity;
				bool miss = false;
				for (int a = 0; a < 2 && !miss; a++)
				{
					if (Math.Abs(dir[a]) < 1e-12f) { if (origin[a] < lo[a] || origin[a] > hi[a]) miss = true; continue; }
					float t1 = (lo[a] - origin[a]) / dir[a], t2 = (hi[a] - origin[a]) / dir[a];
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					tmin = Math.Max(tmin, t1);
					tmax = Math.Min(tmax, t2);
					if (tmin > tmax) miss = true;
				}
				if (miss || tmin > distance) continue;
				RaycastHit2D hit = new RaycastHit2D();
				hit.m_Collider = c;
				hit.m_Distance = tmin;
				hit.m_Point = origin + dir * tmin;
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits.ToArray();
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
			return Colliders(layerMask).FindAll(c => c.OverlapBox(min, max)).ToArray();
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Collider2D[] all = OverlapAreaAll(pointA, pointB, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(c => c.OverlapCircle(point, radius)).ToArray();
		}
	}

	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			// For ForceMode2D.Force the velocity changes at once here, while Unity accumulates the
			// force and applies it during the next physics step.
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	public partial class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
	}

	public partial class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
		/// <summary>
		/// Only stored here, while Unity recomputes connectedAnchor from anchor while this is true.
		/// </summary>
		public bool autoConfigureConnectedAnchor { get; set; } = true;
	}

	public partial class HingeJoint2D : AnchoredJoint2D
	{
	}
}
