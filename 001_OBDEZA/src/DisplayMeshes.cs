/*
 * Merges several MyMesh pieces into one Unity Mesh on a new GameObject, so they all draw with one
 * material. Either constructor fills myMeshes and then calls CreateDisplay, which fixes the
 * combined uv and triangle layout once. UpdateVerticesAndColor then rewrites only positions and
 * colours, and it can be called again whenever the pieces move or recolour. Both methods walk the
 * pieces in the same order with the same running vertex offset, so each piece always keeps the
 * same slice of the shared arrays.
 */
using UnityEngine;

/// <summary>
/// Draws several MyMesh pieces as one Unity Mesh on its own GameObject. UpdateVerticesAndColor
/// copies every piece's current vertices (plus its position) and colours into that mesh.
/// </summary>
public class DisplayMeshes
{
	public MyMesh[] myMeshes;
	public GameObject myGO;
	public Transform myT;
	public Renderer myR;
	public Mesh mesh;

	public DisplayMeshes(MyMesh[] meshes, Material mat)
	{
		myMeshes = meshes;
		CreateDisplay(mat);
	}

	/// <summary>
	/// One piece per Transform, made from its MeshFilter's mesh with its position, rotation and
	/// scale.
	/// </summary>
	public DisplayMeshes(Transform[] pieces, Material mat)
	{
		myMeshes = new MyMesh[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			Mesh pieceMesh = pieces[i].GetComponent<MeshFilter>().sharedMesh;
			Vector3[] vertices = pieceMesh.vertices;
			Color[] colors = pieceMesh.colors;
			// A piece with no per-vertex colours, or with a colour count that differs from its
			// vertex count, gets all-white colours. UpdateVerticesAndColor relies on this, because
			// it reads colors[j] for every vertex.
			if (colors == null || colors.Length != vertices.Length)
			{
				colors = new Color[vertices.Length];
				for (int j = 0; j < colors.Length; j++) colors[j] = Color.white;
			}
			myMeshes[i] = new MyMesh();
			myMeshes[i].Init(vertices, colors, pieceMesh.triangles, pieceMesh.uv, pieces[i].position);
			myMeshes[i].scale = pieces[i].localScale;
			myMeshes[i].eulerAngles = pieces[i].eulerAngles;
		}
		CreateDisplay(mat);
	}

	void CreateDisplay(Material mat)
	{
		myGO = new GameObject("DisplayMeshes");
		myT = myGO.transform;
		myGO.AddComponent<MeshFilter>();
		myR = myGO.AddComponent<MeshRenderer>();
		myR.sharedMaterial = mat;
		mesh = new Mesh();
		myGO.GetComponent<MeshFilter>().mesh = mesh;

		int vertexCount = 0;
		int triangleCount = 0;
		for (int i = 0; i < myMeshes.Length; i++)
		{
			vertexCount += myMeshes[i].oriVertices.Length;
			triangleCount += myMeshes[i].triangles.Length;
		}
		Vector2[] uvs = new Vector2[vertexCount];
		int[] triangles = new int[triangleCount];
		int vertexStart = 0;
		int triangleStart = 0;
		for (int i = 0; i < myMeshes.Length; i++)
		{
			MyMesh piece = myMeshes[i];
			for (int j = 0; j < piece.oriVertices.Length; j++)
			{
				if (piece.uvs != null && j < piece.uvs.Length) uvs[vertexStart + j] = piece.uvs[j];
			}
			for (int j = 0; j < piece.triangles.Length; j++)
			{
				// Triangle indices are local to their piece, so each one is shifted by the
				// vertices of the pieces before it. For example, if the first piece has 4
				// vertices, index 2 of the second piece becomes 6.
				triangles[triangleStart + j] = piece.triangles[j] + vertexStart;
			}
			vertexStart += piece.oriVertices.Length;
			triangleStart += piece.triangles.Length;
		}
		// Vertices are sized to the full count before the triangles are set, because Unity rejects
		// triangle indices beyond the current vertex count. The real positions come from
		// UpdateVerticesAndColor below.
		mesh.vertices = new Vector3[vertexCount];
		mesh.uv = uvs;
		mesh.triangles = triangles;
		UpdateVerticesAndColor();
	}

	public void UpdateVerticesAndColor()
	{
		Vector3[] vertices = new Vector3[mesh.vertexCount];
		Color[] colors = new Color[mesh.vertexCount];
		int start = 0;
		for (int i = 0; i < myMeshes.Length; i++)
		{
			Vector3[] pieceVertices = myMeshes[i].vertices;
			// Loops over oriVertices.Length, the count CreateDisplay reserved, so the piece's
			// vertices and colors must hold at least that many entries.
			for (int j = 0; j < myMeshes[i].oriVertices.Length; j++)
			{
				vertices[start + j] = pieceVertices[j] + myMeshes[i].position;
				colors[start + j] = myMeshes[i].colors[j];
			}
			start += myMeshes[i].oriVertices.Length;
		}
		mesh.vertices = vertices;
		mesh.colors = colors;
		// Bounds are recomputed because the vertices move; otherwise the old bounds would still be
		// used for culling.
		mesh.RecalculateBounds();
	}
}
