/*
 * Splits, trims, re-pivots, rotates and recolours Unity meshes, most of them four-corner quads
 * whose vertices run bottom-left (0), top-left (1), top-right (2), bottom-right (3). The Split
 * methods read a quad's corner positions and UVs, build a grid of points with matching UVs, and
 * hand each cell to CreateRect.Create to make a separate piece placed at the source's position.
 * TrimMesh cuts a quad into four triangles per grid cell as MeshInfo entries, samples the
 * texture's alpha to set each entry's toBeUsed flag, then packs the kept triangles into one new
 * mesh. The other static methods read a mesh's arrays, change them, and assign them back.
 */
using UnityEngine;

public class ModifyMesh : MonoBehaviour {
	/// <summary>
	/// One mesh fragment with its own vertices, UVs and triangle indices that start at 0; TrimMesh
	/// makes each one a single triangle.
	/// </summary>
	public class MeshInfo{
		public Vector3[] vertices;
		public Vector2[] uvs;
		public int[] triangles;
		/// <summary>
		/// Starts true; TrimMesh overwrites it from texture sampling, and
		/// CreateMeshWithFixedLengthContent copies only entries where it is set.
		/// </summary>
		public bool toBeUsed = true;
		
		static int numOfTrue = 0;
		
		/// <summary>
		/// Every entry must have as many vertices and triangle indices as entry 0, because the
		/// output arrays are sized from it. An empty array throws IndexOutOfRangeException on
		/// meshInfo[0]. If no entry is used, the result has empty arrays.
		/// </summary>
		public static Mesh CreateMeshWithFixedLengthContent(MeshInfo[] meshInfo){
			// First pass only counts used entries, so the arrays can be allocated once at their
			// exact size.
			int count = 0;
			for(int i = 0 ; i < meshInfo.Length ; i++){
				if(meshInfo[i].toBeUsed)
					count++;
			}
			
			Vector3[] vertices = new Vector3[count * meshInfo[0].vertices.Length];
			Vector2[] uvs = new Vector2[vertices.Length];
			int[] triangles = new int[count * meshInfo[0].triangles.Length];
			
			// From here count is the number of vertices already written, which is also the index
			// offset for the next entry's triangles.
			count = 0;
			int triangleIndex = 0;
			for(int j = 0 ; j < meshInfo.Length ; j++){
				if(meshInfo[j].toBeUsed){
					// Triangles are copied before this entry's vertices so count still holds the
					// offset. Example: two used three-vertex entries, each with {0,1,2}; the
					// second becomes {3,4,5} and its vertices land in slots 3 to 5.
					for(int t = 0 ; t < meshInfo[j].triangles.Length ; t++){
						triangles[triangleIndex] = meshInfo[j].triangles[t] + count;
						triangleIndex++;
					}
					for(int k = 0 ; k < meshInfo[j].vertices.Length ; k++){
						vertices[count] = meshInfo[j].vertices[k];
						uvs[count] = meshInfo[j].uvs[k];
						count++;
					}
				}
			} 
			
			return new Mesh{
				vertices = vertices,
				uv = uvs,
				triangles = triangles
			};
		}
		
