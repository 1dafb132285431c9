// Stands in for the Unity engine: UnityEngine.Physics ray casts against the box colliders in the scene (world-space
// ray against each box in its own transform, layer mask), Collider, BoxCollider, RaycastHit, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public partial struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The collider's world box.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// The base never hits, so only BoxCollider is found by ray casts here, while Unity tests
		/// every collider shape.
		/// </summary>
		internal virtual bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			if (!enabled || !gameObject.activeInHierarchy) { hitInfo = new RaycastHit(); return false; }
			return RaycastLocal(ray, maxDistance, out hitInfo);
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return Bounds.Transformed(new Bounds(center, size), transform.localToWorldMatrix); } }

		// Slab test in the box's own space; the hit is taken back to world space.
		internal override bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axisIn = -1;
			for (int a = 0; a < 3; a++)
			{
				if (Math.Abs(d[a]) < 1e-12f)
				{
					if (o[a] < lo[a] || o[a] > hi[a]) return false;
					continue;
				}
				float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) { tmin = t1; axisIn = a; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			// A ray starting inside the box does not hit it (as in the engine).
			if (tmin < 0f) return false;
			float tHit = tmin;
			Vector3 localPoint = o + d * tHit;
			Vector3 worldPoint = transform.localToWorldMatrix.MultiplyPoint3x4(localPoint);
			float dist = (worldPoint - ray.origin).magnitude;
			if (dist > maxDistance) return false;
			Vector3 localNormal = Vector3.zero;
			if (axisIn >= 0) localNormal[axisIn] = d[axisIn] > 0f ? -1f : 1f;
			hit.m_Point = worldPoint;
			hit.m_Normal = transform.TransformDirection(localNormal).normalized;
			hit.m_Distance = dist;
			hit.m_Collider = this;
			return true;
		}
	}

	public partial class Component
	{
	}

	public partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static List<RaycastHit> CastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in EngineRuntime.FindObjects(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (c.RaycastLocal(ray, maxDistance, out hit)) hits.Add(hit);
			}
			return hits;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in CastAll(ray, maxDistance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers) { return CastAll(ray, maxDistance, layerMask).ToArray(); }
	}
}
