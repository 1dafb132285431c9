// Stands in for the Unity engine: UnityEngine.Mesh and MeshFilter (vertex data held in memory; arrays are handed
// out and taken in as copies, as the engine does; nothing is drawn).
using System;

namespace UnityEngine
{
	public sealed partial class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_UV = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices
		{
			get { return Copy(m_Vertices); }
			set { m_Vertices = Copy(value); RecalculateBounds(); }
		}
		/// <summary>
		/// Any array length is stored here, while Unity logs an error for normals, tangents, uv or
		/// colors whose length differs from the vertex count.
		/// </summary>
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Color32[] colors32
		{
			get
			{
				Color32[] result = new Color32[m_Colors.Length];
				for (int i = 0; i < result.Length; i++) result[i] = m_Colors[i];
				return result;
			}
			set
			{
				Color32[] src = value ?? new Color32[0];
				m_Colors = new Color[src.Length];
				for (int i = 0; i < src.Length; i++) m_Colors[i] = src[i];
			}
		}
		public int[] triangles
		{
			get { return Copy(m_Triangles); }
			set
			{
				// Unlike Unity, a triangle index count that is not divisible by three is not
				// rejected here, and the bounds are not recalculated.
				int[] t = Copy(value);
				foreach (int index in t)
				{
					if (index < 0 || index >= m_Vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
						return;
					}
				}
				m_Triangles = t;
			}
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
			Bounds b = new Bounds();
			b.SetMinMax(lo, hi);
			m_Bounds = b;
		}

		/// <summary>
		/// keepVertexLayout is ignored here, while in Unity it keeps the vertex attribute layout.
		/// </summary>
		public void Clear(bool keepVertexLayout = true)
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_UV = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}

		internal override Object CloneObject()
		{
			Mesh copy = (Mesh)base.CloneObject();
			copy.m_Vertices = Copy(m_Vertices);
			copy.m_Normals = Copy(m_Normals);
			copy.m_Tangents = Copy(m_Tangents);
			copy.m_UV = Copy(m_UV);
			copy.m_Colors = Copy(m_Colors);
			copy.m_Triangles = Copy(m_Triangles);
			return copy;
		}
	}

	public sealed partial class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Owned;

		internal override void AfterCopy() { m_Owned = false; }

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Owned = false; }
		}

		// The filter's own mesh: a shared mesh is copied on first use; an empty one is made if there is none.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = true; }
				else if (!m_Owned)
				{
					Mesh copy = (Mesh)m_Mesh.CloneObject();
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
					m_Owned = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}
}
