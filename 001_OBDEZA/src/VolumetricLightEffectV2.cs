/*
 * Builds a two-ring shell mesh from a MyMesh piece, with the same layout VolumetricLightEffect
 * builds from a Unity mesh, and keeps it following that piece. The constructor copies the piece's
 * oriVertices into both rings (alpha 0.3, then 0), lays out uvs and the closed quad strip, and
 * stores the result as newMesh at the piece's position. Update rebuilds the second ring on each
 * call from the piece's current vertices, pushed away from the light by scale, and copies the
 * piece's position.
 */
using UnityEngine;
public class VolumetricLightEffectV2 {
	public MyMesh newMesh;
	public MyMesh pieceMesh;
	/// <summary>
	/// Written by the controller's lightLength setter; it is the distance between each first-ring
	/// vertex and its copy.
	/// </summary>
	public float scale = 1;
	int verticesHalfLength;
	
	public VolumetricLightEffectV2(MyMesh myMesh, Material mat = null)
	{
		// The ring size comes from vertices, while the positions copied below come from
		// oriVertices.
		verticesHalfLength = myMesh.vertices.Length;
		pieceMesh = myMesh;
		int verticesLength = verticesHalfLength * 2;
		Vector3[] vertices = new Vector3[verticesLength];
        Vector2[] uvs = new Vector2[verticesLength];
        int[] triangles = new int[verticesLength * 3];
		Color[] colors = new Color[verticesLength];
		
		int counter = 0;
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < myMesh.oriVertices.Length; j++)
			{
				vertices[counter] = myMesh.oriVertices[j];
				if (i == 0)
				{
					colors[counter] = new Color(1f, 1f, 1f, 0.3f);
				} else 
				{
					colors[counter] = new Color(1f, 1f, 1f, 0f);
				}
				counter += 1;
			}
		}
		
		// Same uv layout as VolumetricLightEffect.Init: u alternates along each ring, and v tells
		// the rings apart.
		for (int i = 0; i < verticesHalfLength; i += 2)
		{
			uvs[i] = new Vector2(1, 0);	
		}
		
		for (int i = 1; i < verticesHalfLength; i += 2)
		{
			uvs[i] = new Vector2(0, 0);	
		}
		
		for (int i = verticesHalfLength; i < verticesHalfLength * 2; i += 2)
		{
			uvs[i] = new Vector2(1, 1);	
		}
		
		for (int i = verticesHalfLength + 1; i < verticesHalfLength * 2; i += 2)
		{
			uvs[i] = new Vector2(0, 1);	
		}
		
		counter = 0;
		for (int i = 0; i < verticesHalfLength - 1; i++)
		{
			triangles[counter++] = i;
			triangles[counter++] = i+1;
			triangles[counter++] = i + verticesHalfLength;
			triangles[counter++] = i+1;
			triangles[counter++] = i + verticesHalfLength + 1;
			triangles[counter++] = i + verticesHalfLength;
		}
		
		int lastI = verticesHalfLength - 1;
		triangles[counter++] = lastI;
		triangles[counter++] = 0;
		triangles[counter++] = lastI + verticesHalfLength;
		triangles[counter++] = 0;
		triangles[counter++] = verticesHalfLength;
		triangles[counter++] = verticesHalfLength * 2 - 1;
		
		newMesh = new MyMesh();
		newMesh.Init(vertices, colors, triangles, uvs, pieceMesh.position);

	}
	
	public void Update(Vector3 lightPosition)
	{
		Vector3 [] newMeshCurrentVertices = pieceMesh.vertices;
		// Resize copies the piece's current vertices into a new array of twice the length and
		// leaves pieceMesh.vertices unchanged; the loop fills the second half.
		System.Array.Resize<Vector3>(ref newMeshCurrentVertices, newMeshCurrentVertices.Length * 2);
		for (int i = 0; i < verticesHalfLength; i++)
		{
			// No object position is added here: the direction runs from the light to the vertex as
			// stored. With the light at the origin, vertex (0,3,0) and scale 1 give (0,4,0).
			Vector3 transformedPosition =  newMeshCurrentVertices[i] - lightPosition;
			newMeshCurrentVertices[i + verticesHalfLength] = 
				newMeshCurrentVertices[i] + transformedPosition.normalized * scale;
		}
		newMesh.vertices = newMeshCurrentVertices;
		// Copying the position keeps the shell at the piece's place each frame.
		newMesh.position = pieceMesh.position;
	}
	
}
