/*
 * Builds flat quad GameObjects, each with a MeshFilter and MeshRenderer, from four corners joined
 * as two triangles. The Create overloads differ in the quad's shape (square or rectangle), how it
 * is textured (a Texture or a Material) and how UVs are given (a Float4 rectangle, a Vector2 array
 * or none). The facing-direction overloads also differ in which plane the quad lies in, and two
 * overloads take the corners directly. Most overloads fill the shared static buffers newVertices
 * and newUV, then hand them to a new Mesh. Each call stores its results in tmpGO, tmpR and
 * tmpMesh. The Texture overloads also read color and GUILibObjectPlugin.currentGUIShader at call
 * time, so set those first.
 */
using UnityEngine;

public class CreateRect
{
	/// <summary>
	/// Read only by the Texture overloads, when the quad is created; because Color is a struct,
	/// changing it later does not recolor quads already made.
	/// </summary>
	public static Color color = Color.white;

	/// <summary>
	/// Overwritten by every Create call, so after a call these refer to the quad just built.
	/// </summary>
	public static GameObject tmpGO;
	public static Renderer tmpR;
	public static Mesh tmpMesh;

	/// <summary>
	/// Scratch buffers shared by most overloads; each call rewrites them before giving them to its
	/// mesh.
	/// </summary>
	protected static Vector3[] newVertices = new Vector3[4];
	protected static Vector2[] newUV = new Vector2[4];
	/// <summary>
	/// Two triangles, 0-1-2 and 0-2-3, share the diagonal 0-2, so the four corners must be listed
	/// in order around the quad.
	/// </summary>
	protected static int[] newTriangles = new int[] {0, 1, 2, 0, 2, 3};

	/// <summary>
	/// Square quad centred on the origin in the XY plane at z = 0; halfSize 1 gives a 2 by 2 quad
	/// from (-1,-1) to (1,1).
	/// </summary>
	public static GameObject Create(float halfSize = 1f, Texture texture = null, Float4 uvRect = null)
	{
		newVertices[0] = new Vector3(-halfSize, -halfSize, 0);
		newVertices[1] = new Vector3(-halfSize, halfSize, 0);
		newVertices[2] = new Vector3(halfSize, halfSize, 0);
		newVertices[3] = new Vector3(halfSize, -halfSize, 0);

		// uvRect holds the origin (x, y), the width z and the height w in UV space; (0.5, 0, 0.5,
		// 0.5) maps the corners to (0.5,0), (0.5,0.5), (1,0.5), (1,0), which is the lower-right
		// quarter of the texture.
		if(uvRect != null)
		{
			newUV[0] = new Vector2(uvRect.x, uvRect.y);
			newUV[1] = new Vector2(uvRect.x, uvRect.y + uvRect.w);
			newUV[2] = new Vector2(uvRect.x + uvRect.z, uvRect.y + uvRect.w); 
			newUV[3] = new Vector2(uvRect.x + uvRect.z, uvRect.y);
		}
		else
		{
			// Without uvRect the whole texture is used, each UV corner matching its vertex corner:
			// bottom-left (0,0) through bottom-right (1,0).
			newUV[0] = new Vector2(0f, 0f);
			newUV[1] = new Vector2(0f, 1f);
			newUV[2] = new Vector2(1f, 1f); 
			newUV[3] = new Vector2(1f, 0f);
		}

		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices;
		tmpMesh.uv = newUV;
		tmpMesh.triangles = newTriangles;

		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;

		// Renderer.material gives this renderer its own material instance, so the shader, texture
		// and color set here affect only this quad.
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.material.shader = GUILibObjectPlugin.currentGUIShader;
		tmpR.material.mainTexture = texture;
		tmpR.material.color = color;
	
		return tmpGO;
	}