		/// <summary>
		/// Treats the array as a square grid of cells with four triangles each, in TrimMesh's order
		/// (top, bottom, left, right), cell index (j * n + i) * 4. It sorts the triangles into four
		/// groups, cut by the grid's two diagonals, then asks HaveToBeDiscardMeshInfo about each
		/// group.
		/// </summary>
		public static void CombineMesh(MeshInfo[] meshInfo){
			// Length / 4 is an integer division before the square root. 64 entries give 16 cells,
			// so n = 4. A count that is not a perfect square is cut down, and later cells are not
			// visited.
			int squareRootLength = (int)Mathf.Sqrt(meshInfo.Length / 4);
			
			bool bToBeDiscard = true;
			bool cToBeDiscard = true;
			bool dToBeDiscard = true;
			bool eToBeDiscard = true;
			
			// Each group array holds up to one slot per cell. Slots that no cell fills stay null.
			MeshInfo[] bSideMeshInfo = new MeshInfo[meshInfo.Length / 4];
			MeshInfo[] cSideMeshInfo = new MeshInfo[meshInfo.Length / 4];
			MeshInfo[] dSideMeshInfo = new MeshInfo[meshInfo.Length / 4];
			MeshInfo[] eSideMeshInfo = new MeshInfo[meshInfo.Length / 4];
			int aIndex = 0, bIndex = 0, cIndex = 0, dIndex = 0, top = 0;
			for(int i = 0 ; i < squareRootLength ; i++){
				for(int j = 0 ; j < squareRootLength ; j++){
					// A cell on either diagonal is shared: two of its triangles go to one group
					// and two to another. Which pair goes where depends on whether i lies in the
					// lower half (i < n / 2). For odd n the centre cell meets both tests and takes
					// the i == j branch.
					if(i == j || squareRootLength - i - 1 == j){
						if(i == j){
							if(i < squareRootLength / 2){
								bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4];
								bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
								
								dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
								dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
							} 
							else{
								cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
								cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
								
								eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4];
								eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
							}
						}
						else{
							if(i < squareRootLength / 2){
								bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4];
								bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
								
								dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
								dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
							} 
							else{
								cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
								cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
								
								eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4];
								eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
							}
						}
					}
					else if(i > j && squareRootLength - i - 1 > j){
						// A cell strictly inside one of the four wedges between the diagonals
						// gives all four triangles to that wedge's group. The order within the
						// group differs per wedge.
						bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4];
						bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
						bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
						bSideMeshInfo[aIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
					}
					else if(i < j && squareRootLength - i - 1 > j){
						cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
						cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
						cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4];
						cSideMeshInfo[bIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
					}
					else if(i > j && squareRootLength - i - 1 < j){
						dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4];
						dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
						dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
						dSideMeshInfo[cIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
					}
					else if(i < j && squareRootLength - i - 1 < j){
						eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 2];
						eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 1];
						eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4];
						eSideMeshInfo[dIndex++] = meshInfo[(j * squareRootLength + i) * 4 + 3];
					}
				}
			}
			
			bToBeDiscard = HaveToBeDiscardMeshInfo(bSideMeshInfo);
			cToBeDiscard = HaveToBeDiscardMeshInfo(cSideMeshInfo);
			dToBeDiscard = HaveToBeDiscardMeshInfo(dSideMeshInfo);
			eToBeDiscard = HaveToBeDiscardMeshInfo(eSideMeshInfo);
		}
		
		/// <summary>
		/// Returns true as soon as any entry is marked unused, and false if all are used. A null
		/// slot in the array throws NullReferenceException.
		/// </summary>
		static bool HaveToBeDiscardMeshInfo(MeshInfo[] meshInfo){
			for(int i = 0 ; i < meshInfo.Length ; i++){
				if(!meshInfo[i].toBeUsed)
					return true;
			}
			return false;
		}
		
		public void PrepareReadColor(){
		}
		
		/// <summary>
		/// Maps each UV to a pixel by rounding u * width and v * height, clamped to the last column
		/// and row, and reads row-major index x + y * width. Example: width 64, u = 1.0 rounds to
		/// 64 and is clamped to 63. Returns true at the first vertex whose pixel has alpha 0.
		/// </summary>
		public bool haveVerticesPosTransparent(Color32[] pixels, int texWidth, int texHeight){
			for(int i = 0 ; i < uvs.Length ; i++){
				if(pixels[Mathf.Min((int)Mathf.Round(texWidth * uvs[i].x), texWidth - 1) + 
					Mathf.Min((int)Mathf.Round(texHeight * uvs[i].y), texHeight - 1) * texWidth].a == 0)
					return true;
			}
			return false;
		}
		
		public bool haveVerticesPosNotTransparent(Color32[] pixels, int texWidth, int texHeight){
			for(int i = 0 ; i < uvs.Length ; i++){
				// Column is u * width truncated. Row is v * height truncated minus one, floored at
				// 0. Example: height 64, v = 0.5 gives row 31. An index past the end is pulled
				// back to the last pixel.
				int index = (int)(texWidth * uvs[i].x) + texWidth * ((int)Mathf.Max(texHeight * uvs[i].y) - 1 < 0 ? 0 : (int)Mathf.Max(texHeight * uvs[i].y) - 1);
				if(index >= pixels.Length)
					index = pixels.Length - 1;
				// Returns true when a sampled pixel is near white, with each of r, g and b at
				// least 240.
				if(pixels[index].r > 240-1 && 
					pixels[index].g > 240-1 && 
					pixels[index].b > 240-1){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Samples with GetPixelBilinear, so the texture must be readable. Returns true if any
		/// vertex UV has alpha at or below the cutoff. Only when every vertex passes is the
		/// centroid of the UVs also tested.
		/// </summary>
		public bool haveVerticesPosTransparent(Texture2D tex, float alphaCutoff = 0.0f){
			Vector2 center = Vector2.zero;
			for(int i = 0 ; i < uvs.Length ; i++){
				if(tex.GetPixelBilinear(uvs[i].x, uvs[i].y).a <= alphaCutoff)
					return true;
				center += uvs[i];
			}
			// For a triangle the centroid lies inside it, so a transparent hole between opaque
			// corners is still caught.
			center /= uvs.Length;
			if(tex.GetPixelBilinear(center.x, center.y).a <= alphaCutoff)
				return true;
			return false;
		}
		
		/// <summary>
		/// Mirrors the method above: returns true as soon as a vertex UV, or failing that the UV
		/// centroid, has alpha above the cutoff.
		/// </summary>
		public bool haveVerticesPosNotTransparent(Texture2D tex, float alphaCutoff = 0.0f){
			Vector2 center = Vector2.zero;
			for(int i = 0 ; i < uvs.Length ; i++){
				if(tex.GetPixelBilinear(uvs[i].x, uvs[i].y).a > alphaCutoff)
					return true;
				center += uvs[i];
			}
			center /= uvs.Length;
			if(tex.GetPixelBilinear(center.x, center.y).a > alphaCutoff)
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// Cuts a quad into four quads that meet at one random interior point and at one random point
	/// on each edge. UVs are moved by the same fractions so the texture stays continuous across the
	/// pieces.
	/// </summary>
	public static Transform[] Split(Transform t){
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Texture tex = t.renderer.material.mainTexture;
		float topPos = mesh.vertices[2].y;
		float botPos = mesh.vertices[0].y;
		float leftPos = mesh.vertices[0].x;
		float rightPos = mesh.vertices[2].x;
		float xLength = rightPos - leftPos;
		float yLength = topPos - botPos;
		
		float topUV = mesh.uv[2].y;
		float botUV = mesh.uv[0].y;
		float leftUV = mesh.uv[0].x;
		float rightUV = mesh.uv[2].x;
		float uvXLength = rightUV - leftUV;
		float uvYLength = topUV - botUV;
		
		// The random factors lie in -0.3 to 0.3 of the quad's size, so each split point stays
		// within 30% of the middle.
		float xRandom = Random.Range(-0.3f, 0.3f);
		float yRandom = Random.Range(-0.3f, 0.3f);
		// The position is measured from the local origin and the UV from zero plus half the UV
		// span. Example: r = 0.1 with a UV width of 1 gives x = 0.1 * xLength and u = 0.6. The two
		// line up for a quad centred on its origin whose UVs start at 0.
		Vector3 innerPos1 = new Vector3(xLength * xRandom, yLength * yRandom, -1);
		Vector2 innerUV1 = new Vector2(uvXLength * xRandom + uvXLength / 2, uvYLength * yRandom + uvYLength / 2);
		xRandom = Random.Range(-0.3f, 0.3f);
		// Edge points keep the edge's fixed coordinate (here topPos and topUV) and randomise only
		// along the edge, so neighbouring pieces share that edge exactly.
		Vector3 innerPos2 = new Vector3(xLength * xRandom, topPos, -1);
		Vector2 innerUV2 = new Vector2(uvXLength * xRandom + uvXLength / 2, topUV);
		xRandom = Random.Range(-0.3f, 0.3f);
		Vector3 innerPos3 = new Vector3(xLength * xRandom, botPos, -1);
		Vector2 innerUV3 = new Vector2(uvXLength * xRandom + uvXLength / 2, botUV);
		yRandom = Random.Range(-0.3f, 0.3f);
		Vector3 innerPos4 = new Vector3(leftPos, yLength * yRandom, -1);
		Vector2 innerUV4 = new Vector2(leftUV, uvYLength * yRandom + uvYLength / 2);
		yRandom = Random.Range(-0.3f, 0.3f);
		Vector3 innerPos5 = new Vector3(rightPos, yLength * yRandom, -1);
		Vector2 innerUV5 = new Vector2(rightUV, uvYLength * yRandom + uvYLength / 2);
		
		// Pieces are built bottom-left, top-left, top-right, bottom-right. Each piece lists its
		// own corners in that same order, so the source's corner convention carries over to it.
		Transform[] transforms = new Transform[4];
		GameObject rect;
		rect = CreateRect.Create(new Vector3[]{
			mesh.vertices[0],
			innerPos4,
			innerPos1,
			innerPos3
		}, tex, 
		new Vector2[]{
			mesh.uv[0],
			innerUV4,
			innerUV1,
			innerUV3
		});
		transforms[0] = rect.transform;
		rect = CreateRect.Create(new Vector3[]{
			innerPos4,
			mesh.vertices[1],
			innerPos2,
			innerPos1
		}, tex, 
		new Vector2[]{
			innerUV4,
			mesh.uv[1],
			innerUV2,
			innerUV1
		});
		transforms[1] = rect.transform;
		rect = CreateRect.Create(new Vector3[]{
			innerPos1,
			innerPos2,
			mesh.vertices[2],
			innerPos5
		}, tex, 
		new Vector2[]{
			innerUV1,
			innerUV2,
			mesh.uv[2],
			innerUV5
		});
		transforms[2] = rect.transform;
		rect = CreateRect.Create(new Vector3[]{
			innerPos3,
			innerPos1,
			innerPos5,
			mesh.vertices[3]
		}, tex, 
		new Vector2[]{
			innerUV3,
			innerUV1,
			innerUV5,
			mesh.uv[3]
		});
		transforms[3] = rect.transform;
		// The pieces' vertices are in the source's local coordinates, so giving them the source's
		// world position puts them over the original.
		for(int i = 0 ; i < 4 ; i++){
			transforms[i].position = t.position;
		}
		return transforms;
	}
	
	/// <summary>
	/// Cuts a quad into numRow by numCol jittered cells, each made into its own object. With a
	/// material, CreateRect.Create gets the material; otherwise it gets the source's main texture.
	/// </summary>
	public static Transform[] Split(Transform t, int numRow, int numCol, Material material = null, Float4 uv = null, float zOffset = -1){
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		float topPos = mesh.vertices[2].y;
		float botPos = mesh.vertices[0].y;
		float leftPos = mesh.vertices[0].x;
		float rightPos = mesh.vertices[2].x;
		float xLength = rightPos - leftPos;
		float yLength = topPos - botPos;
		
		float topUV;
		float botUV;
		float leftUV;
		float rightUV;
		// A Float4 replaces the mesh's UVs as x, y for the lower-left corner and z, w for width
		// and height. Example: (0.5, 0, 0.25, 0.5) gives u from 0.5 to 0.75 and v from 0 to 0.5.
		if(uv == null){
			topUV = mesh.uv[2].y;
			botUV = mesh.uv[0].y;
			leftUV = mesh.uv[0].x;
			rightUV = mesh.uv[2].x;
		}
		else{
			topUV = uv.y + uv.w;
			botUV = uv.y;
			leftUV = uv.x;
			rightUV = uv.x + uv.z;
		}
		float uvXLength = rightUV - leftUV;
		float uvYLength = topUV - botUV;
		
		// A grid of numRow by numCol cells needs (numRow + 1) * (numCol + 1) points. Example: 2
		// rows and 3 columns give 12.
		int newRow = numRow + 1;
		int newCol = numCol + 1;
		float xStep = xLength / numCol;
		float yStep = yLength / numRow;
		float uvXStep = uvXLength / numCol;
		float uvYStep = uvYLength / numRow;
		Vector3[] vertices = new Vector3[newRow * newCol];
		Vector2[] uv2 = new Vector2[newRow * newCol];
		int index = 0;
		// Points are stored column by column: j is the column (x) and i is the row (y), at index j
		// * (numRow + 1) + i.
		for(int j = 0 ; j < numCol + 1 ; j++){
			for(int i = 0 ; i < numRow + 1 ; i++){
				if(j == 0){
					if(i == 0){
						vertices[index] = mesh.vertices[0];
						// Corner points keep the source's z plus zOffset. The generated points
						// below get z = zOffset exactly.
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(leftUV, botUV);
					}
					else if(i == numRow){
						vertices[index] = mesh.vertices[1];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(leftUV, topUV);
					}
					else{
						// Edge points move only along their edge, so the outline stays the
						// source's rectangle.
						float yRnd = Random.Range(-0.4f, 0.4f);
						vertices[index] = new Vector3(leftPos, botPos + yStep * i + yRnd * yStep, zOffset);
						uv2[index++] = new Vector2(leftUV, botUV + uvYStep * i + yRnd * uvYStep);
					}
				}
				else if(j == numCol){
					if(i == 0){
						vertices[index] = mesh.vertices[3];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(rightUV, botUV);
					}
					else if(i == numRow){
						vertices[index] = mesh.vertices[2];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(rightUV, topUV);
					}
					else{
						float yRnd = Random.Range(-0.4f, 0.4f);
						vertices[index] = new Vector3(rightPos, botPos + yStep * i + yRnd * yStep, zOffset);
						uv2[index++] = new Vector2(rightUV, botUV + uvYStep * i + yRnd * uvYStep);
					}
				}
				else{
					if(i == 0){
						float xRnd = Random.Range(-0.4f, 0.4f);
						vertices[index] = new Vector3(leftPos + xStep * j + xRnd * xStep, botPos, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j + xRnd * uvXStep, botUV);
					}
					else if(i == numRow){
						float xRnd = Random.Range(-0.4f, 0.4f);
						vertices[index] = new Vector3(leftPos + xStep * j + xRnd * xStep, topPos, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j + xRnd * uvXStep, topUV);
					}
					else{
						// Jitter is at most 40% of a step, so neighbouring points cannot cross.
						// With a step of 1, row 1 lies in 0.6 to 1.4 and row 2 in 1.6 to 2.4, so
						// every cell keeps a positive size.
						float xRnd = Random.Range(-0.4f, 0.4f);
						float yRnd = Random.Range(-0.4f, 0.4f);
						vertices[index] = new Vector3(leftPos + xStep * j + xRnd * xStep, botPos + yStep * i + yRnd * yStep, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j + xRnd * uvXStep, botUV + uvYStep * i + yRnd * uvYStep);
					}
				}
			}
		}
		Transform[] transforms = new Transform[numRow * numCol];
		int trIndex = 0;
		GameObject rect;
		if(material == null){
			Texture tex = t.renderer.material.mainTexture;
			for(int j = 0 ; j < numCol ; j++){
				for(int i = 0 ; i < numRow ; i++){
					// Corners are taken bottom-left, top-left, top-right, bottom-right. Example:
					// with numRow = 2, the cell at j = 1, i = 0 uses points 3, 4, 7 and 6.
					rect = CreateRect.Create(new Vector3[]{
						vertices[j * (numRow + 1) + i],
						vertices[j * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i]
					}, tex, 
					new Vector2[]{
						uv2[j * (numRow + 1) + i],
						uv2[j * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i]
					});
					transforms[trIndex++] = rect.transform;
				}
			}
		}
		else{
			for(int j = 0 ; j < numCol ; j++){
				for(int i = 0 ; i < numRow ; i++){
					rect = CreateRect.Create(new Vector3[]{
						vertices[j * (numRow + 1) + i],
						vertices[j * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i]
					}, material,
						new Vector2[]{
							uv2[j * (numRow + 1) + i],
							uv2[j * (numRow + 1) + i + 1],
							uv2[(j + 1) * (numRow + 1) + i + 1],
							uv2[(j + 1) * (numRow + 1) + i]
						}, 0);
					transforms[trIndex++] = rect.transform;
				}
			}
		}
		for(int i = 0 ; i < transforms.Length ; i++){
			transforms[i].position = t.position;
		}
		return transforms;
	}
	
	/// <summary>
	/// Same grid split as Split but without jitter, so every cell is an even rectangle. A null
	/// material still falls back to the source's texture.
	/// </summary>
	public static Transform[] SplitToSquare(Transform t, int numRow, int numCol, Material material, Float4 uv = null, float zOffset = -1){
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		float topUV;
		float botUV;
		float leftUV;
		float rightUV;
		float topPos = mesh.vertices[2].y;
		float botPos = mesh.vertices[0].y;
		float leftPos = mesh.vertices[0].x;
		float rightPos = mesh.vertices[2].x;
		float xLength = rightPos - leftPos;
		float yLength = topPos - botPos;
		
		if(uv == null){
			topUV = mesh.uv[2].y;
			botUV = mesh.uv[0].y;
			leftUV = mesh.uv[0].x;
			rightUV = mesh.uv[2].x;
		}
		else{
			topUV = uv.y + uv.w;
			botUV = uv.y;
			leftUV = uv.x;
			rightUV = uv.x + uv.z;
		}
		float uvXLength = rightUV - leftUV;
		float uvYLength = topUV - botUV;
		int newRow = numRow + 1;
		int newCol = numCol + 1;
		float xStep = xLength / numCol;
		float yStep = yLength / numRow;
		float uvXStep = uvXLength / numCol;
		float uvYStep = uvYLength / numRow;
		Vector3[] vertices = new Vector3[newRow * newCol];
		Vector2[] uv2 = new Vector2[newRow * newCol];
		int index = 0;
		for(int j = 0 ; j < numCol + 1 ; j++){
			for(int i = 0 ; i < numRow + 1 ; i++){
				if(j == 0){
					if(i == 0){
						vertices[index] = mesh.vertices[0];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(leftUV, botUV);
					}
					else if(i == numRow){
						vertices[index] = mesh.vertices[1];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(leftUV, topUV);
					}
					else{
						vertices[index] = new Vector3(leftPos, botPos + yStep * i, zOffset);
						uv2[index++] = new Vector2(leftUV, botUV + uvYStep * i);
					}
				}
				else if(j == numCol){
					if(i == 0){
						vertices[index] = mesh.vertices[3];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(rightUV, botUV);
					}
					else if(i == numRow){
						vertices[index] = mesh.vertices[2];
						vertices[index].z += zOffset;
						uv2[index++] = new Vector2(rightUV, topUV);
					}
					else{
						vertices[index] = new Vector3(rightPos, botPos + yStep * i, zOffset);
						uv2[index++] = new Vector2(rightUV, botUV + uvYStep * i);
					}
				}
				else{
					
					if(i == 0){
						vertices[index] = new Vector3(leftPos + xStep * j, botPos, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j, botUV);
					}
					else if(i == numRow){
						vertices[index] = new Vector3(leftPos + xStep * j, topPos, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j, topUV);
					}
					else{
						vertices[index] = new Vector3(leftPos + xStep * j, botPos + yStep * i, zOffset);
						uv2[index++] = new Vector2(leftUV + uvXStep * j, botUV + uvYStep * i);
					}
				}
			}
		}
		Transform[] transforms = new Transform[numRow * numCol];
		int trIndex = 0;
		GameObject rect;
		if(material == null){
			Texture tex = t.renderer.material.mainTexture;
			for(int j = 0 ; j < numCol ; j++){
				for(int i = 0 ; i < numRow ; i++){
					rect = CreateRect.Create(new Vector3[]{
						vertices[j * (numRow + 1) + i],
						vertices[j * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i]
					}, tex, 
					new Vector2[]{
						uv2[j * (numRow + 1) + i],
						uv2[j * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i]
					});
					transforms[trIndex++] = rect.transform;
				}
			}
		}
		else{
			for(int j = 0 ; j < numCol ; j++){
				for(int i = 0 ; i < numRow ; i++){
					rect = CreateRect.Create(new Vector3[]{
						vertices[j * (numRow + 1) + i],
						vertices[j * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i + 1],
						vertices[(j + 1) * (numRow + 1) + i]
					}, material,
					new Vector2[]{
						uv2[j * (numRow + 1) + i],
						uv2[j * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i + 1],
						uv2[(j + 1) * (numRow + 1) + i]
					}, 0);
					transforms[trIndex++] = rect.transform;
				}
			}
		}
		for(int i = 0 ; i < transforms.Length ; i++){
			transforms[i].position = t.position;
		}
		return transforms;
	}
	
	/// <summary>
	/// Finds the vertex bounds needed for the anchor and shifts all vertices so that anchor point
	/// moves to the local origin, keeping z. It returns the shift. An anchor without a case leaves
	/// the shift at zero, and the vertices are written back unchanged.
	/// </summary>
	public static Vector3 ChangePivotPoint(Mesh mesh, TextAnchor anchor = TextAnchor.LowerCenter, bool recalcualteBound = false){
		Vector3[] vertices = mesh.vertices;
		float xCenter = 0;
		float yCenter = 0;
		float top, bottom, left, right;
		switch(anchor){
			case TextAnchor.UpperLeft:
				top = vertices[0].y;
				left = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y > top)
						top = vertices[i].y;
					if(vertices[i].x < left)
						left = vertices[i].x;
				}
				yCenter = -top;
				xCenter = -left;
				break;
			case TextAnchor.MiddleLeft:
				float tempBot = vertices[0].y;
				top = vertices[0].y;
				left = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y < tempBot)
						tempBot = vertices[i].y;
					if(vertices[i].y > top)
						top = vertices[i].y;
					if(vertices[i].x < left)
						left = vertices[i].x;
				}
				yCenter = -(tempBot + top) * 0.5f;
				xCenter = -left;
				break;
			case TextAnchor.LowerLeft:
				bottom = vertices[0].y;
				left = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y < bottom)
						bottom = vertices[i].y;
					if(vertices[i].x < left)
						left = vertices[i].x;
				}
				yCenter = -bottom;
				xCenter = -left;
				break;
			// Example: x from -1 to 3 with lowest y 2 gives xCenter = -1 and yCenter = -2. The new
			// x range is -2 to 2 with the bottom at 0.
			case TextAnchor.LowerCenter:
				tempBot = vertices[0].y;
				float tempLeft, tempRight;
				tempLeft = tempRight = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y < tempBot)
						tempBot = vertices[i].y;
					if(vertices[i].x < tempLeft)
						tempLeft = vertices[i].x;
					else if(vertices[i].x > tempRight)
						tempRight = vertices[i].x;
				}
				yCenter = -tempBot;
				xCenter = -(tempLeft + tempRight) * 0.5f;
				break;
			case TextAnchor.LowerRight:
				bottom = vertices[0].y;
				right = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y < bottom)
						bottom = vertices[i].y;
					if(vertices[i].x > right)
						right = vertices[i].x;
				}
				yCenter = -bottom;
				xCenter = -right;
				break;
			case TextAnchor.UpperRight:
				top = vertices[0].y;
				right = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y > top)
						top = vertices[i].y;
					if(vertices[i].x > right)
						right = vertices[i].x;
				}
				yCenter = -top;
				xCenter = -right;
				break;
			case TextAnchor.MiddleCenter:
				tempBot = vertices[0].y;
				top = vertices[0].y;
				left = right = vertices[0].x;
				for(int i = 1 ; i < vertices.Length ; i++){
					if(vertices[i].y < tempBot)
						tempBot = vertices[i].y;
					if(vertices[i].y > top)
						top = vertices[i].y;
					if(vertices[i].x < left)
						left = vertices[i].x;
					else if(vertices[i].x > right)
						right = vertices[i].x;
				}
				yCenter = -(tempBot + top)* 0.5f;
				xCenter = -(left + right)* 0.5f;
				break;
		}
		
		for(int i = 0 ; i < vertices.Length ; i++){
			vertices[i] = new Vector3(vertices[i].x + xCenter, vertices[i].y + yCenter, vertices[i].z);
		}
		mesh.vertices = vertices;
		if(recalcualteBound)
			mesh.RecalculateBounds();
		// The returned vector has z = 0. Passing it to the other overload applies the same shift
		// to another mesh.
		return new Vector3(xCenter, yCenter);
	}
	
	/// <summary>
	/// Unlike the anchor overload, this also adds the offset's z.
	/// </summary>
	public static void ChangePivotPoint(Mesh mesh, Vector3 offset){
		Vector3[] vertices = mesh.vertices;
		for(int i = 0 ; i < vertices.Length ; i++){
			vertices[i] = new Vector3(vertices[i].x + offset.x, vertices[i].y + offset.y, vertices[i].z + offset.z);
		}
		mesh.vertices = vertices;
	}
	
	/// <summary>
	/// Adds the same vector to every vertex. It builds a new array of the current length and
	/// assigns it back.
	/// </summary>
	public static void AddOffset(Mesh mesh, Vector3 v3){
		Vector3[] vertices = new Vector3[mesh.vertices.Length];
		for(int i = 0 ; i < mesh.vertices.Length ; i++)
			vertices[i] = mesh.vertices[i] + v3;
		mesh.vertices = vertices;
	}
	
	/// <summary>
	/// Swaps the UVs of corners 0 and 3, and of 1 and 2. With the bottom-left, top-left, top-right,
	/// bottom-right order this mirrors the texture left to right. Only the first four UVs are
	/// touched.
	/// </summary>
	public static void FlipHorizontal(Mesh mesh){
		Vector2[] uv2 = mesh.uv;
		Vector2 temp;
		temp = uv2[3];
		uv2[3] = uv2[0];
		uv2[0] = temp;
		temp = uv2[2];
		uv2[2] = uv2[1];
		uv2[1] = temp;
		mesh.uv = uv2;
	}
	
	public static void FreezeScale(Transform t){
	}
	
	/// <summary>
	/// Bakes the world rotation into the vertices and resets it. The first matrix gives pos - v + R
	/// * v; adding v - pos leaves R * v, a rotation about the local origin. Example: 90 degrees
	/// about z turns (1,0,0) into (0,1,0). The world shape is kept when scale is uniform.
	/// </summary>
	public static void FreezeRotation(Transform t){
		if(t.rotation == Quaternion.identity)
			return;
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		for(int i = 0 ; i < vertices.Length ; i++){
			Matrix4x4 trsMat = Matrix4x4.TRS(t.position - vertices[i], t.rotation, Vector3.one);
			Matrix4x4 itrsMat = Matrix4x4.TRS(vertices[i] - t.position, Quaternion.identity, Vector3.one);
			vertices[i] = trsMat.MultiplyPoint3x4(vertices[i]);
			vertices[i] = itrsMat.MultiplyPoint3x4(vertices[i]);
		}
		mesh.vertices = vertices;
		t.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Moves the vertex average to the local origin and adds it to the world position. Example:
	/// corners (0,0), (2,0), (2,2) and (0,2) average to (1,1). The world shape is unchanged only
	/// when there is no rotation and the scale is one.
	/// </summary>
	public static void FreezeLocalTransform(Transform t){
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3 centerPos = Vector3.zero;
		for(int i = 0 ; i < vertices.Length ; i++){
			centerPos += vertices[i];
		}
		centerPos /= vertices.Length;
		for(int i = 0 ; i < vertices.Length ; i++){
			vertices[i] -= centerPos;
		}
		t.position += centerPos;
		mesh.vertices = vertices;
	}
	
	/// <summary>
	/// Rotates every vertex about a point in mesh space by moving to the pivot, rotating, and
	/// moving back. Example: pivot (1,0,0) with 180 degrees about z sends (2,0,0) to (0,0,0).
	/// </summary>
	public static void RotateAround(Mesh mesh, Vector3 pivotoint, Quaternion rotation){
		Matrix4x4 trsMat = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		Vector3[] vertices = mesh.vertices;
		for(int i = 0 ; i < vertices.Length ; i++){
			vertices[i] = trsMat.MultiplyPoint3x4(vertices[i] - pivotoint) + pivotoint;
		}
		mesh.vertices = vertices;
	}
	
	/// <summary>
	/// Returns the plain average of the vertices, not the bounds centre, so repeated vertices count
	/// more. Example: (0,0,0), (2,0,0) and (2,0,0) give (4/3, 0, 0).
	/// </summary>
	public static Vector3 GetCenterPoint(Mesh mesh){
		Vector3 centerPos = Vector3.zero;
		Vector3[] vertices = mesh.vertices;
		for(int i = 0 ; i < vertices.Length ; i++){
			centerPos += vertices[i];
		}
		centerPos /= vertices.Length;
		return centerPos;
	}
	
	/// <summary>
	/// Keeps only four vertices and UVs and reorders them so new slot 1 is old 2, slot 2 is old 3
	/// and slot 3 is old 1.
	/// </summary>
	public static void FromTK2DMesh(Transform t){
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		// Vertices
		vertices[0] = mesh.vertices[0];
		vertices[1] = mesh.vertices[2];
		vertices[2] = mesh.vertices[3];
		vertices[3] = mesh.vertices[1];
		uvs[0] = mesh.uv[0];
		uvs[1] = mesh.uv[2];
		uvs[2] = mesh.uv[3];
		uvs[3] = mesh.uv[1];
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		
		// Two triangles sharing vertex 0 cover the quad in its new order.
		mesh.triangles = new int[]{0, 1, 2, 0, 2, 3};
	}
	
	/// <summary>
	/// Replaces the mesh with triangles from an xPortion by yPortion grid, keeping only those the
	/// texture's alpha allows. With containLessArea, a triangle is kept only if all its sample
	/// points are above the cutoff; otherwise one point above it is enough.
	/// </summary>
	public static void TrimMesh(Transform t, int xPortion, int yPortion, bool containLessArea = true, float alphaCutoff = 0.1f){
		MeshFilter meshFilter = t.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uvs = mesh.uv;
		Texture2D tex = (Texture2D)t.renderer.sharedMaterial.mainTexture;

		// Entries go cell by cell, x outer and y inner, four per cell, at (x * yPortion + y) * 4.
		// CombineMesh reads them in this layout.
		MeshInfo[] meshInfo = new MeshInfo[xPortion * yPortion * 4];
		int meshIndex = 0;
		//Left Down is 0, 0
		float zOffset = vertices[0].z;//Always attach to the same Plane
		float left = vertices[0].x;
		float right = vertices[2].x;
		float top = vertices[2].y;
		float bot = vertices[0].y;
		// Cell size in both position and UV space. Example: a quad 4 wide split with xPortion = 2
		// gives cells 2 wide.
		float verticesWidth = (right - left) / xPortion;
		float verticesHeight = (top - bot) / yPortion;
		float uvLeft = uvs[0].x;
		float uvRight = uvs[2].x;
		float uvTop = uvs[2].y;
		float uvBot = uvs[0].y;
		float uvWidth = (uvRight - uvLeft) / xPortion;
		float uvHeight = (uvTop - uvBot) / yPortion;
		for(int x = 0 ; x < xPortion ; x++){
			for(int y = 0 ; y < yPortion ; y++){
				
				// v1 is top-left, v2 top-right, v3 bottom-right and v4 bottom-left of this cell.
				float v1x = (left + x * verticesWidth);
				float v1y = (bot + (y + 1) * verticesHeight);
				float v2x = left + (x + 1) * verticesWidth;
				float v2y = bot + (y + 1) * verticesHeight;
				float v3x = left + (x + 1) * verticesWidth;
				float v3y = bot + y * verticesHeight;
				float v4x = left + x * verticesWidth;
				float v4y = bot + y * verticesHeight;
				
				float uv1x = (uvLeft + x * uvWidth);
				float uv1y = (uvBot + (y + 1) * uvHeight);
				float uv2x = uvLeft + (x + 1) * uvWidth;
				float uv2y = uvBot + (y + 1) * uvHeight;
				float uv3x = uvLeft + (x + 1) * uvWidth;
				float uv3y = uvBot + y * uvHeight;
				float uv4x = uvLeft + x * uvWidth;
				float uv4y = uvBot + y * uvHeight;
				
				//Surface 1
				meshInfo[meshIndex] = new MeshInfo();
				// The third point is the cell centre. The four surfaces are the top, bottom, left
				// and right triangles around it, each listed clockwise in the xy plane.
				meshInfo[meshIndex].vertices = new Vector3[]{
					new Vector3(v1x, v1y, zOffset),
					new Vector3(v2x, v2y, zOffset),
					new Vector3((v1x + v2x) / 2, (v1y + v4y) / 2, zOffset)
				};
				meshInfo[meshIndex].uvs = new Vector2[]{
					new Vector2(uv1x, uv1y),
					new Vector2(uv2x, uv2y),
					new Vector2((uv1x + uv2x) / 2, (uv1y + uv4y) / 2)
				};
				meshInfo[meshIndex].triangles = new int[]{0, 1, 2};
				meshIndex++;
				
				//Surface 2
				meshInfo[meshIndex] = new MeshInfo();
				meshInfo[meshIndex].vertices = new Vector3[]{
					new Vector3(v4x, v4y, zOffset),
					new Vector3((v1x + v2x) / 2, (v1y + v4y) / 2, zOffset),
					new Vector3(v3x, v3y, zOffset)
				};
				meshInfo[meshIndex].uvs = new Vector2[]{
					new Vector2(uv4x, uv4y),
					new Vector2((uv1x + uv2x) / 2, (uv1y + uv4y) / 2),
					new Vector2(uv3x, uv3y)
				};
				meshInfo[meshIndex].triangles = new int[]{0, 1, 2};
				meshIndex++;
				
				//Surface 3
				meshInfo[meshIndex] = new MeshInfo();
				meshInfo[meshIndex].vertices = new Vector3[]{
					new Vector3(v1x, v1y, zOffset),
					new Vector3((v1x + v2x) / 2, (v1y + v4y) / 2, zOffset),
					new Vector3(v4x, v4y, zOffset)
				};
				meshInfo[meshIndex].uvs = new Vector2[]{
					new Vector2(uv1x, uv1y),
					new Vector2((uv1x + uv2x) / 2, (uv1y + uv4y) / 2),
					new Vector2(uv4x, uv4y)
				};
				meshInfo[meshIndex].triangles = new int[]{0, 1, 2};
				meshIndex++;
				
				//Surface 4
				meshInfo[meshIndex] = new MeshInfo();
				meshInfo[meshIndex].vertices = new Vector3[]{
					new Vector3(v3x, v3y, zOffset),
					new Vector3((v1x + v2x) / 2, (v1y + v4y) / 2, zOffset),
					new Vector3(v2x, v2y, zOffset)
				};
				meshInfo[meshIndex].uvs = new Vector2[]{
					new Vector2(uv3x, uv3y),
					new Vector2((uv1x + uv2x) / 2, (uv1y + uv4y) / 2),
					new Vector2(uv2x, uv2y)
				};
				meshInfo[meshIndex].triangles = new int[]{0, 1, 2};
				meshIndex++;
			}
		}
		
		Color32[] pixels = tex.GetPixels32();
		if(containLessArea)
		{
			for(int i = 0 ; i < meshInfo.Length ; i++){
				meshInfo[i].toBeUsed = !(meshInfo[i].haveVerticesPosTransparent(tex, alphaCutoff));
			}
		}
		else
		{
			for(int i = 0 ; i < meshInfo.Length ; i++){
				meshInfo[i].toBeUsed = meshInfo[i].haveVerticesPosNotTransparent(tex, alphaCutoff);
			}
		}
		
		// The packed mesh is assigned back to the same filter, so later reads of meshFilter.mesh
		// see the trimmed geometry.
		meshFilter.mesh = MeshInfo.CreateMeshWithFixedLengthContent(meshInfo);
		meshFilter.mesh.name = "zzz";
	}
	
	/// <summary>
	/// Changes the array in place and returns the same array. Each group of three has its second
	/// and third indices passed to UtilLib.Swap; exchanging them reverses the winding, which flips
	/// which side is front. The length must be a multiple of three.
	/// </summary>
	public static int[] ReverseTriangleFace(int[] triangle){
		for(int i = 0 ; i < triangle.Length ; i += 3){
			UtilLib.Swap<int>(ref triangle[i + 1], ref triangle[i + 2]);
		}
		return triangle;
	}
	
	/// <summary>
	/// Replaces any vertex colours with one colour per vertex.
	/// </summary>
	public static void ModifyColor(Mesh mesh, Color32 color){
		Color32[] colors = new Color32[mesh.vertexCount];
		for(int i = 0 ; i < colors.Length ; i++){
			colors[i] = color;
		}
		mesh.colors32 = colors;
	}
	
	/// <summary>
	/// Adds deltaAlpha to each existing vertex colour without clamping. A mesh without vertex
	/// colours gives an empty array here, so nothing changes.
	/// </summary>
	public static void ChangeAlpha(Mesh mesh, float deltaAlpha){
		Color[] colors = mesh.colors;
		for(int i = 0 ; i < colors.Length ; i++){
			colors[i].a += deltaAlpha;
		}
		mesh.colors = colors;
	}
}
