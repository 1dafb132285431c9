// Stands in for the Unity engine: the other 3D colliders, Rigidbody, Plane, GeometryUtility, LayerMask names.
using System;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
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
		public float height { get; set; } = 2f;
	}

	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public partial class Rigidbody : Component
	{
		bool m_Sleeping;

		public RigidbodyConstraints constraints { get; set; }

	}

	public partial struct LayerMask
	{
		static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		// The engine's built-in layer names; names of project layers are not known here (-1, as for an unknown name).
	}
}
