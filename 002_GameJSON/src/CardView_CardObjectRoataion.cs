/*
 * Fakes a 3D tilt on a flat card mesh by stretching one pair of its first four vertices vertically
 * and squashing the other as the object turns about y. Start caches the original vertices, and
 * each Update rebuilds positions from that cache so the scaling never accumulates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CardView_CardObjectRoataion : iMonoBehaviour {
	///////////////////////////////////////////////////////////////////////////////////////
	// Members


	public MeshFilter cardMesh;
	List<Vector3> meshVectors;


	///////////////////////////////////////////////////////////////////////////////////////
	// Interface

	public void Start() {
		meshVectors = cardMesh.mesh.vertices.ToList();
	}

	public void Update() {
		// fake 3D effect
		List<Vector3> vecs = new List<Vector3>();
		// Offset is the sine of yaw: at 90° vertices 0 and 2 scale to 0.9 and vertices 1 and 3 to
		// 1.1; at 0° or 180° all stay unscaled.
		float offset = Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad);
		vecs.Add(_SetVectorY(meshVectors[0], 1-offset*0.1f ));
		vecs.Add(_SetVectorY(meshVectors[1], 1+offset*0.1f ));
		vecs.Add(_SetVectorY(meshVectors[2], 1-offset*0.1f ));
		vecs.Add(_SetVectorY(meshVectors[3], 1+offset*0.1f ));
		cardMesh.mesh.vertices = vecs.ToArray();
	}


	Vector3 _SetVectorY(Vector3 inVector, float offset){
		return new Vector3(inVector.x, inVector.y * offset, inVector.z);
	}



}
