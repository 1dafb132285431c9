// Stands in for the Unity engine: 2D colliders (a box in the XY plane, in its own transform), RaycastHit2D,
// Rigidbody2D, HingeJoint2D. No simulation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public partial class Collider2D : Behaviour
	{

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; } = Vector2.zero;

		public override Bounds bounds
		{
			get { return Bounds.Transformed(new Bounds(new Vector3(offset.x, offset.y, 0f), new Vector3(size.x, size.y, 0f)), transform.localToWorldMatrix); }
		}
	}

	public partial struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float m_Distance;

		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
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
		public bool autoConfigureConnectedAnchor { get; set; } = true;
	}

	public partial class HingeJoint2D : AnchoredJoint2D
	{
	}
}
