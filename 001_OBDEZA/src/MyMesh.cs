using UnityEngine;

/// <summary>
/// A mesh piece kept on the CPU, not a Unity Mesh: its outline oriVertices, colours, triangles and
/// uvs, and a small transform. vertices are oriVertices scaled and rotated (or what was last set);
/// position is added when the piece is drawn by DisplayMeshes.
/// </summary>
public class MyMesh
{
	public Vector3[] oriVertices;
	public Color[] colors;
	public int[] triangles;
	public Vector2[] uvs;
	public Vector3 position;

	Vector3[] _vertices;
	Vector3 _scale = Vector3.one;
	Vector3 _eulerAngles = Vector3.zero;
	bool _shapeChanged;

	public MyMesh()
	{
	}

	public void Init(Vector3[] vertices, Color[] colors, int[] triangles, Vector2[] uvs, Vector3 position)
	{
		oriVertices = vertices;
		_vertices = (Vector3[])vertices.Clone();
		this.colors = colors;
		this.triangles = triangles;
		this.uvs = uvs;
		this.position = position;
		_scale = Vector3.one;
		_eulerAngles = Vector3.zero;
		_shapeChanged = false;
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; _shapeChanged = true; }
	}

	public Vector3 eulerAngles
	{
		get { return _eulerAngles; }
		set { _eulerAngles = value; _shapeChanged = true; }
	}

	public Vector3[] vertices
	{
		get
		{
			if (_shapeChanged)
			{
				Quaternion rotation = Quaternion.Euler(_eulerAngles);
				_vertices = new Vector3[oriVertices.Length];
				for (int i = 0; i < oriVertices.Length; i++)
				{
					_vertices[i] = rotation * Vector3.Scale(oriVertices[i], _scale);
				}
				_shapeChanged = false;
			}
			return _vertices;
		}
		set
		{
			_vertices = value;
			_shapeChanged = false;
		}
	}

	/// <summary>
	/// Adds deltaAlpha to the alpha of every vertex colour, as ModifyMesh.ChangeAlpha does.
	/// </summary>
	public void ChangeDeltaAlpha(float deltaAlpha)
	{
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i].a += deltaAlpha;
		}
	}
}
