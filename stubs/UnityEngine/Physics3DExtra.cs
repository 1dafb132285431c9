// Stands in for the Unity engine: the other 3D colliders, Rigidbody, Plane, GeometryUtility, LayerMask names.
using System;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override bool RaycastLocal(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > maxDistance) return false;
			hit.m_Point = ray.GetPoint(t);
			hit.m_Normal = (hit.m_Point - c).normalized;
			hit.m_Distance = t;
			hit.m_Collider = this;
			return true;
		}
	}

	public partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
	}

	public partial class MeshCollider : Collider
	{
	}

	public partial class Rigidbody : Component
	{
		bool m_Sleeping;

		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		/// <summary>
		/// IsSleeping never returns true in this stub, since nothing sets m_Sleeping; in Unity a
		/// body that comes to rest falls asleep on its own.
		/// </summary>
		public bool IsSleeping() { return m_Sleeping; }
		public void WakeUp() { m_Sleeping = false; }
	}

	public partial struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }
	}

	public sealed partial class GeometryUtility
	{
		// The six planes of the camera's view (left, right, bottom, top, near, far), normals pointing inward.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3[] c = new Vector3[8];
			float near = camera.nearClipPlane, far = camera.farClipPlane;
			int i = 0;
			foreach (float z in new float[] { near, far })
				foreach (float y in new float[] { 0f, 1f })
					foreach (float x in new float[] { 0f, 1f })
						c[i++] = camera.ViewportToWorldPoint(new Vector3(x, y, z));
			// corners: 0 n-bl, 1 n-br, 2 n-tl, 3 n-tr, 4 f-bl, 5 f-br, 6 f-tl, 7 f-tr
			Vector3 inside = (c[0] + c[7]) * 0.5f;
			return new Plane[]
			{
				Facing(c[0], c[2], c[4], inside),
				Facing(c[1], c[3], c[5], inside),
				Facing(c[0], c[1], c[4], inside),
				Facing(c[2], c[3], c[6], inside),
				Facing(c[0], c[1], c[2], inside),
				Facing(c[4], c[5], c[6], inside)
			};
		}

		static Plane Facing(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Vector3 n = Vector3.Cross(b - a, c - a).normalized;
			Plane p = new Plane(n, a);
			if (p.GetDistanceToPoint(inside) < 0f) p = new Plane(-n, a);
			return p;
		}
	}

	public partial struct LayerMask
	{
		static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		// The engine's built-in layer names; names of project layers are not known here (-1, as for an unknown name).
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_BuiltinLayers.Length; i++)
				if (s_BuiltinLayers[i] != null && s_BuiltinLayers[i] == layerName) return i;
			return -1;
		}
	}
}
