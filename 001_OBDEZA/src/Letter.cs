/*
 * Turns its GameObject into one textured quad one unit wide and tall, extending right and downward
 * from the given world position. The caller's first four UVs map in order to bottom-left,
 * top-left, top-right and bottom-right; fewer than four entries throw.
 */
using UnityEngine;

public class Letter : MonoBehaviour {

	public Mesh  mesh;


	public void init (Vector2[] uv, Vector3 vertex, Texture texture) {
		transform.position = vertex;

		Vector3[] vertices = new Vector3[4];
		vertices [0] = new Vector3 (0, -1, 0);
		vertices [1] = new Vector3 (0, 0, 0);
		vertices [2] = new Vector3 (1, 0, 0);
		vertices [3] = new Vector3 (1, -1, 0);

		Vector2[] uv2 = new Vector2[4];
		for (int n=0; n<4; n++) {
			uv2[n] = uv[n];
		}

		int[] triangles = new int[6] {0, 1, 2, 0, 2, 3};

		mesh = new Mesh ();
		mesh.vertices = vertices;
		mesh.uv = uv2;
		mesh.triangles = triangles;

		GetComponent<MeshFilter> ().mesh = mesh;
		GetComponent<Renderer> ().material.mainTexture = texture;
	}
}
