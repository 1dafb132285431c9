/*
 * Builds quad GameObjects. Each Create overload fills corner positions and UVs, wraps them in a
 * new Mesh and attaches it to a new GameObject through a MeshFilter and a MeshRenderer. The
 * fixed-layout overloads write into shared static buffers, while the overloads that take a vertex
 * array copy into fresh local arrays. Overloads taking a Texture build the renderer's material
 * from the static color and GUILibObject.currentGUIShader; overloads taking a Material assign it
 * unchanged as the shared material. After any call, tmpGO, tmpR and tmpMesh refer to what that
 * call just built.
 */
using UnityEngine;

public class CreateRect
{
	/// <summary>
	/// Every Create call overwrites this field, tmpR and tmpMesh, so each one holds the most
	/// recently built object until the next call.
	/// </summary>
	public static GameObject tmpGO;
	public static Renderer tmpR;
	public static Mesh tmpMesh;

	/// <summary>
	/// Only the overloads that take a Texture apply this tint, and they read it at build time, so
	/// set it before calling them.
	/// </summary>
	public static Color color = Color.white;
	/// <summary>
	/// Scratch buffers for corners and UVs, shared by the fixed-layout overloads and refilled on
	/// each call; their four entries match the four indices used by newTriangles.
	/// </summary>
	protected static Vector3[] newVertices = new Vector3[4];
	protected static Vector2[] newUV = new Vector2[4];
	/// <summary>
	/// Splits the quad into triangles (0,1,2) and (0,2,3). With the default corner order
	/// bottom-left, top-left, top-right, bottom-right, both triangles wind clockwise as seen from
	/// negative Z.
	/// </summary>
	protected static int[] newTriangles = new int[] { 0, 1, 2, 0, 2, 3 };

