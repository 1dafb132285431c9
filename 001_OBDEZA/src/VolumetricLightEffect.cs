/*
 * Builds a shell mesh for each child of a parent transform. Init copies the child mesh's vertices
 * into two rings, the first with alpha 0.3 and the second with alpha 0. It joins neighbouring
 * vertices of the two rings with quads and closes the loop at the end. Each new mesh lives on its
 * own GameObject parented to the child. Update then pushes the second ring away from a light
 * position by scale and leaves the first ring in place.
 */
using UnityEngine;

public class VolumetricLightEffect {
	public Mesh newMesh;
	MeshFilter newMeshFilter;
	GameObject myGO;
	Transform myT;
	float scale = 0.3f;
	int verticesHalfLength;
	
	public static VolumetricLightEffect[] InitWithParent(Transform parentT, Material mat = null)
	{
		// GetComponentsInChildren returns parentT's own Transform first, so index 0 is skipped and
		// only descendants get an effect; each of them needs a MeshFilter.
		Transform [] outerAssemblies = parentT.GetComponentsInChildren<Transform>();
		VolumetricLightEffect [] outputToReturn = new VolumetricLightEffect[outerAssemblies.Length - 1];
		for (int i = 1; i < outerAssemblies.Length; i++)
		{
			outputToReturn[i-1] = new VolumetricLightEffect();
			outputToReturn[i-1].Init(outerAssemblies[i], mat);
		}
		return outputToReturn;
		
	}
	
	public void Init(Transform t, Material mat = null)
	{
		// Reading MeshFilter.mesh gives the child its own mesh instance; its vertex count n sets
		// the ring size.
		Mesh tMesh = t.GetComponent<MeshFilter>().mesh;
		verticesHalfLength = tMesh.vertexCount;
		int verticesLength = verticesHalfLength * 2;
		Vector3[] vertices = new Vector3[verticesLength];
        Vector2[] uvs = new Vector2[verticesLength];
        // n ring vertices give n quads (n - 1 in the loop plus the closing one), so 2n triangles
        // and 6n indices: for n = 4, 18 + 6 = 24.
        int[] triangles = new int[verticesLength * 3];
		Color[] colors = new Color[verticesLength];
		
		int counter = 0;
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < tMesh.vertexCount; j++)
			{
				vertices[counter] = tMesh.vertices[j];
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
		
		// u alternates 1, 0 along each ring, and v is 0 on the first ring and 1 on the second; the
		// second ring's loops start at n, so each copy gets its original's u. For n = 3 this gives
		// (1,0), (0,0), (1,0), then (1,1), (0,1), (1,1).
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
		// Each pass adds the quad between vertices i and i+1 and their copies, so the strip
		// follows the source vertex order.
		for (int i = 0; i < verticesHalfLength - 1; i++)
		{
			triangles[counter++] = i;
			triangles[counter++] = i+1;
			triangles[counter++] = i + verticesHalfLength;
			triangles[counter++] = i+1;
			triangles[counter++] = i + verticesHalfLength + 1;
			triangles[counter++] = i + verticesHalfLength;
		}
		
		// The closing quad joins the last vertex back to vertex 0, with their copies at 2n - 1 and
		// n.
		int lastI = verticesHalfLength - 1;
		triangles[counter++] = lastI;
		triangles[counter++] = 0;
		triangles[counter++] = lastI + verticesHalfLength;
		triangles[counter++] = 0;
		triangles[counter++] = verticesHalfLength;
		triangles[counter++] = verticesHalfLength * 2 - 1;
		
		newMesh = new Mesh();
		newMesh.vertices = vertices;
		newMesh.colors = colors;
		newMesh.triangles = triangles;
		newMesh.uv = uvs;

		myGO = new GameObject();
		myT = myGO.transform;
		newMeshFilter = myGO.AddComponent<MeshFilter>();
		newMeshFilter.mesh = newMesh;
		myGO.AddComponent<MeshRenderer>().sharedMaterial = mat;
		// Unity keeps world position when reparenting, so the object set to t.position stays at
		// the child's position.
		myT.position = t.position;
		myT.parent = t;
		
	}
	
	/// <summary>
	/// For each first-ring vertex, the copy is placed scale away along the direction from
	/// lightPosition to myT.position plus that vertex. With myT and the light at the origin, vertex
	/// (2,0,0) and scale 0.3 put the copy at (2.3,0,0).
	/// </summary>
	public void Update(Vector3 lightPosition)
	{
		// Mesh.vertices returns a copy, so the edited array must be assigned back below before the
		// change shows.
		Vector3 [] vertices_ = newMesh.vertices;
		for (int i = 0; i < verticesHalfLength; i++)
		{
			Vector3 transformedPosition = myT.position + vertices_[i] - lightPosition;
			vertices_[i + verticesHalfLength] = vertices_[i] + transformedPosition.normalized * scale;
		}
		newMesh.vertices = vertices_;
	}
	
}
