// Stands in for the Unity engine (UnityEngine): members the game's files use that the engine stand-in lacked:
// Animator.Play (the state asked for is kept), Animation.GetClip, Rigidbody2D constraints and kinematic flag,
// Rigidbody.AddForce (changes the velocity), the active RenderTexture, a font's material, ParticleSystem.startDelay
// (kept), Mesh.uv2 (kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Animator
	{
		string m_State;
		float m_NormalizedTime;

		// Goes to the state of that name (nothing is animated; the state is kept and read back).
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			m_State = stateName;
			m_NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
	}

	public sealed partial class Animation
	{
		// The clip of the state of that name, or null when the component has none by that name.
		public AnimationClip GetClip(string name)
		{
			foreach (AnimationState s in m_States)
				if (s.name == name)
					return s.clip;
			return null;
		}
	}

	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeAll = 7,
	}

	public partial class Rigidbody2D
	{
		RigidbodyConstraints2D m_Constraints;

		public RigidbodyConstraints2D constraints
		{
			get { return m_Constraints; }
			set
			{
				m_Constraints = value;
				// a frozen axis stops moving
				Vector2 v = velocity;
				if ((value & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
				if ((value & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
				velocity = v;
			}
		}

		// Moved only by the code, not by forces.
		public bool isKinematic { get; set; }
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	public partial class Rigidbody
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			m_Sleeping = false;
			switch (mode)
			{
			case ForceMode.Impulse: velocity += force / mass; break;
			case ForceMode.VelocityChange: velocity += force; break;
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			default: velocity += force / mass * Time.fixedDeltaTime; break;
			}
		}
	}

	public partial class RenderTexture
	{
		// The texture drawn into (null: the screen).
		public static RenderTexture active { get; set; }
	}

	public sealed partial class Font
	{
		// The material that draws the font's texture.
		public Material material { get; set; }
	}

	public partial class ParticleSystem
	{
		// Seconds the system waits before emitting (kept; no particle is simulated).
		public float startDelay { get; set; }
	}

	public sealed partial class Mesh
	{
		Vector2[] m_UV2 = new Vector2[0];

		// The second texture coordinates, kept as given (a copy in, a copy out, as uv).
		public Vector2[] uv2
		{
			get { return (Vector2[])m_UV2.Clone(); }
			set { m_UV2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
	}
}