	/// <summary>
	/// Builds a square of side 2*halfSize centred on the origin in the XY plane; for example,
	/// halfSize 0.5 puts the corners at ±0.5. A call that passes only halfSize also matches the
	/// Material overload, so pass a typed texture.
	/// </summary>
	public static GameObject Create (float halfSize = 1.0F, Texture texture = null, Float4 uvRect = null)
	{
		newVertices[0] = new Vector3(-halfSize, -halfSize, 0f);
		newVertices[1] = new Vector3(-halfSize, halfSize, 0f);
		newVertices[2] = new Vector3(halfSize, halfSize, 0f);
		newVertices[3] = new Vector3(halfSize, -halfSize, 0f);

		// uvRect is read as an origin (x, y) with width z and height w, assigned to the corners in
		// vertex order. For example, (0.5, 0, 0.5, 0.5) gives (0.5,0), (0.5,0.5), (1,0.5), (1,0),
		// which is the lower-right quarter of the texture.
		if(uvRect!=null){
			newUV[0] = new Vector2(uvRect.x,uvRect.y);
			newUV[1] = new Vector2(uvRect.x,uvRect.y+uvRect.w);
			newUV[2] = new Vector2(uvRect.x+uvRect.z,uvRect.y+uvRect.w);
			newUV[3] = new Vector2(uvRect.x+uvRect.z,uvRect.y);
		}
		else{
			// With no uvRect, the whole texture is mapped corner for corner.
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
		// Reading tmpR.material gives this renderer its own material instance, so the texture,
		// shader and tint set here affect only this quad.
		tmpR.material.mainTexture = texture;
		tmpR.material.shader = GUILibObject.currentGUIShader;
		tmpR.material.color = color;
		return tmpGO;
	}
	
	/// <summary>
	/// Builds the same square as above, but assigns the material as sharedMaterial, so later edits
	/// to it show on every quad built with it; the static color is not applied.
	/// </summary>
	public static GameObject Create (float halfSize = 1.0F, Material material = null, Float4 uvRect = null)
	{
		newVertices[0] = new Vector3(-halfSize, -halfSize, 0f);
		newVertices[1] = new Vector3(-halfSize, halfSize, 0f);
		newVertices[2] = new Vector3(halfSize, halfSize, 0f);
		newVertices[3] = new Vector3(halfSize, -halfSize, 0f);

		if(uvRect!=null){
			newUV[0] = new Vector2(uvRect.x,uvRect.y);
			newUV[1] = new Vector2(uvRect.x,uvRect.y+uvRect.w);
			newUV[2] = new Vector2(uvRect.x+uvRect.z,uvRect.y+uvRect.w);
			newUV[3] = new Vector2(uvRect.x+uvRect.z,uvRect.y);
		}
		else{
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
	/// Takes raw UVs instead of a rectangle; a null array becomes the full-texture mapping.
	/// </summary>
	public static GameObject Create (float halfSize, Material material, Vector2[] uv)
	{
		tmpMesh = new Mesh();
		if(uv==null){
			uv = new Vector2[]{ new Vector2(0f, 0f),new Vector2(0f, 1f),new Vector2(1f, 1f),new Vector2(1f, 0f)};
		}
		// Six UVs switch to an unindexed layout of two separate triangles, (-h,-h),(-h,h),(h,-h)
		// and (h,-h),(-h,h),(h,h), which wind the same way as the four-corner quad; uv entries 0-2
		// and 3-5 pair with those corners in that order.
		if(uv.Length==6){
			tmpMesh.vertices = new Vector3 [] {
				new Vector3(-halfSize, -halfSize, 0f),
				new Vector3(-halfSize, halfSize, 0f),
				new Vector3(halfSize, -halfSize,0f),
				new Vector3(halfSize, -halfSize, 0f),
				new Vector3(-halfSize, halfSize, 0f),
				new Vector3(halfSize, halfSize,0f)
			};
			tmpMesh.uv = uv;
			tmpMesh.triangles = new int[] { 0, 1, 2, 3,4,5 };
		}
		else{
			// Any other length is paired with four corners, so uv needs four entries here to match
			// the vertex count.
			newVertices[0] = new Vector3(-halfSize, -halfSize, 0f);
			newVertices[1] = new Vector3(-halfSize, halfSize, 0f);
			newVertices[2] = new Vector3(halfSize, halfSize, 0f);
			newVertices[3] = new Vector3(halfSize, -halfSize, 0f);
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
	/// Builds a rectangle of 2*halfWidth by 2*halfHeight, centred on the origin, in the plane
	/// chosen by facingDirection; the material is set up as in the texture square overload.
	/// </summary>
	public static GameObject Create (float halfWidth, float halfHeight, Texture texture = null, Float4 uvRect = null, int facingDirection = HorizonOrVertical.VERTICAL_XY)
	{
		// Cases that fill the indices in descending order (HORIZONTAL_XZ, VERTICAL_XY_INVERT,
		// VERTICAL_YZ_INVERT) reverse the winding. That quad faces the opposite way, and UV (0,0)
		// still lands bottom-left as seen from its visible side. A value that matches no case
		// leaves the previous call's corners in newVertices.
		switch(facingDirection){
		case HorizonOrVertical.HORIZONTAL_XZ_INVERT:
			newVertices[0] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[1] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[2] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[3] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.HORIZONTAL_XZ:
			newVertices[3] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[2] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[1] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[0] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.VERTICAL_XY://默认
			newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[1] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[2] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[3] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.VERTICAL_XY_INVERT:
			newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[2] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[1] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[0] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.VERTICAL_YZ_INVERT:
			newVertices[3] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[0] = new Vector3(0f, -halfHeight,halfWidth);
			break;
		case HorizonOrVertical.VERTICAL_YZ:
			newVertices[0] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[3] = new Vector3(0f, -halfHeight,halfWidth);
			break;
		}


		if(uvRect!=null){
			newUV[0] = new Vector2(uvRect.x,uvRect.y);
			newUV[1] = new Vector2(uvRect.x,uvRect.y+uvRect.w);
			newUV[2] = new Vector2(uvRect.x+uvRect.z,uvRect.y+uvRect.w);
			newUV[3] = new Vector2(uvRect.x+uvRect.z,uvRect.y);
		}
		else{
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
		tmpR.material.mainTexture = texture;
		tmpR.material.shader = GUILibObject.currentGUIShader;
		tmpR.material.color = color;
		return tmpGO;
	}
	
	/// <summary>
	/// Material counterpart of the overload above, with the same corners and UVs; the material is
	/// assigned as sharedMaterial and no tint is applied.
	/// </summary>
	public static GameObject Create (float halfWidth, float halfHeight, Material material = null, Float4 uvRect = null, int facingDirection = HorizonOrVertical.VERTICAL_XY)
	{
		switch(facingDirection){
		case HorizonOrVertical.HORIZONTAL_XZ_INVERT:
			newVertices[0] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[1] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[2] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[3] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.HORIZONTAL_XZ:
			newVertices[3] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[2] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[1] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[0] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.VERTICAL_XY://默认
			newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[1] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[2] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[3] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.VERTICAL_XY_INVERT:
			newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[2] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[1] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[0] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.VERTICAL_YZ_INVERT:
			newVertices[3] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[0] = new Vector3(0f, -halfHeight,halfWidth);
			break;
		case HorizonOrVertical.VERTICAL_YZ:
			newVertices[0] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[3] = new Vector3(0f, -halfHeight,halfWidth);
			break;
		}

		if(uvRect!=null){
			newUV[0] = new Vector2(uvRect.x,uvRect.y);
			newUV[1] = new Vector2(uvRect.x,uvRect.y+uvRect.w);
			newUV[2] = new Vector2(uvRect.x+uvRect.z,uvRect.y+uvRect.w);
			newUV[3] = new Vector2(uvRect.x+uvRect.z,uvRect.y);
		}
		else{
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
	/// The UVs are used directly, with no null check and without passing through newUV; uv must
	/// hold four entries in corner order.
	/// </summary>
	public static GameObject Create (float halfWidth, float halfHeight, Material material, Vector2[] uv, int facingDirection = HorizonOrVertical.VERTICAL_XY)
	{
		switch(facingDirection){
		case HorizonOrVertical.VERTICAL_XY://默认
			newVertices[0] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[1] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[2] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[3] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.VERTICAL_XY_INVERT:
			newVertices[3] = new Vector3(-halfWidth, -halfHeight, 0f);
			newVertices[2] = new Vector3(-halfWidth, halfHeight, 0f);
			newVertices[1] = new Vector3(halfWidth, halfHeight, 0f);
			newVertices[0] = new Vector3(halfWidth, -halfHeight, 0f);
			break;
		case HorizonOrVertical.HORIZONTAL_XZ_INVERT:
			newVertices[0] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[1] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[2] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[3] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.HORIZONTAL_XZ:
			newVertices[3] = new Vector3(-halfWidth, 0f,-halfHeight);
			newVertices[2] = new Vector3(-halfWidth, 0f, halfHeight);
			newVertices[1] = new Vector3(halfWidth, 0f, halfHeight);
			newVertices[0] = new Vector3(halfWidth, 0f,-halfHeight);
			break;
		case HorizonOrVertical.VERTICAL_YZ_INVERT:
			newVertices[3] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[0] = new Vector3(0f, -halfHeight,halfWidth);
			break;
		case HorizonOrVertical.VERTICAL_YZ:
			newVertices[0] = new Vector3(0f, -halfHeight, -halfWidth);
			newVertices[1] = new Vector3(0f, halfHeight, -halfWidth);
			newVertices[2] = new Vector3(0f, halfHeight, halfWidth);
			newVertices[3] = new Vector3(0f, -halfHeight,halfWidth);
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
	/// Copies the first four supplied corners into a fresh array, leaving the shared buffers
	/// untouched. vertices needs at least four entries, and any extra ones are ignored. List the
	/// corners bottom-left, top-left, top-right, bottom-right so that they wind like the other
	/// quads.
	/// </summary>
	public static GameObject Create (Vector3[] vertices, Texture texture = null, Vector2[] uv = null)
	{
		Vector3[] newVertices2 = new Vector3[4];
		for(int i = 0; i < 4; ++i){
			newVertices2[i] = vertices[i];
		}

		Vector2[] newUV2 = new Vector2[4];

		// A supplied uv array also needs at least four entries, which pair index for index with
		// the corners.
		if(uv!=null){
			for(int i = 0; i < 4; ++i){
				newUV2[i] = uv[i];
			}
		}
		else{
			newUV2[0] = new Vector2(0f, 0f);
			newUV2[1] = new Vector2(0f, 1f);
			newUV2[2] = new Vector2(1f, 1f);
			newUV2[3] = new Vector2(1f, 0f);
		}

		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices2;
		tmpMesh.uv = newUV2;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.material.mainTexture = texture;
		tmpR.material.shader = GUILibObject.currentGUIShader;
		tmpR.material.color = color;
		return tmpGO;
	}
	
	/// <summary>
	/// Material counterpart of the overload above, with the same four-entry copies; the material is
	/// assigned as sharedMaterial and the static color is not applied.
	/// </summary>
	public static GameObject Create (Vector3[] vertices, Material material = null, Vector2[] uv = null, int a = 0)
	{
		Vector3[] newVertices2 = new Vector3[4];
		for(int i = 0; i < 4; ++i){
			newVertices2[i] = vertices[i];
		}
		
		Vector2[] newUV2 = new Vector2[4];
		
		if(uv!=null){
			for(int i = 0; i < 4; ++i){
				newUV2[i] = uv[i];
			}
		}
		else{
			newUV2[0] = new Vector2(0f, 0f);
			newUV2[1] = new Vector2(0f, 1f);
			newUV2[2] = new Vector2(1f, 1f);
			newUV2[3] = new Vector2(1f, 0f);
		}
		
		tmpMesh = new Mesh();
		tmpMesh.vertices = newVertices2;
		tmpMesh.uv = newUV2;
		tmpMesh.triangles = newTriangles;
		
		tmpGO = new GameObject();
		tmpGO.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
		tmpR = tmpGO.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = material;
		
		return tmpGO;
	}
}
