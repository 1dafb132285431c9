/*
 * Static helpers that build or edit Unity meshes. The split methods read a four-corner quad and
 * lay out a grid of positions with matching UVs. As their index use shows, corner 0 is lower-left,
 * 1 upper-left, 2 upper-right and 3 lower-right. They hand each cell's corners to
 * CreateRect.Create and place every returned object at the source transform's position. TrimMesh
 * breaks a quad into single-triangle MeshInfo records, marks each one by sampling texture alpha,
 * and joins the kept records with MeshInfo.CreateMeshWithFixedLengthContent. The other methods
 * read a mesh array, change it locally and write the whole array back through the mesh property.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// To make a mesh by yourself
/// 1. Mesh within mesh filter component
/// 2. vertices member compose vertex for drawing
/// 3. triangles member compose vertices to face, triangle = 0 is 0-1-2, 1 is 0-2-3 respectively
/// </summary>
public class ModifyMesh : PluginMonoBehaviour
{
	/// <summary>
	/// Split the specified by 4 pieces.
	/// </summary>
	/// <param name="t">The transform.</param>
	public static Transform[] Split( Transform t )
	{
		// Corner 0 supplies the lower-left bounds and corner 2 the upper-right, so the quad is
		// taken to be axis-aligned in its local space.
		Mesh me = t.GetComponent<MeshFilter>().mesh;
		Texture tex = t.GetComponent<Renderer>().material.mainTexture;
		
		float zeroUpY = me.vertices[2].y;
		float zeroDownY = me.vertices[0].y; 
		
		float zeroLeftX = me.vertices[0].x;
		float zeroRightX = me.vertices[2].x;

		float zeroWidth = zeroRightX - zeroLeftX;
		float zeroHeight = zeroUpY - zeroDownY;
		
		float zeroTexUpY = me.uv[2].y;
		float zeroTexDownY = me.uv[0].y;
		
		float zeroTexLeftX = me.uv[0].x;
		float zeroTexRightX = me.uv[2].x;

		float zeroTexWidth = zeroTexRightX - zeroTexLeftX;
		float zeroTexHeight = zeroTexUpY - zeroTexDownY;
		
		// Each factor in [-0.3, 0.3] is used once for a position offset and once for a UV offset,
		// so the texture stays pinned to the moved point. Positions are measured from the local
		// origin and UVs from half the UV span. With corners (-1,-1) to (1,1), UVs 0 to 1 and
		// horzFactor 0.1, x becomes 2*0.1 = 0.2 and u becomes 0.1+0.5 = 0.6, which is where x 0.2
		// sits in that quad.
		float horzFactor = UnityEngine.Random.Range(-0.3f, 0.3f);
		float vertFactor = UnityEngine.Random.Range(-0.3f, 0.3f);
		
		// v is the shared inner point; a, i, b and h below lie on the top, bottom, left and right
		// edges, each with its own random offset along that edge only. All new points get z = -1,
		// while the reused corners keep their own z.
		Vector3 centerV3v = new Vector3(zeroWidth * horzFactor, zeroHeight * vertFactor, -1);
		Vector2 centerV2v = new Vector2(zeroTexWidth * horzFactor + zeroTexWidth / 2, zeroTexHeight * vertFactor + zeroTexHeight / 2);

		horzFactor = UnityEngine.Random.Range( -0.3f, 0.3f );
		Vector3 centerV3a = new Vector3(zeroWidth * horzFactor, zeroUpY, -1 );
		Vector2 centerV2a = new Vector2(zeroTexWidth * horzFactor + zeroTexWidth / 2, zeroTexUpY);

		horzFactor = UnityEngine.Random.Range( -0.3f, 0.3f);
		Vector3 centerV3i = new Vector3(zeroWidth * horzFactor, zeroDownY, -1 );
		Vector2 centerV2i = new Vector2(zeroTexWidth * horzFactor + zeroTexWidth / 2, zeroTexDownY);
		
		vertFactor = UnityEngine.Random.Range(-0.3f, 0.3f);
		Vector3 centerV3b = new Vector3(zeroLeftX, zeroHeight * vertFactor, -1);
		Vector2 centerV2b = new Vector2(zeroTexLeftX, zeroTexHeight * vertFactor + zeroTexHeight / 2);
		
		vertFactor = UnityEngine.Random.Range(-0.3f, 0.3f);
		Vector3 centerV3h = new Vector3(zeroRightX, zeroHeight * vertFactor, -1);
		Vector2 centerV2h = new Vector2(zeroTexRightX, zeroTexHeight * vertFactor + zeroTexHeight / 2);
		
		// Each piece keeps the corner order lower-left, upper-left, upper-right, lower-right.
		// Piece 0 is the lower-left quarter, 1 the upper-left, 2 the upper-right and 3 the
		// lower-right, and neighbouring pieces share the same jittered points, so the four tile
		// the quad without gaps.
		Transform[] g = new Transform[4];
		GameObject go = CreateRect.Create( new Vector3[]{ me.vertices[0], centerV3b, centerV3v, centerV3i}, tex, new Vector2[]{ me.uv[0], centerV2b, centerV2v, centerV2i} );
		g[0] = go.transform;
		go = CreateRect.Create( new Vector3[]{ centerV3b, me.vertices[1], centerV3a, centerV3v}, tex, new Vector2[]{ centerV2b, me.uv[1], centerV2a, centerV2v} );
		g[1] = go.transform;
		go = CreateRect.Create( new Vector3[]{ centerV3v, centerV3a, me.vertices[2], centerV3h}, tex, new Vector2[]{ centerV2v, centerV2a, me.uv[2], centerV2h} );
		g[2] = go.transform;
		go = CreateRect.Create( new Vector3[]{ centerV3i, centerV3v, centerV3h, me.vertices[3]}, tex, new Vector2[]{ centerV2i, centerV2v, centerV2h, me.uv[3]} );
		g[3] = go.transform;
		
		// The pieces carry the source's local coordinates as their vertices, so giving each the
		// source position lines them up over the source; the source's rotation and scale are not
		// copied.
		for(int i = 0; i < 4; i ++)
		{
			g[i].position = t.position;
		}
		
		return g;
	}
	
	/// <summary>
	/// Split the specified by numRow, numCol
	/// </summary>
	/// <param name="t">The transform.</param>
	public static Transform[] Split( Transform t, int numRow, int numCol, Material material = null, Float4 uv = null, float zOffset = -1.0f )
	{
		// Reads sharedMesh, so the source mesh is only read here. numRow divides the vertical span
		// and numCol the horizontal one.
		Mesh me = t.GetComponent<MeshFilter>().sharedMesh;
		
		float zeroUpY = me.vertices[2].y;
		float zeroDownY = me.vertices[0].y; 
		
		float zeroLeftX = me.vertices[0].x;
		float zeroRightX = me.vertices[2].x;
		
		float zeroWidth = zeroRightX - zeroLeftX;
		float zeroHeight = zeroUpY - zeroDownY;
		
		float zeroTexUpY, zeroTexDownY;
		float zeroTexLeftX, zeroTexRightX;
		// When uv is given, x and y are its lower-left origin, z its width and w its height; for
		// uv (0.5, 0, 0.5, 1) the pieces map onto the right half of the texture.
		if(uv == null)
		{
			zeroTexUpY = me.uv[2].y;
			zeroTexDownY = me.uv[0].y;
			
			zeroTexLeftX = me.uv[0].x;
			zeroTexRightX = me.uv[2].x;
			
		}
		else
		{
			zeroTexUpY = uv.y + uv.w;
			zeroTexDownY = uv.y;
			
			zeroTexLeftX = uv.x;
			zeroTexRightX = uv.x + uv.z;
		}
		
		float zeroTexWidth = zeroTexRightX - zeroTexLeftX;
		float zeroTexHeight = zeroTexUpY - zeroTexDownY;
		
		// Cell size in position and UV space; for a quad 4 units wide and numCol 2, deltaX is 2.
		float deltaX = zeroWidth / numCol;
		float deltaY = zeroHeight / numRow;
		float deltaTexX = zeroTexWidth / numCol;
		float deltaTexY = zeroTexHeight / numRow;
		
		// The grid is stored column by column, with point (column i, row j) at i*(numRow+1)+j. For
		// numRow 2 and numCol 3 that is 12 points, and point (1, 2) is at index 5.
		Vector3[] vertices = new Vector3[(numRow + 1) * (numCol + 1)];
		Vector2[] uVs = new Vector2[(numRow + 1) * (numCol + 1)];
		
		int vertexIndex = 0;
		float horzFactor, vertFactor;
		// The four corners copy the mesh corners, other border points move only along their edge,
		// and inner points move on both axes, each by at most 0.4 of a cell. Two neighbours can
		// close at most 0.8 of a cell toward each other, so cells never fold over.
		for(int i = 0; i < numCol + 1; i ++)
		{
			for(int j = 0; j < numRow + 1; j ++)
			{
				if(i == 0)
				{
					if(j == 0)
					{
						vertices[vertexIndex] = me.vertices[0];
						// The corner z is shifted by zOffset rather than set, while generated
						// points take zOffset as their absolute z.
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX, zeroTexDownY);
					}
					else if(j == numRow)
					{
						vertices[vertexIndex] = me.vertices[1];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX, zeroTexUpY);
					}
					else
					{
						vertFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertices[vertexIndex] = new Vector3 (zeroLeftX, (zeroDownY + deltaY * j) + vertFactor * deltaY, zOffset);
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX,( zeroTexDownY + deltaTexY * j) + vertFactor * deltaTexY);
					}
					
				}
				else if(i == numCol)
				{
					if(j == 0)
					{
						vertices[vertexIndex] = me.vertices[3];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX, zeroTexDownY);
					}
					else if(j == numRow)
					{
						vertices[vertexIndex] = me.vertices[2];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX, zeroTexUpY);
					}
					else
					{
						vertFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertices[vertexIndex] = new Vector3 ( zeroRightX, (zeroDownY + deltaY * j) + vertFactor * deltaY, zOffset);
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX,( zeroTexDownY + deltaTexY * j) + vertFactor * deltaTexY);
					}
				}
				else
				{
					if(j == 0)
					{
						horzFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i) + horzFactor * deltaX, zeroDownY, zOffset);
						uVs[vertexIndex ++] = new Vector2 (( zeroTexLeftX + deltaTexX * i) + horzFactor * deltaTexX, zeroTexDownY);
					}
					else if(j == numRow)
					{
						horzFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i) + horzFactor * deltaX, zeroUpY, zOffset);
						uVs[vertexIndex ++] = new Vector2 ((zeroTexLeftX + deltaTexX * i) + horzFactor * deltaTexX, zeroTexUpY);
					}
					else
					{
						horzFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertFactor = UnityEngine.Random.Range(-0.4f, 0.4f);
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i) + horzFactor * deltaX, (zeroDownY + deltaY * j) + vertFactor * deltaY, zOffset);
						uVs[vertexIndex ++] = new Vector2 (( zeroTexLeftX + deltaTexX * i) + horzFactor * deltaTexX, ( zeroTexDownY + deltaTexY * j) + vertFactor * deltaTexY);
					}
				}
			}
		}
		
		// One piece per cell, numRow*numCol in all, ordered by column and then bottom-to-top row;
		// with numRow or numCol zero the array is empty.
		Transform[] g = new Transform[numRow * numCol];
		int gTexIndex = 0;
		GameObject go;
		// Without a material, the pieces use the source renderer's main texture; otherwise the
		// given material is passed through.
		if(material == null)
		{
			Texture tex = t.GetComponent<Renderer>().material.mainTexture;

			for(int i = 0; i < numCol; i ++)
			{
				for(int j = 0; j < numRow; j ++)
				{
					// Cell (i, j) takes its corners as lower-left (i, j), upper-left (i, j+1),
					// upper-right (i+1, j+1) and lower-right (i+1, j), the same order as the
					// source quad's corners. For numRow 2, cell (1, 0) uses points 3, 4, 7 and 6.
					go = CreateRect.Create( new Vector3[]{vertices[i * (numRow + 1) + j], vertices[i * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j]}, tex, new Vector2[]{uVs[i * (numRow + 1) + j], uVs[i * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j]} );
					g[gTexIndex ++] = go.transform;
				}
			}
		}

		else
		{
			for(int i = 0; i < numCol; i ++)
			{
				for(int j = 0; j < numRow; j ++)
				{
					go = CreateRect.Create( new Vector3[]{vertices[i * (numRow + 1) + j], vertices[i * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j]}, material, new Vector2[]{uVs[i * (numRow + 1) + j], uVs[i * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j]} );
					g[gTexIndex ++] = go.transform;
				}
			}
		}
		
		// As in the four-way split, pieces keep source-local vertices and take the source's
		// position.
		for(int i = 0; i < g.Length; i ++)
		{
			g[i].position = t.position;
		}
		
		return g;
	}

	/// <summary>
	/// Builds the same grid as the row/column Split but with no random offsets, so every cell is an
	/// equal rectangle in both position and UV. It reads .mesh rather than sharedMesh. material may
	/// still be null, in which case the renderer's main texture is used.
	/// </summary>
	public static Transform[] SplitToSquare( Transform t, int numRow, int numCol, Material material, Float4 uv = null, float zOffset =-1.0f )
	{
		Mesh me = t.GetComponent<MeshFilter>().mesh;
		
		float zeroUpY = me.vertices[2].y;
		float zeroDownY = me.vertices[0].y; 
		
		float zeroLeftX = me.vertices[0].x;
		float zeroRightX = me.vertices[2].x;
		
		float zeroWidth = zeroRightX - zeroLeftX;
		float zeroHeight = zeroUpY - zeroDownY;
		
		float zeroTexUpY, zeroTexDownY;
		float zeroTexLeftX, zeroTexRightX;
		if(uv == null)
		{
			zeroTexUpY = me.uv[2].y;
			zeroTexDownY = me.uv[0].y;
			
			zeroTexLeftX = me.uv[0].x;
			zeroTexRightX = me.uv[2].x;
			
		}
		else
		{
			zeroTexUpY = uv.y + uv.w;
			zeroTexDownY = uv.y;
			
			zeroTexLeftX = uv.x;
			zeroTexRightX = uv.x + uv.z;
		}
		
		float zeroTexWidth = zeroTexRightX - zeroTexLeftX;
		float zeroTexHeight = zeroTexUpY - zeroTexDownY;
		float deltaX = zeroWidth / numCol;
		float deltaY = zeroHeight / numRow;
		float deltaTexX = zeroTexWidth / numCol;
		float deltaTexY = zeroTexHeight / numRow;
		
		Vector3[] vertices = new Vector3[(numRow + 1) * (numCol + 1)];
		Vector2[] uVs = new Vector2[(numRow + 1) * (numCol + 1)];
		
		int vertexIndex = 0;
		// Corners still copy the mesh corners plus zOffset; every other point lies exactly at
		// i*deltaX, j*deltaY from the lower-left corner, and its UV at i*deltaTexX, j*deltaTexY.
		for(int i = 0; i < numCol + 1; i ++)
		{
			for(int j = 0; j < numRow + 1; j ++)
			{
				if(i == 0)
				{
					if(j == 0)
					{
						vertices[vertexIndex] = me.vertices[0];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX, zeroTexDownY);
					}
					else if(j == numRow)
					{
						vertices[vertexIndex] = me.vertices[1];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX, zeroTexUpY);
					}
					else
					{
						vertices[vertexIndex] = new Vector3 (zeroLeftX, (zeroDownY + deltaY * j), zOffset);
						uVs[vertexIndex ++] = new Vector2 (zeroTexLeftX,( zeroTexDownY + deltaTexY * j));
					}
					
				}
				else if(i == numCol)
				{
					if(j == 0)
					{
						vertices[vertexIndex] = me.vertices[3];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX, zeroTexDownY);
					}
					else if(j == numRow)
					{
						vertices[vertexIndex] = me.vertices[2];
						vertices[vertexIndex].z += zOffset;
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX, zeroTexUpY);
					}
					else
					{
						vertices[vertexIndex] = new Vector3 ( zeroRightX, (zeroDownY + deltaY * j), zOffset);
						uVs[vertexIndex ++] = new Vector2 (zeroTexRightX,( zeroTexDownY + deltaTexY * j));
					}
				}
				else
				{
					if(j == 0)
					{
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i), zeroDownY, zOffset);
						uVs[vertexIndex ++] = new Vector2 (( zeroTexLeftX + deltaTexX * i), zeroTexDownY);
					}
					else if(j == numRow)
					{
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i), zeroUpY, zOffset);
						uVs[vertexIndex ++] = new Vector2 ((zeroTexLeftX + deltaTexX * i), zeroTexUpY);
					}
					else				
					{
						vertices[vertexIndex] = new Vector3 ((zeroLeftX + deltaX * i), (zeroDownY + deltaY * j), zOffset);
						uVs[vertexIndex ++] = new Vector2 (( zeroTexLeftX + deltaTexX * i), ( zeroTexDownY + deltaTexY * j));
					}
				}
			}
		}
		
		Transform[] g = new Transform[numRow * numCol];
		int gTexIndex = 0;
		GameObject go;
		if(material == null)
		{
			Texture tex = t.GetComponent<Renderer>().material.mainTexture;
			for(int i = 0; i < numCol; i ++)
			{
				for(int j = 0; j < numRow; j ++)
				{
					go = CreateRect.Create( new Vector3[]{vertices[i * (numRow + 1) + j], vertices[i * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j]}, tex, new Vector2[]{uVs[i * (numRow + 1) + j], uVs[i * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j]} );
					g[gTexIndex ++] = go.transform;
				}
			}
		}
		else
		{
			for(int i = 0; i < numCol; i ++)
			{
				for(int j = 0; j < numRow; j ++)
				{
					go = CreateRect.Create( new Vector3[]{vertices[i * (numRow + 1) + j], vertices[i * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j + 1], vertices[(i + 1) * (numRow + 1) + j]}, material, new Vector2[]{uVs[i * (numRow + 1) + j], uVs[i * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j + 1], uVs[(i + 1) * (numRow + 1) + j]} );
					g[gTexIndex ++] = go.transform;
				}
			}
		}
		
		for(int i = 0; i < g.Length; i ++)
		{
			g[i].position = t.position;

		}
		
		return g;
	}
	
	/// <summary>
	/// Moves all vertices so the chosen anchor of their x/y bounding box lands on the local origin,
	/// and returns that shift with z 0. For LowerCenter with x from -1 to 3 and lowest y 2, dX =
	/// -((-1)+3)/2 = -1 and dY = -2. Anchors without a case (UpperCenter, MiddleRight) leave the
	/// shift at zero. An empty vertex array fails on vertices[0].
	/// </summary>
	public static Vector3 ChangePivotPoint( Mesh mesh, TextAnchor anchor = TextAnchor.LowerCenter, bool recalcualteBound = false )
	{
		Vector3[] vertices = mesh.vertices;
		float dX = 0f;
		float dY = 0f;
		
		float maxY, minY, minX, maxX, topMaxY, topMinY, topMinX, topMaxX, botMaxY, botMinY, botMinX, botMaxX;
		// Each case seeds its extremes from vertex 0 and scans the rest only for the bounds its
		// anchor needs.
		switch(anchor)
		{
		case TextAnchor.UpperLeft:
			topMaxY = vertices[0].y;
			minX = vertices[0].x;
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y > topMaxY)
					topMaxY = vertices[i].y;
				
				if(vertices[i].x < minX)
					minX = vertices[i].x;
			}
			
			dY = -topMaxY;
			dX = -minX;
			
			break;
			
		case TextAnchor.MiddleLeft:
			
			botMaxY = topMaxY = topMinY = botMinY = vertices[0].y;
			minX = vertices[0].x;
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y < topMinY)
					topMinY = vertices[i].y;
				
				if(vertices[i].y > topMaxY)
					topMaxY = vertices[i].y;
				
				
				
				if(vertices[i].x < minX)
					minX = vertices[i].x;
			}
			
			
			dY = -(topMinY + topMaxY) / 2;
			dX = -minX;
			
			break;
			
		case TextAnchor.LowerLeft:
			
			minY = botMaxY = botMinY = vertices[0].y;
			minX = vertices[0].x;
			
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y < minY)
					minY = vertices[i].y;
				if(vertices[i].x < minX)
					minX = vertices[i].x;
			}
			
			dY = -minY;	
			dX = -minX;
			
			break;
			
		case TextAnchor.LowerCenter:
			
			minY = vertices[0].y;
			minX = maxX = botMinX = botMaxX = vertices[0].x;
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y < minY)
					minY = vertices[i].y;
				
				// An else-if is enough because minX <= maxX always holds, so one x cannot be both
				// below the minimum and above the maximum.
				if(vertices[i].x < minX)
					minX = vertices[i].x;
				else if(vertices[i].x > maxX)
					maxX = vertices[i].x;
			}
			
			dY = -minY;	
			dX = -(minX + maxX) / 2;
			
			break;
			
		case TextAnchor.LowerRight:
			
			minY = vertices[0].y;
			maxX = vertices[0].x;
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y < minY)
					minY = vertices[i].y;
				
				if(vertices[i].x > maxX)
					maxX = vertices[i].x;
			}
			
			dY = -minY;
			dX = -maxX;
			
			break;
			
		case TextAnchor.UpperRight:
			
			topMaxY = vertices[0].y;
			maxX = vertices[0].x;
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y > topMaxY)
					topMaxY = vertices[i].y;
				if(vertices[i].x > maxX)
					maxX = vertices[i].x;
			}
			
			dY = -topMaxY;
			dX = -maxX;
			
			break;
			
		case TextAnchor.MiddleCenter:
			
			topMaxY = topMinY = botMaxY = botMinY = vertices[0].y;
			minX = maxX = vertices[0].x;
			
			
			for(int i = 1; i < vertices.Length; i ++)
			{
				if(vertices[i].y < topMinY)
					topMinY = vertices[i].y;
				
				if(vertices[i].y > topMaxY)
					topMaxY = vertices[i].y;
				
				if(vertices[i].x < minX)
					minX = vertices[i].x;
				else if(vertices[i].x > maxX)
					maxX = vertices[i].x;
				
			}
			
			
			dY = -(topMinY + topMaxY) / 2;
			dX = -(minX + maxX) / 2;
			
			break;
			
		default:
			break;
		}
		
		
		// Only x and y shift; z is kept.
		for(int i = 0; i < vertices.Length; i ++)
		{
			vertices[i] = new Vector3( vertices[i].x + dX, vertices[i].y + dY, vertices[i].z );
		}
		
		mesh.vertices = vertices;
		// Without the flag, the mesh bounds still describe the old position.
		if(recalcualteBound)
			mesh.RecalculateBounds();
		return new Vector3(dX, dY, 0.0f);
	}
	
	/// <summary>
	/// Adds a caller-given offset to every vertex, z included, and leaves bounds untouched. Passing
	/// the vector returned by the anchor version moves the mesh by the same amount again.
	/// </summary>
	public static void ChangePivotPoint( Mesh mesh, Vector3 offset )
	{
		Vector3[] vertices = mesh.vertices;
		for(int i = 0; i < vertices.Length; i ++)
		{
			vertices[i] = new Vector3( vertices[i].x + offset.x, vertices[i].y + offset.y, vertices[i].z + offset.z );
		}
		
		mesh.vertices = vertices;
	}
	
	public static void AddOffset( Mesh mesh, Vector3 v3 )
	{
		// v3 is added to every vertex. Triangles and UVs are left as they are.
		Vector3[] newVertices = new Vector3[mesh.vertices.Length];
		for(int i = 0; i < mesh.vertices.Length; i ++)
			newVertices[i] = mesh.vertices[i] + v3;
		
		mesh.vertices = newVertices;
	}
	
	/// <summary>
	/// Swaps the UVs of corners 0 and 3 and of corners 1 and 2. In the lower-left, upper-left,
	/// upper-right, lower-right order this trades left for right, mirroring the texture on the
	/// quad. It needs at least four UVs and only touches the first four.
	/// </summary>
	public static void FlipHorizontal(Mesh mesh)
	{
		Vector2[] originUVs = mesh.uv;
		Vector2 tempUv = originUVs[3]; 
		originUVs[3] = originUVs[0];
		originUVs[0] = tempUv;
		
		tempUv = originUVs[2];
		originUVs[2] = originUVs[1]; 
		originUVs[1] = tempUv;
		
		mesh.uv = originUVs;
	}

	/// <summary>
	/// Freeze current scale of mesh
	/// </summary>
	/// <param name="t">The transform.</param>
	public static void FreezeScale( Transform t )
	{
		// Bakes localScale into the shared mesh by scaling each vertex per axis; for example, (1,
		// 2, 0) with scale (2, 0.5, 1) becomes (2, 1, 0). Every object using this sharedMesh sees
		// the change, and localScale itself is not reset here.
		Mesh mesh = t.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v3 = mesh.vertices;
		for(int i = 0; i < v3.Length; i ++)
		{
			v3[i] = new Vector3( v3[i].x * t.localScale.x, v3[i].y * t.localScale.y, v3[i].z * t.localScale.z );
		}
		mesh.vertices = v3;
	}

	public static void FreezeRotation( Transform t )
	{
		// At identity there is nothing to bake, so the mesh is left alone.
		if(t.rotation == Quaternion.identity)
			return;

		Mesh mesh = t.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v3 = mesh.vertices;
		for(int i = 0; i < v3.Length; i ++)
		{
			// The two matrices cancel everything except the rotation. The first gives R*v + p - v,
			// and the second adds v - p, leaving R*v. Each vertex is thus turned by the world
			// rotation about the local origin, after which the transform's world rotation is
			// cleared. The edit goes to sharedMesh, so other users of that mesh change too.
			Matrix4x4 trsToTransform = Matrix4x4.TRS(t.position - v3[i], t.rotation, Vector3.one);
			Matrix4x4 trsToZero = Matrix4x4.TRS(v3[i] - t.position, Quaternion.identity, Vector3.one);
			v3[i] = trsToTransform.MultiplyPoint3x4(v3[i]);
			v3[i] = trsToZero.MultiplyPoint3x4(v3[i]);
		}
		mesh.vertices = v3;
		t.rotation = Quaternion.identity;
	}

	public static void FreezeLocalTransform(Transform t)
	{
		// Recentres the mesh by subtracting the vertex average from every vertex and adding it to
		// the world position, so the mesh centre sits on the pivot. The position change adds a
		// local offset unchanged in world space, so it matches only when no rotation or scale
		// applies. A mesh with no vertices gives a NaN average.
		Mesh me = t.GetComponent<MeshFilter>().mesh;
		Vector3[] verticesList = me.vertices;
		Vector3 sum = Vector3.zero;
		
		for(int i = 0; i < verticesList.Length; i ++)
		{
			sum += verticesList[i];
		}
		
		sum /= verticesList.Length;

		for(int i = 0; i < verticesList.Length; i ++)
		{
			verticesList[i] -= sum;
		}
		
		t.position += sum;
		me.vertices = verticesList;
	}


	/// <summary>
	/// Rotates the around.
	/// </summary>
	public static void RotateAround( Mesh mesh, Vector3 pivotoint, Quaternion rotation )
	{
		// Each vertex is moved into pivot-relative space, rotated and moved back: v' = R*(v -
		// pivot) + pivot. Rotating (2,0,0) by 90 degrees about y around pivot (1,0,0) gives
		// (1,0,-1).
		Matrix4x4 trsToZero = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		Vector3[] vertices = mesh.vertices;
		for(int i = 0; i < vertices.Length; i ++)
		{
			vertices[i] = trsToZero.MultiplyPoint3x4(vertices[i] - pivotoint) + pivotoint;
		}
		mesh.vertices = vertices;
	}
	
	/// <summary>
	/// Gets the center point.
	/// </summary>
	public static Vector3 GetCenterPoint( Mesh mesh )
	{
		// Returns the plain mean of vertex positions, not the bounds centre, so repeated or
		// densely packed vertices pull it toward them; for (0,0,0), (2,0,0), (2,2,0) and (0,2,0)
		// the result is (1,1,0).
		Vector3 sumPos = Vector3.zero;
		Vector3[] vertices = mesh.vertices;
		for(int i = 0; i < vertices.Length; i ++)
		{
			sumPos += vertices[i];
		}
		sumPos /= vertices.Length;
		return sumPos;
	}
	
	public static void FromTK2DMesh(Transform t)
	{
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		// Rebuilds a four-vertex quad so its corners come out in the order the split methods read:
		// old 0, 2, 3 and 1 become new 0, 1, 2 and 3, with UVs following the same mapping. The new
		// triangles 0-1-2 and 0-2-3 fan from corner 0, and any vertices past the fourth are
		// dropped.
		Vector3[] vertices = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		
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
		mesh.triangles = new int[]{0, 1, 2, 0, 2, 3};
	}
	
	/// <summary>
	/// Cuts the quad into an xPortion by yPortion grid and splits every cell into four triangles
	/// meeting at its centre. It keeps or drops each triangle by sampling the renderer's texture,
	/// then replaces the filter's mesh with the kept ones. For xPortion 2 and yPortion 3 there are
	/// 24 candidate triangles. The texture must be a Texture2D that allows GetPixelBilinear.
	/// </summary>
	public static void TrimMesh( Transform t, int xPortion, int yPortion, 
		bool containLessArea = true, float alphaCutoff = 0.1f)
	{
		// read mesh information
		MeshFilter filter = t.GetComponent<MeshFilter>();

		Mesh mesh = filter.mesh;
		
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = mesh.uv;
		
		Texture2D tex = (Texture2D)t.GetComponent<Renderer>().sharedMaterial.mainTexture;
		
		// Four records per cell; each holds a lone triangle with its own three vertices, so
		// neighbouring triangles share no vertex indices.
		MeshInfo[] meshInfo = new MeshInfo[xPortion * yPortion * 4];
		
		int meshInfoId = 0;
		
		
		float deltaY, baseY;
		float deltaZ, baseZ;
		float deltaX, baseX;
		
		
		// Every generated vertex takes the z of corner 0.
		deltaZ = vertices[0].z;
		baseZ = vertices[0].x;
		
		// Corners 0 and 2 give the lower-left and upper-right of the grid, both in position and in
		// UV.
		float leftX = vertices[0].x, rightX = vertices[2].x, 
			rightY = vertices[2].y, leftY = vertices[0].y,
				deltaQuadWidth = (rightX - leftX) / xPortion,
				deltaQuadHeight = (rightY - leftY) / yPortion;
				
		float leftTexU = uv[0].x, rightTexU = uv[2].x,
			rightTexV = uv[2].y, leftTexV = uv[0].y,
				deltaTexU = (rightTexU - leftTexU) / xPortion, 
				deltaTexV = (rightTexV - leftTexV) / yPortion;
		
		for(int i = 0; i < xPortion; i ++)
		{
			for(int j = 0; j < yPortion; j ++)
			{
				// Here baseX and baseY are the left and bottom edges of cell (i, j), and deltaX
				// and deltaY are its right and top edges.
				baseX = leftX + i * deltaQuadWidth;
				deltaX = leftX + (i + 1) * deltaQuadWidth;
				
				deltaY = leftY + (j + 1) * deltaQuadHeight;
				baseY = leftY + j * deltaQuadHeight;
				
				// to track the uv sample
				
				float baseU = leftTexU + i * deltaTexU;
				float deltaU = leftTexU + (i + 1) * deltaTexU;
				float deltaV = leftTexV + (j + 1) * deltaTexV;
				float baseV = leftTexV + j * deltaTexV;
				
				
				//create a little square which split into four triangle
				meshInfo[meshInfoId] = new MeshInfo();
				// Record 0 of the cell runs top-left, top-right, centre, which is the triangle
				// against the top edge. Records 1, 2 and 3 below are the bottom, left and right
				// triangles.
				meshInfo[meshInfoId].vertices = new Vector3[]
				{
					new Vector3(baseX, deltaY, deltaZ),
					new Vector3(deltaX, deltaY, deltaZ),
					new Vector3((baseX + deltaX) / 2f, (deltaY + baseY) / 2f, deltaZ),
				};
				
				// UVs mirror the positions one for one, so sampling in MeshInfo tests the texels
				// drawn under that triangle.
				meshInfo[meshInfoId].uvs = new Vector2[]
				{
					new Vector2(baseU, deltaV),
					new Vector2(deltaU, deltaV),
					new Vector2((baseU + deltaU) / 2f, (deltaV + baseV) / 2f),
				};
				
				meshInfo[meshInfoId].triangles = new int[]{0, 1, 2};
				
				meshInfoId++;
				
				
				
				meshInfo[meshInfoId] = new MeshInfo();
				meshInfo[meshInfoId].vertices = new Vector3[]
				{
					new Vector3(baseX, baseY, deltaZ),
					new Vector3((baseX + deltaX) / 2f, (deltaY + baseY) / 2f, deltaZ),
					new Vector3(deltaX, baseY, deltaZ),
				};
				meshInfo[meshInfoId].uvs = new Vector2[]
				{
					new Vector2(baseU, baseV),
					new Vector2((baseU + deltaU) / 2f, (deltaV + baseV) / 2f),
					new Vector2(deltaU, baseV),
				};
				meshInfo[meshInfoId].triangles = new int[]{0, 1, 2};
				meshInfoId++;
				
				
				
				
				meshInfo[meshInfoId] = new MeshInfo();
				meshInfo[meshInfoId].vertices = new Vector3[]
				{
					new Vector3(baseX, deltaY, deltaZ),
					new Vector3((baseX + deltaX) / 2f, (deltaY + baseY) / 2f, deltaZ),
					new Vector3(baseX, baseY, deltaZ),
				};
				meshInfo[meshInfoId].uvs = new Vector2[]
				{
					new Vector2(baseU, deltaV),
					new Vector2((baseU + deltaU) / 2f, (deltaV + baseV) / 2f),
					new Vector2(baseU, baseV),
				};
				meshInfo[meshInfoId].triangles = new int[]{0, 1, 2};
				meshInfoId++;
				
				
				
				meshInfo[meshInfoId] = new MeshInfo();
				meshInfo[meshInfoId].vertices = new Vector3[]
				{
					new Vector3(deltaX, baseY, deltaZ),
					new Vector3((baseX + deltaX) / 2f, (deltaY + baseY) / 2f, deltaZ),
					new Vector3(deltaX, deltaY, deltaZ),
				};
				meshInfo[meshInfoId].uvs = new Vector2[]
				{
					new Vector2(deltaU, baseV),
					new Vector2((baseU + deltaU) / 2f, (deltaV + baseV) / 2f),
					new Vector2(deltaU, deltaV),
				};
				meshInfo[meshInfoId].triangles = new int[]{0, 1, 2};
				meshInfoId++;
			}
		}
		
		// With containLessArea, a triangle survives only if no corner sample and not its centre
		// sample has alpha at or under alphaCutoff. Otherwise it survives if any of those samples
		// is above the cutoff. The first rule therefore keeps a subset of what the second keeps.
		if(containLessArea) // kept visible-area need less quad
		{
			for(int i = 0; i < meshInfo.Length; i ++)
			{
				meshInfo[i].toBeUsed = ! meshInfo[i].haveVerticesPosTransparent(tex, alphaCutoff);
			}
		}
		else // vice versa
		{
			for(int i = 0; i < meshInfo.Length; i ++)
			{
				meshInfo[i].toBeUsed = meshInfo[i].haveVerticesPosNotTransparent(tex, alphaCutoff);
			}
		}

		// The new mesh holds only positions, UVs and triangles, and it replaces the filter's mesh
		// outright.
		filter.mesh = MeshInfo.CreateMeshWithFixedLengthContent( meshInfo );
		filter.mesh.name = "zzz";
	}

	public static int[] ReverseTriangleFace( int[] triangle )
	{
		// Passes the second and third index of each triple to UtilLib.Swap, turning 0-1-2 into
		// 0-2-1 when the two are exchanged. It works on the given array and returns that same
		// array, and the length must be a multiple of three.
		for(int i = 0; i < triangle.Length; i += 3)
		{
			ConsoleApplication1.UtilLib.Swap( ref triangle[i + 1], ref triangle[i + 2] );
		}

		return triangle;
	}

	public static void ModifyColor( Mesh mesh, Color32 color )
	{
		// One colour per vertex, sized by vertexCount so the array length matches the mesh.
		Color32[] colors = new Color32[mesh.vertexCount];
		for(int i = 0; i < colors.Length; i ++)
		{			
			colors[i] = color;
		}

		mesh.colors32 = colors;
	}

	/// <summary>
	/// Changes the alpha.
	/// </summary>
	/// <param name="mesh">Mesh.</param>
	/// <param name="deltaAlpha">Delta alpha.</param>
	public static void ChangeAlpha( Mesh mesh, float deltaAlpha )
	{
		// Adds deltaAlpha to every existing vertex colour; nothing here clamps the result.
		Color[] colors = mesh.colors;
		for(int i = 0; i < colors.Length; i ++)
		{			
			colors[i].a += deltaAlpha;
		}
		mesh.colors = colors;
	}

	public static void SetGradientColorToMesh( Mesh mesh, Color32 leftColor, Color32 rightColor )
	{
		Vector3[] vertices = mesh.vertices;
		Color32[] colors = new Color32[vertices.Length];
		float maxX = vertices[0].x, minX = vertices[0].x;
		for(int i = 1; i < vertices.Length; i ++)
		{
			if(vertices[i].x < minX)
				minX = vertices[i].x;
			if(vertices[i].x > maxX)
				maxX = vertices[i].x;
		}
		// Colour follows each vertex's place in the mesh's x span. With x from -2 to 2, a vertex
		// at x 1 gets t = 3/4, three quarters of the way from leftColor to rightColor. Only x
		// matters, so vertices stacked vertically share one colour.
		float espX = maxX - minX;
		for(int i = 0; i < vertices.Length; i ++)
		{
			colors[i] = Color32.Lerp(leftColor, rightColor, (vertices[i].x - minX) / espX );
		}
	
		mesh.colors32 = colors;
	}
	
	#region declaration section

	/// <summary>
    /// Take for mesh parse
	/// </summary>
    public class MeshInfo
    {
        /// <summary>
        /// Parallel arrays for one piece: uvs pairs one for one with vertices, and triangles
        /// indexes this record's own vertices from zero.
        /// </summary>
        public Vector3[] vertices;
        public Vector2[] uvs;
        public int[] triangles;
        /// <summary>
        /// Starts true. TrimMesh overwrites it with the sampling result, and
        /// CreateMeshWithFixedLengthContent skips any record where it is false.
        /// </summary>
        public bool toBeUsed = true;
        

		public MeshInfo()
		{
		}
        /// <summary>
        /// Create the fixed length content.
        /// Parse various mesh info into single mesh.
        /// </summary>
        /// <returns>The fixed length content.</returns>
        public static Mesh CreateMeshWithFixedLengthContent(MeshInfo[] meshInfo)
        {
            int effectiveLength = 0;
            for (int i = 0; i < meshInfo.Length; i++)
            {
                if (meshInfo[i].toBeUsed)
                    effectiveLength++;
            }

            // Output sizes come from record 0, so every record must have the same vertex and
            // triangle counts; an empty input array fails here.
            Vector3[] v3 = new Vector3[effectiveLength * meshInfo[0].vertices.Length];
            Vector2[] v2 = new Vector2[v3.Length];
            int[] triangles = new int[effectiveLength * meshInfo[0].triangles.Length];



            // effectiveLength is reused as the running vertex count. A record's triangles are
            // written before its vertices, so each index is shifted by the vertices already
            // placed: the second kept triangle's 0, 1, 2 become 3, 4, 5.
            effectiveLength = 0;
            int index = 0;
            for (int i = 0; i < meshInfo.Length; i++)
            {
                if (meshInfo[i].toBeUsed)
                {
                    for (int j = 0; j < meshInfo[i].triangles.Length; j++)
                    {
                        triangles[index] = meshInfo[i].triangles[j] + effectiveLength;
                        index++;
                    }

                    for (int j = 0; j < meshInfo[i].vertices.Length; j++)
                    {
                        v3[effectiveLength] = meshInfo[i].vertices[j];
                        v2[effectiveLength] = meshInfo[i].uvs[j];
                        effectiveLength++;
                    }
                }
            }

            // If no record is kept, the mesh gets empty arrays.
            return new Mesh() { vertices = v3, uv = v2, triangles = triangles };

        }



		public static void CombineMesh(MeshInfo[] meshInfo)
		{
			// Treats the records as a square grid of cells with four records each: 36 records give
			// 9 cells and squareRoot 3. Cell (i, j) starts at record (j*squareRoot + i)*4.
			int squareRoot = (int)Mathf.Sqrt(meshInfo.Length / 4);
			
			MeshInfo[] newMeshInfoU = new MeshInfo[meshInfo.Length / 4];
			
			MeshInfo[] newMeshInfoD = new MeshInfo[meshInfo.Length / 4];
			
			MeshInfo[] newMeshInfoR = new MeshInfo[meshInfo.Length / 4];
			
			MeshInfo[] newMeshInfoL = new MeshInfo[meshInfo.Length / 4];
			
			int currU = 0, currD = 0, currR = 0, currL = 0;
			// current column
			for(int i = 0; i < squareRoot; i ++)
			{
				//current row
				for(int j = 0; j < squareRoot; j ++)
				{
					// The two diagonals split the grid into four wedges. A cell on a diagonal
					// sends records 0 and 3 to one wedge list and records 2 and 1 to another,
					// chosen by whether i is below squareRoot/2. Every other cell puts all four
					// records into the list of the wedge it lies in.
					if(j == i || squareRoot - i - 1 == j)
					{
						if(j == i) // on left-up line
						{
							if(i < squareRoot / 2)
							{
								newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4];
								newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
								
								newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
								newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
							}
							else
							{
								newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
								newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
								
								
								newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4];
								newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
							}
							
						}
						else // on right-up line
						{
							
							if(i < squareRoot / 2)
							{
								newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4];
								newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
								
								newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
								newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
							}
							else
							{
								newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
								newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
								
								
								newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4];
								newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
							}
						}
					}
					else if(i > j && squareRoot - i - 1 > j)
					{
						// on up triangle
						newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4];
						newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
						
						newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
						newMeshInfoU[currU ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
					}
					else if(i < j && squareRoot - i - 1 > j)
					{
						// on down triangle
						newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
						newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
						
						newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4];
						newMeshInfoD[currD ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
					}
					else if(i > j && squareRoot - i - 1 < j)
					{
						// on right triangle
						newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4];
						newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
						
						newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
						newMeshInfoR[currR ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
					}
					else
					{
						// on left triangle
						newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4 + 2];
						newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4 + 1];
						
						newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4];
						newMeshInfoL[currL ++] = meshInfo[(j * squareRoot + i) * 4 + 3];
					}
				}
			}
			
		}
		
		/// <summary>
		/// Returns true as soon as any record is marked not to be used, and false for an empty
		/// array.
		/// </summary>
		private static bool HaveToBeDiscardMeshInfo(MeshInfo[] meshInfo)
		{	
			for(int i = 0; i < meshInfo.Length; i ++)
			{
				if(! meshInfo[i].toBeUsed)
					return true;
			}
			
			return false;
		}

		#region read uv sample
		public void PrepareReadColor(){}
		#region read limited sample
		/// <summary>
		/// Samples a flat Color32 array laid out row by row, at index column + width*row. The UV is
		/// scaled to texels, rounded and capped at the last column or row: with texWidth 256, u 0.5
		/// reads column 128 and u 1.0 is capped to 255. Returns true on the first sample whose
		/// alpha is exactly 0; no centre sample is taken here.
		/// </summary>
		public bool haveVerticesPosTransparent( Color32[] pixels, int texWidth, int texHeight)
		{
			for(int i = 0; i < this.uvs.Length; i ++)
			{
				if(pixels[ Mathf.Min( (int)Mathf.Round( texWidth * this.uvs[i].x ), texWidth - 1 ) + texWidth * Mathf.Min( (int)Mathf.Round( texHeight * this.uvs[i].y ), texHeight - 1 ) ].a == 0)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Tests colour, not alpha: it returns true when any vertex's texel has red, green and blue
		/// all above 239.
		/// </summary>
		public bool haveVerticesPosNotTransparent( Color32[] pixels, int texWidth, int texHeight)
		{
			
			for(int i = 0; i < this.uvs.Length; i ++)
			{
				// The column is u*width truncated. The row is v*height truncated minus one, held
				// at zero or above, so v 0.5 on a texture 128 tall reads row 63. An index past the
				// end is pulled back to the last pixel.
				int index = (int)(texWidth * this.uvs[i].x) + texWidth *
						((int)Mathf.Max(texHeight * this.uvs[i].y ) - 1 < 0 ? 0 : (int)Mathf.Max(texHeight * this.uvs[i].y ) - 1);
				
				if(index >= pixels.Length)
					index = pixels.Length - 1;

				if(pixels[ index ].r > 239f
				   && pixels[ index ].g > 239f
				   && pixels[ index ].b > 239f)
				{
					return true;
				}
			}
			
			return false;
		}
		#endregion

		#region read unlimited sample(using GetPixel/GetPixelBilinear)
		/// <summary>
		/// Haves the vertices POSITION transparent.
		/// </summary>
		/// <returns><c>true</c>, if vertices POSITION transparent was haved, <c>false</c> otherwise.</returns>
		/// <param name="tex">Tex.</param>
		/// <param name="alphaCutoff">Alpha cutoff threshold, can be ignorable.</param>
		public bool haveVerticesPosTransparent( Texture2D tex, float alphaCutoff = 0f)
		{
			// Samples with GetPixelBilinear at each vertex UV and, if none is at or under
			// alphaCutoff, once more at the mean UV, which for a triangle is its centroid. Any one
			// sample at or under the cutoff makes the result true. The texture must be readable
			// for GetPixelBilinear.
			Vector2 avg = Vector2.zero;
			for(int i = 0; i < this.uvs.Length; i ++)
			{
				if(tex.GetPixelBilinear(uvs[i].x, uvs[i].y).a <= alphaCutoff)
				{
					return true;
				}
				avg += uvs[i];
			}
			avg /= this.uvs.Length;
			if( tex.GetPixelBilinear(avg.x, avg.y).a <= alphaCutoff)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Haves the vertices POSITION not transparent.
		/// </summary>
		/// <returns><c>true</c>, if vertices POSITION not transparent was haved, <c>false</c> otherwise.</returns>
		/// <param name="tex">Tex.</param>
		/// <param name="alphaCutoff">Alpha cutoff threshold, can be ignorable.</param>
		public bool haveVerticesPosNotTransparent( Texture2D tex, float alphaCutoff = 0f)
		{
			// Mirror of the check above: returns true as soon as a vertex UV or the mean UV
			// samples above alphaCutoff, so it is false only when every sample is at or under the
			// cutoff.
			Vector2 avg = Vector2.zero;
			for(int i = 0; i < this.uvs.Length; i ++)
			{
				if(tex.GetPixelBilinear(uvs[i].x, uvs[i].y).a > alphaCutoff)
				{
					return true;
				}
				avg += uvs[i];
			}
			avg /= this.uvs.Length;
			if( tex.GetPixelBilinear(avg.x, avg.y).a > alphaCutoff)
			{
				return true;
			}
			return false;
		}
		#endregion
		#endregion
    }

	#endregion
}
