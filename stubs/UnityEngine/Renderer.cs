// Stands in for the Unity engine: UnityEngine.Renderer, MeshRenderer, Material, Shader (materials keep what they are
// given; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		internal override void AfterCopy() { m_Instanced = false; }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); m_Instanced = false; }
		}

		// The renderer's own material: the shared one is copied on first use, as the engine does (a renderer
		// given none gets a default one).
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null) SetFirst(new Material((Shader)null) { name = "Default-Material" });
				if (!m_Instanced) { InstanceAll(); }
				return m_Materials[0];
			}
			set { SetFirst(value); m_Instanced = true; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
		}

		public Material[] materials
		{
			get
			{
				if (!m_Instanced) InstanceAll();
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = m;
		}

		void InstanceAll()
		{
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] == null) continue;
				Material copy = new Material(m_Materials[i]);
				copy.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = copy;
			}
			m_Instanced = true;
		}

		// World box of the mesh drawn (from a MeshFilter on the same object), or a point at the object.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = gameObject.GetComponent<MeshFilter>();
				Mesh mesh = mf != null ? mf.sharedMesh : null;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				return Bounds.Transformed(mesh.bounds, transform.localToWorldMatrix);
			}
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class Component
	{
	}

	public partial class Material : Object
	{
		Shader m_Shader;
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Color> kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, float> kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Texture> kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in source.m_Scales) m_Scales[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Matrix4x4> kv in source.m_Matrices) m_Matrices[kv.Key] = kv.Value;
		}

		internal override Object CloneObject() { return new Material(this); }

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue { get; set; } = -1;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : (name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return m_Scales.TryGetValue(name, out v) ? v : Vector2.one; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Matrices[name] = value; }

		// A property the material holds: one set on it, or the main colour and texture every shader here has.
		public bool HasProperty(string name)
		{
			return name == "_Color" || name == "_MainTex" || m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name)
				|| m_Textures.ContainsKey(name) || m_Matrices.ContainsKey(name);
		}
	}

	public sealed partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader() { }

		// The named shader (one object per name).
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Any non-null name gets a shader here, so Find returns null only for a null name,
			// unlike Unity, which returns null when no shader of that name is included in the
			// build.
			if (!s_Shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				s_Shaders[name] = s;
			}
			return s;
		}

		/// <summary>
		/// Always true here, unlike Unity, where a shader that cannot run on the graphics card
		/// reports false.
		/// </summary>
		public bool isSupported { get { return true; } }

		static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

		public static void SetGlobalTexture(string name, Texture value) { s_GlobalTextures[name] = value; }
	}

	public sealed partial class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}
}
