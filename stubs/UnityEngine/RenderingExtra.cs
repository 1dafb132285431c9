// Stands in for the Unity engine: the other renderers, lights, render settings, legacy particles and GUI elements.
// They keep what they are given and draw nothing.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	public partial class RenderTexture : Texture
	{
		public RenderTextureFormat format { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
		{
			this.format = format;
		}

		// Nothing is rendered into it, so there is nothing on the graphics card to drop.
		public void DiscardContents() { }
		public void Release() { }
	}

	public partial class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;
		public int numCapVertices { get; set; }

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		[Obsolete("Use positionCount instead.")]
		public void SetVertexCount(int count) { positionCount = count; }
		[Obsolete("Use startColor, endColor or colorGradient instead.")]
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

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

		public int GetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, m_Positions.Length);
			for (int i = 0; i < n; i++) positions[i] = m_Positions[i];
			return n;
		}
	}

	public partial class TrailRenderer : Renderer
	{
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public void Clear() { }
	}

	public partial class SpriteRenderer : Renderer
	{
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
	}

	public partial class ParticleSystemRenderer : Renderer
	{
	}

	public partial class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public partial class Component
	{
	}

	public sealed partial class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientSkyColor { get; set; }
	}

	public partial struct Particle
	{
		public Vector3 velocity { get; set; }
	}

	// The legacy particle emitter: its particles are those given to it (none are emitted here).
	public partial class ParticleEmitter : Component
	{
		Particle[] m_Particles = new Particle[0];

		public bool emit { get; set; } = true;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;

		public Particle[] particles
		{
			get { return (Particle[])m_Particles.Clone(); }
			set { m_Particles = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}

		public void Emit() { }
	}

	public partial class GUIElement : Behaviour { }
	public sealed partial class GUIText : GUIElement { }
	public sealed partial class GUITexture : GUIElement { }

	// Immediate-mode GUI: nothing is drawn; a button is pressed when the mouse is released over it (GUI y runs down
	// from the screen's top).
	public partial class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public partial struct CharacterInfo
	{
		public int width { get; set; }
	}

	public sealed partial class Font
	{
		// No glyphs are rendered here, so no character is in the font texture.
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo();
			return false;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		NumberPad = 4,
		PhonePad = 5,
		EmailAddress = 7
	}

	// The on-screen keyboard: it holds its text until closed; the host types into the last one opened (EngineHost.Type).
	public partial class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		internal static TouchScreenKeyboard s_Focused;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard();
			k.text = text ?? "";
			k.active = true;
			s_Focused = k;
			return k;
		}
	}

	public partial class AssetBundle : Object
	{
		Object m_MainAsset;
		bool m_Unloaded;

		// A bundle file as it stands: its main asset is a text asset holding the file's bytes (no engine asset
		// format is read here). A missing file gives null, as in the engine.
		public static AssetBundle LoadFromFile(string path)
		{
			if (!System.IO.File.Exists(path)) return null;
			AssetBundle b = new AssetBundle();
			b.name = System.IO.Path.GetFileName(path);
			TextAsset t = new TextAsset(System.IO.File.ReadAllBytes(path));
			t.name = b.name;
			b.m_MainAsset = t;
			return b;
		}

		public Object mainAsset { get { return m_Unloaded ? null : m_MainAsset; } }
		public string[] GetAllAssetNames() { return m_Unloaded ? new string[0] : new string[] { m_MainAsset.name }; }
		public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; }
	}
}

namespace UnityEngine.U2D
{
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public partial class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}
