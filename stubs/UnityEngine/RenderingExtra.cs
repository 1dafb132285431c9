// Stands in for the Unity engine: the other renderers, lights, legacy particles and GUI.
// They keep what they are given and draw nothing.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
	}

	public partial class RenderTexture : Texture
	{
		public RenderTextureFormat format { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
		{
			this.format = format;
		}
	}

	public partial class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public Color startColor { get; set; } = Color.white;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			m_Positions[index] = position;
		}

		public void SetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, m_Positions.Length);
			for (int i = 0; i < n; i++) m_Positions[i] = positions[i];
		}

	}

	public partial class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public partial class ParticleSystemRenderer : Renderer
	{
	}

	public partial class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public partial class Component
	{
		[Obsolete("Property light has been deprecated. Use GetComponent<Light>() instead.")]
		public Light light { get { return GetComponent<Light>(); } }
	}

	public partial struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float size { get; set; }
		public Color color { get; set; }
	}

	// The legacy particle emitter: its particles are those given to it (none are emitted here).
	public partial class ParticleEmitter : Component
	{
		Particle[] m_Particles = new Particle[0];

		public Particle[] particles
		{
			get { return (Particle[])m_Particles.Clone(); }
			set { m_Particles = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}

	}

	// Immediate-mode GUI: nothing is drawn and no button is ever pressed.
	public partial class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0
	}

	// The on-screen keyboard: no player types here; it holds its text until closed.
	public partial class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard();
			k.text = text ?? "";
			k.active = true;
			return k;
		}
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false); }
		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false); }
	}

	public partial class AssetBundle : Object
	{
		Object m_MainAsset;
		bool m_Unloaded;

		public Object mainAsset { get { return m_Unloaded ? null : m_MainAsset; } }
	}
}

namespace UnityEngine.U2D
{
}

namespace UnityEngine.Serialization
{
}
