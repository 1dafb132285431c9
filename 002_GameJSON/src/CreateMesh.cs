using UnityEngine;

/// <summary>
/// Builds flat meshes in world units: polygons (a fan from the first point), and tutorial masks: a dark frame
/// around a hole (CreateMask) or a dark block (CreateMaskBlock). The last object and mesh made stay in tmpGO and
/// tmpMesh for the caller to adjust (colours, colliders, layer).
/// </summary>
public static class CreateMesh {

	public static GameObject tmpGO;
	public static Mesh tmpMesh;

	static Material NewMaskMaterial(float alpha) {
		Material m = new Material(GUILibObjectPlugin.currentGUIShader);
		m.color = new Color(0f, 0f, 0f, alpha);
		return m;
	}

	static GameObject Build(string name, Vector3[] vertices, int[] triangles, Material material, Color[] colors) {
		tmpMesh = new Mesh();
		tmpMesh.vertices = vertices;
		Vector2[] uv = new Vector2[vertices.Length];
		tmpMesh.uv = uv;
		tmpMesh.triangles = triangles;
		if (colors != null) {
			tmpMesh.colors = colors;
		}
		tmpMesh.RecalculateBounds();
		tmpGO = new GameObject(name);
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		MeshRenderer r = tmpGO.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
		return tmpGO;
	}

	/// <summary>A filled convex polygon through the points, in their order.</summary>
	public static GameObject CreatePoly(Vector3[] points, Material material) {
		int n = points.Length;
		int[] tri = new int[n < 3 ? 0 : (n - 2) * 3];
		for (int i = 0; i + 2 < n; i++) {
			tri[i * 3] = 0;
			tri[i * 3 + 1] = i + 1;
			tri[i * 3 + 2] = i + 2;
		}
		return Build("Poly", (Vector3[])points.Clone(), tri, material, null);
	}

	/// <summary>
	/// A dark frame: the rectangle outer (x1, y1, x2, y2) with the rectangle inner cut out, at depth z, of the
	/// given darkness. Twelve vertices: the band above the hole, the band below it, and the hole's corners,
	/// which close the left and right sides.
	/// </summary>
	public static GameObject CreateMask(Float4 outer, Float4 inner, float z, float alpha) {
		float oL = Mathf.Min(outer.x, outer.z), oR = Mathf.Max(outer.x, outer.z);
		float oT = Mathf.Max(outer.y, outer.w), oB = Mathf.Min(outer.y, outer.w);
		float iL = Mathf.Clamp(Mathf.Min(inner.x, inner.z), oL, oR), iR = Mathf.Clamp(Mathf.Max(inner.x, inner.z), oL, oR);
		float iT = Mathf.Clamp(Mathf.Max(inner.y, inner.w), oB, oT), iB = Mathf.Clamp(Mathf.Min(inner.y, inner.w), oB, oT);
		Vector3[] v = new Vector3[] {
			new Vector3(oL, oT, z), new Vector3(oR, oT, z), new Vector3(oL, iT, z), new Vector3(oR, iT, z),	// band above
			new Vector3(oL, iB, z), new Vector3(oR, iB, z), new Vector3(oL, oB, z), new Vector3(oR, oB, z),	// band below
			new Vector3(iL, iT, z), new Vector3(iR, iT, z), new Vector3(iL, iB, z), new Vector3(iR, iB, z)	// hole
		};
		int[] tri = new int[] {
			0, 1, 2, 2, 1, 3,		// above
			4, 5, 6, 6, 5, 7,		// below
			2, 8, 4, 4, 8, 10,		// left of the hole
			9, 3, 11, 11, 3, 5		// right of the hole
		};
		Color[] colors = new Color[12];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = new Color(0f, 0f, 0f, alpha);
		}
		return Build("Mask", v, tri, NewMaskMaterial(alpha), colors);
	}

	/// <summary>
	/// A dark block over the rectangle (x1, y1, x2, y2). type picks the shape: 0 the whole rectangle, 1..4 the
	/// triangle that leaves out the upper-left, upper-right, lower-right or lower-left corner.
	/// </summary>
	public static void CreateMaskBlock(Float4 rect, int type, float z, float alpha) {
		Vector3 ul = new Vector3(rect.x, rect.y, z), ur = new Vector3(rect.z, rect.y, z);
		Vector3 lr = new Vector3(rect.z, rect.w, z), ll = new Vector3(rect.x, rect.w, z);
		Vector3[] v;
		switch (type) {
			case 1: v = new Vector3[] { ur, lr, ll }; break;
			case 2: v = new Vector3[] { ul, lr, ll }; break;
			case 3: v = new Vector3[] { ul, ur, ll }; break;
			case 4: v = new Vector3[] { ul, ur, lr }; break;
			default: v = new Vector3[] { ul, ur, lr, ll }; break;
		}
		Color[] colors = new Color[v.Length];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = new Color(0f, 0f, 0f, alpha);
		}
		int[] tri = v.Length == 4 ? new int[] { 0, 1, 2, 0, 2, 3 } : new int[] { 0, 1, 2 };
		Build("MaskBlock", v, tri, NewMaskMaterial(alpha), colors);
	}
}