	/// <summary>
	/// Same square as the Texture form, but the given material is assigned as sharedMaterial, so
	/// edits to that material show on every quad using it; the static color is not applied.
	/// </summary>
	public static GameObject Create(float halfSize = 1f, Material material = null, Float4 uvRect = null)
	{
		newVertices[0] = new Vector3(-halfSize, -halfSize, 0);
		newVertices[1] = new Vector3(-halfSize, halfSize, 0);
		newVertices[2] = new Vector3(halfSize, halfSize, 0);
		newVertices[3] = new Vector3(halfSize, -halfSize, 0);
		
		if(uvRect != null)
		{
			newUV[0] = new Vector2(uvRect.x, uvRect.y);
			newUV[1] = new Vector2(uvRect.x, uvRect.y + uvRect.w);
			newUV[2] = new Vector2(uvRect.x + uvRect.z, uvRect.y + uvRect.w); 
			newUV[3] = new Vector2(uvRect.x + uvRect.z, uvRect.y);
		}
		else
		{
			newUV[0] = new Vector2(0f, 0f);
			newUV[1] = new Vector2(0f, 1f);
			newUV[2] = new Vector2(1f, 1f); 
			newUV[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices;
		tmpMesh.uv = newUV;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
	
		return tmpGO;
	}

	/// <summary>
	/// Takes a raw UV array instead of a rectangle; a null array becomes the full 0 to 1 mapping.
	/// </summary>
	public static GameObject Create(float halfSize, Material material, Vector2[] uv)
	{
		tmpMesh = new Mesh();
		if(uv == null)
		{
			uv = new Vector2[]{
				new Vector2(0f, 0f),
				new Vector2(0f, 1f),
				new Vector2(1f, 1f),
				new Vector2(1f, 0f)
			};
		}
		// With six UVs the mesh gets six unshared vertices forming triangles (bottom-left,
		// top-left, bottom-right) and (bottom-right, top-left, top-right), and uv[i] belongs to
		// vertex i.
		if(uv.Length == 6)
		{
			tmpMesh.vertices = new Vector3[] {
				new Vector3(-halfSize, -halfSize, 0),
				new Vector3(-halfSize, halfSize, 0),
				new Vector3(halfSize, -halfSize, 0),
				
				new Vector3(halfSize, -halfSize, 0),
				new Vector3(-halfSize, halfSize, 0),
				new Vector3(halfSize, halfSize, 0)
			};
			tmpMesh.uv = uv;
			tmpMesh.triangles = new int[] {0, 1, 2, 3, 4, 5};
		}
		else
		{
			// Any other length goes to the four-corner quad with uv unchanged, so it should then
			// hold four entries, one per corner.
			newVertices[0] = new Vector3(-halfSize, -halfSize, 0);
			newVertices[1] = new Vector3(-halfSize, halfSize, 0);
			newVertices[2] = new Vector3(halfSize, halfSize, 0);
			newVertices[3] = new Vector3(halfSize, -halfSize, 0);

			tmpMesh.vertices = newVertices;
			tmpMesh.uv = uv;
			tmpMesh.triangles = newTriangles;
		}
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
	
		return tmpGO;
	}

	/// <summary>
	/// Rectangle of size 2*halfWidth by 2*halfHeight; the default 0X0040 is 64, which picks the
	/// XY-plane case.
	/// </summary>
	public static GameObject Create(float halfWidth, float halfHeight, Texture texture = null, Float4 uvRect = null, int facingDirection = 0X0040)
	{
		// A value that matches no case leaves newVertices as the previous call left it.
		switch(facingDirection)
		{
			// Lies in the XZ plane at y = 0, with width along X and height along Z.
			case BSGlobal.directionXpositiveAs8:
				newVertices[0] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[1] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[2] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[3] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			// Same corners as the case above but in reverse index order, which flips the winding
			// so the other side is the front face.
			case BSGlobal.directionXnegativeAs16:
				newVertices[3] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[2] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[1] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[0] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			// Same layout as the square overloads: XY plane at z = 0.
			case BSGlobal.directionYpositiveAs64:
				newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[1] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[2] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[3] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			case BSGlobal.directionYnegativeAs32:
				newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[2] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[1] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[0] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			// Lies in the YZ plane at x = 0, with width along Z; here the positive case uses
			// reversed order and the negative case forward order.
			case BSGlobal.directionZpositiveAs4:
				newVertices[3] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, halfWidth);
				newVertices[0] = new Vector3(0, -halfHeight, halfWidth);
				break;
			case BSGlobal.directionZnegativeAs2:
				newVertices[0] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, halfWidth);
				newVertices[3] = new Vector3(0, -halfHeight, halfWidth);
				break;
		}

		if(uvRect != null)
		{
			newUV[0] = new Vector2(uvRect.x, uvRect.y);
			newUV[1] = new Vector2(uvRect.x, uvRect.y + uvRect.w);
			newUV[2] = new Vector2(uvRect.x + uvRect.z, uvRect.y + uvRect.w); 
			newUV[3] = new Vector2(uvRect.x + uvRect.z, uvRect.y);
		}
		else
		{
			newUV[0] = new Vector2(0f, 0f);
			newUV[1] = new Vector2(0f, 1f);
			newUV[2] = new Vector2(1f, 1f); 
			newUV[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices;
		tmpMesh.uv = newUV;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.material.shader = GUILibObjectPlugin.currentGUIShader;
		tmpR.material.mainTexture = texture;
		tmpR.material.color = color;
		
		return tmpGO;
	}

	/// <summary>
	/// Same placement and UV rules as the Texture rectangle above, but assigns the material as
	/// sharedMaterial and skips color and shader.
	/// </summary>
	public static GameObject Create(float halfWidth, float halfHeight, Material material = null, Float4 uvRect = null, int facingDirection = 0X0040)
	{
		switch(facingDirection)
		{
			case BSGlobal.directionXpositiveAs8:
				newVertices[0] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[1] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[2] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[3] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			case BSGlobal.directionXnegativeAs16:
				newVertices[3] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[2] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[1] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[0] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			case BSGlobal.directionYpositiveAs64:
				newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[1] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[2] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[3] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			case BSGlobal.directionYnegativeAs32:
				newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[2] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[1] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[0] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			case BSGlobal.directionZpositiveAs4:
				newVertices[3] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, halfWidth);
				newVertices[0] = new Vector3(0, -halfHeight, halfWidth);
				break;
			case BSGlobal.directionZnegativeAs2:
				newVertices[0] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, halfWidth);
				newVertices[3] = new Vector3(0, -halfHeight, halfWidth);
				break;
		}
		
		if(uvRect != null)
		{
			newUV[0] = new Vector2(uvRect.x, uvRect.y);
			newUV[1] = new Vector2(uvRect.x, uvRect.y + uvRect.w);
			newUV[2] = new Vector2(uvRect.x + uvRect.z, uvRect.y + uvRect.w); 
			newUV[3] = new Vector2(uvRect.x + uvRect.z, uvRect.y);
		}
		else
		{
			newUV[0] = new Vector2(0f, 0f);
			newUV[1] = new Vector2(0f, 1f);
			newUV[2] = new Vector2(1f, 1f); 
			newUV[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices;
		tmpMesh.uv = newUV;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
		
		return tmpGO;
	}

	/// <summary>
	/// The form that names the last value layer (AutoMoveGemShapeHandler): 64 is no GameObject layer
	/// (those end at 31) but BSGlobal.directionYpositiveAs64, so it is the facing direction.
	/// </summary>
	public static GameObject Create(float halfWidth, float halfHeight, Material material, int layer)
	{
		return Create(halfWidth, halfHeight, material, (Float4)null, layer);
	}

	/// <summary>
	/// Same facing cases as above, but uv is assigned as given, so it should hold four entries
	/// matching the corners 0 to 3.
	/// </summary>
	public static GameObject Create(float halfWidth, float halfHeight, Material material, Vector2[] uv, int facingDirection = 0X0040)
	{		
		switch(facingDirection)
		{
			case BSGlobal.directionYpositiveAs64:
				newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[1] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[2] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[3] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			case BSGlobal.directionYnegativeAs32:
				newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0);
				newVertices[2] = new Vector3(-halfWidth, halfHeight, 0);
				newVertices[1] = new Vector3(halfWidth, halfHeight, 0);
				newVertices[0] = new Vector3(halfWidth, -halfHeight, 0);
				break;
			case BSGlobal.directionXpositiveAs8:
				newVertices[0] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[1] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[2] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[3] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			case BSGlobal.directionXnegativeAs16:
				newVertices[3] = new Vector3(-halfWidth, 0, -halfHeight);
				newVertices[2] = new Vector3(-halfWidth, 0, halfHeight);
				newVertices[1] = new Vector3(halfWidth, 0, halfHeight);
				newVertices[0] = new Vector3(halfWidth, 0, -halfHeight);
				break;
			case BSGlobal.directionZpositiveAs4:
				newVertices[3] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, halfWidth);
				newVertices[0] = new Vector3(0, -halfHeight, halfWidth);
				break;
			case BSGlobal.directionZnegativeAs2:
				newVertices[0] = new Vector3(0, -halfHeight, -halfWidth);
				newVertices[1] = new Vector3(0, halfHeight, -halfWidth);
				newVertices[2] = new Vector3(0, halfHeight, halfWidth);
				newVertices[3] = new Vector3(0, -halfHeight, halfWidth);
				break;
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices;
		tmpMesh.uv = uv;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
		
		return tmpGO;
	}

	/// <summary>
	/// Takes the corners directly; only vertices[0..3] are read, so the array needs at least four
	/// entries, listed around the quad to suit newTriangles.
	/// </summary>
	public static GameObject Create(Vector3[] vertices, Texture texture = null, Vector2[] uv = null)
	{
		// Copies into new arrays rather than the static buffers, so any entries past the fourth
		// never reach the mesh.
		Vector3[] tmpVer = new Vector3 [4];
		for(int i = 0; i < 4; i++)
		{
			tmpVer[i] = vertices[i];
		}
		
		Vector2[] tmpUV = new Vector2 [4];
		
		// If a uv array is given, it too needs at least four entries.
		if(uv != null)
		{
			for(int i = 0; i < 4; i++)
			{
				tmpUV[i] = uv[i];
			}
		}
		else
		{
			tmpUV[0] = new Vector2(0f, 0f);
			tmpUV[1] = new Vector2(0f, 1f);
			tmpUV[2] = new Vector2(1f, 1f); 
			tmpUV[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = tmpVer;
		tmpMesh.uv = tmpUV;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.material.shader = GUILibObjectPlugin.currentGUIShader;
		tmpR.material.mainTexture = texture;
		tmpR.material.color = color;
		
		return tmpGO;
	}

	/// <summary>
	/// Same copying as the Texture form above, with the material assigned as sharedMaterial.
	/// </summary>
	public static GameObject Create(Vector3[] vertices, Material material = null, Vector2[] uv = null)
	{
		Vector3[] tmpVer = new Vector3 [4];
		for(int i = 0; i < 4; i++)
		{
			tmpVer[i] = vertices[i];
		}
		
		Vector2[] tmpUV = new Vector2 [4];
		
		if(uv != null)
		{
			for(int i = 0; i < 4; i++)
			{
				tmpUV[i] = uv[i];
			}
		}
		else
		{
			tmpUV[0] = new Vector2(0f, 0f);
			tmpUV[1] = new Vector2(0f, 1f);
			tmpUV[2] = new Vector2(1f, 1f); 
			tmpUV[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = tmpVer;
		tmpMesh.uv = tmpUV;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
				
		return tmpGO;
	}
}
