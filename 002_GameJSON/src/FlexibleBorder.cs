/*
 * Builds a flat 16-vertex mesh cut into a 3x3 grid so the corner cells keep a fixed world size and
 * fixed texture area while the edges and centre stretch. Create must run first: it stores the
 * dimensions, builds the mesh and adds the MeshFilter and MeshRenderer. Size and Scale later only
 * rewrite the vertex positions of that same mesh. Triangles and UVs stay as Create set them.
 */
using UnityEngine;

public class FlexibleBorder : MonoBehaviour {
	public float width{ get; private set; }

	public float height{ get; private set; }

	public float cornerWidth{ get; private set; }

	public float cornerHeight{ get; private set; }

	private Mesh mesh;

	/// <summary>
	/// Each call adds a new MeshFilter and MeshRenderer to the object. mat may be null.
	/// </summary>
	public void Create(float width, float height, float cornerWidth, float cornerHeight, Material mat = null, Vector2[] insideThisUV = null ,
		float cornerWidthRate = 0.25f, float cornerHeightRate = 0.25f){
		this.width = width;
		this.height = height;
		this.cornerWidth = cornerWidth;
		this.cornerHeight = cornerHeight;

		float halfWidth = width / 2;
		float halfHeight = height / 2;

		// Vertices 0-11 run clockwise around the outer edge from the bottom-left corner. Vertices
		// 12-15 are the inner bottom-left, top-left, top-right and bottom-right corners of the
		// centre cell. With width 4, height 2 and corners 0.5, vertex 1 is (-2,-0.5) and vertex 12
		// is (-1.5,-0.5).
		Vector3[] vertices = new Vector3[]{
			new Vector3(-halfWidth, -halfHeight, 0),//0
			new Vector3(-halfWidth, -halfHeight + cornerHeight, 0),
			new Vector3(-halfWidth, halfHeight - cornerHeight, 0),
			new Vector3(-halfWidth, halfHeight, 0),	//3
			new Vector3(-halfWidth + cornerWidth, halfHeight, 0),
			
			new Vector3(halfWidth - cornerWidth, halfHeight, 0),//5
			new Vector3(halfWidth, halfHeight, 0),	//6
			new Vector3(halfWidth, halfHeight - cornerHeight, 0),//7
			new Vector3(halfWidth, -halfHeight + cornerHeight, 0),
			new Vector3(halfWidth, -halfHeight, 0),//9
			new Vector3(halfWidth - cornerWidth, -halfHeight, 0),

			new Vector3(-halfWidth + cornerWidth, -halfHeight, 0),//11
			new Vector3(-halfWidth + cornerWidth, -halfHeight + cornerHeight, 0),
			new Vector3(-halfWidth + cornerWidth, halfHeight - cornerHeight, 0),//13
			new Vector3(halfWidth - cornerWidth, halfHeight - cornerHeight, 0),//14
			new Vector3(halfWidth - cornerWidth, -halfHeight + cornerHeight, 0)
		};

		// Same order as the vertices. Each corner cell maps to a fixed fraction of the texture
		// (0.25 by default), so resizing never stretches the texture corners.
		Vector2[] uv = new Vector2[]{
			new Vector2(0, 0),//0
			new Vector2(0, cornerWidthRate),
			new Vector2(0, 1 - cornerWidthRate),
			new Vector2(0, 1),//3
			new Vector2(cornerHeightRate, 1),
			
			new Vector2(1 - cornerHeightRate, 1),//5
			new Vector2(1, 1),//6
			new Vector2(1, 1 - cornerWidthRate),
			new Vector2(1, cornerWidthRate),
			new Vector2(1, 0),//9
			new Vector2(1 - cornerHeightRate, 0),
			
			new Vector2(cornerHeightRate, 0),//11
			new Vector2(cornerHeightRate, cornerWidthRate),
			new Vector2(cornerHeightRate, 1 - cornerWidthRate),//13
			new Vector2(1 - cornerHeightRate, 1 - cornerWidthRate),//14
			new Vector2(1 - cornerHeightRate, cornerWidthRate)
		};

		// When insideThisUV is given, the UVs are passed through MathLib.FindUVInsideUV and its
		// result replaces them.
		if(insideThisUV != null){
			uv = MathLib.FindUVInsideUV(uv, insideThisUV);
		}

		// Two triangles per grid cell, giving 18. They cover the left, middle and right columns in
		// turn, three cells each.
		int[] triangles = new int[]{
			0, 1, 12,
			0, 12, 11,
			1, 2, 13,
			1, 13, 12,
			2, 3, 4,
			2, 4, 13,

			11, 12, 15, 
			11, 15, 10, 
			12, 13, 14,
			12, 14, 15,
			13, 4, 5,
			13, 5, 14,
			
			10, 15, 8,
			10, 8, 9,
			15, 14, 7,
			15, 7, 8,
			14, 5, 6,
			14, 6, 7
		};

		mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;

		gameObject.AddComponent<MeshFilter>().mesh = mesh;
		gameObject.AddComponent<MeshRenderer>().material = mat;

	}

	//differs from Scale
	//Size means the actual world size
	public void Size(float newWidth = -1, float newHeight = -1){
		if(newWidth < 0){
			newWidth = width;
		}
		if(newHeight < 0){
			newHeight = height;
		}

		// Halved because the vertices are centred on the origin.
		newWidth /= 2;
		newHeight /= 2;

		mesh.vertices = new Vector3[]{
			new Vector3(-newWidth, -newHeight, 0),//0
			new Vector3(-newWidth, -newHeight + cornerHeight, 0),
			new Vector3(-newWidth, newHeight - cornerHeight, 0),
			new Vector3(-newWidth, newHeight, 0),	//3
			new Vector3(-newWidth + cornerWidth, newHeight, 0),
			
			new Vector3(newWidth - cornerWidth, newHeight, 0),//5
			new Vector3(newWidth, newHeight, 0),	//6
			new Vector3(newWidth, newHeight - cornerHeight, 0),//7
			new Vector3(newWidth, -newHeight + cornerHeight, 0),
			new Vector3(newWidth, -newHeight, 0),//9
			new Vector3(newWidth - cornerWidth, -newHeight, 0),
			
			new Vector3(-newWidth + cornerWidth, -newHeight, 0),//11
			new Vector3(-newWidth + cornerWidth, -newHeight + cornerHeight, 0),
			new Vector3(-newWidth + cornerWidth, newHeight - cornerHeight, 0),//13
			new Vector3(newWidth - cornerWidth, newHeight - cornerHeight, 0),//14
			new Vector3(newWidth - cornerWidth, -newHeight + cornerHeight, 0)
		};
	}

	/// <summary>
	/// Scales from the Create-time size, since Size does not store its result: Scale(2,2) twice
	/// gives the same mesh. With the defaults, Size receives negative values and keeps the original
	/// size.
	/// </summary>
	public void Scale(float xScale = -1, float yScale = -1){
		Size(width * xScale, height * yScale);
	}
}
