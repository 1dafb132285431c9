/*
 * Builds a straight tunnel between two grid cells from four textured quads (floor, ceiling and two
 * walls), each centred on the world position of the midpoint between the endpoints. The tunnel
 * runs along z when the x coordinates match and along x otherwise, with the endpoints first
 * ordered so that `from` holds the smaller coordinate. After each CreateRect.Create call,
 * CreateRect.tmpR sets that face's texture tiling, so each create and its tiling line stay paired.
 * Create, CreateRoom and CreateIntersection have empty bodies.
 */
using UnityEngine;

public class CreateDungeon {
	/// <summary>
	/// World length of one grid cell along the tunnel; halfCellSize is exactly half of it and gives
	/// the tunnel's half-width.
	/// </summary>
	private const float cellSize=5.1851845f;
	private const float halfCellSize=2.5925922f;
	private const float halfTunnelHeight=2.0691814f;
	
	public static void Create(){
			
    }
    
    /// <summary>
    /// Only x is compared when choosing the axis, so a pair that differs in both x and z is built
    /// west to east. Null textures are passed straight to CreateRect.
    /// </summary>
    public static void CreateTunnel(Int3 fromPos, Int3 toPos, Texture floorTex=null, Texture ceilingTex=null, Texture wallTex=null){
    	Int3 from, to;
    	if(fromPos.x==toPos.x){
    		//From North to South
    		if(fromPos.z<toPos.z){
    			from=fromPos;
    			to=toPos;
    		}else{
    			from=toPos;
    			to=fromPos;
    		}
    		
    		// Lowering to.z by one makes the length cover only the cells strictly between the
    		// endpoints. Example: from.z=2 and to.z=6 give halfLength=(5-2)*0.5*cellSize, a
    		// three-cell tunnel over cells 3 to 5. to.z is restored before the midpoint (2+6)/2=4
    		// is taken. Adjacent endpoints give zero length.
    		to.z-=1;
    		float halfLength=(to.z-from.z)*0.5f*cellSize;
    		to.z+=1;
    		// Cross-section corners at the near end, in the order bottom-left, top-left,
    		// top-right, bottom-right. backSquare is the same at the far end, so each face takes
    		// matching indices from both arrays.
    		Vector3[] frontSquare=new Vector3[]{
    		new Vector3(-halfCellSize,-halfTunnelHeight,-halfLength),
    		new Vector3(-halfCellSize,halfTunnelHeight,-halfLength),
    		new Vector3(halfCellSize,halfTunnelHeight,-halfLength),
    		new Vector3(halfCellSize,-halfTunnelHeight,-halfLength)
    		};
    		
    		Vector3[] backSquare=new Vector3[]{
    		new Vector3(-halfCellSize,-halfTunnelHeight,halfLength),
    		new Vector3(-halfCellSize,halfTunnelHeight,halfLength),
    		new Vector3(halfCellSize,halfTunnelHeight,halfLength),
    		new Vector3(halfCellSize,-halfTunnelHeight,halfLength)
    		};
    		
    		//Floor
    		CreateRect.Create(new Vector3[]{frontSquare[0],backSquare[0],backSquare[3],frontSquare[3]},floorTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		// Tiles the texture once per interior cell along the length: 6-2-1=3 in the example
    		// above.
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.z-from.z-1);
    		//Ceiling
    		CreateRect.Create(new Vector3[]{frontSquare[2],backSquare[2],backSquare[1],frontSquare[1]},ceilingTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.z-from.z-1);
    		//Left
    		CreateRect.Create(new Vector3[]{frontSquare[0],frontSquare[1],backSquare[1],backSquare[0]},wallTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.z-from.z-1);
    		//Right
    		CreateRect.Create(new Vector3[]{backSquare[3],backSquare[2],frontSquare[2],frontSquare[3]},wallTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.z-from.z-1);
    		
    	}else{
    		//From West to East
    		if(fromPos.x<toPos.x){
    			from=fromPos;
    			to=toPos;
    		}else{
    			from=toPos;
    			to=fromPos;
    		}
    		// Same interior-cell trimming as the north-south branch, applied along x.
    		to.x-=1;
    		float halfLength=(to.x-from.x)*0.5f*cellSize;
    		to.x+=1;

    		// Here the ends lie on x, and the corners run from +z to -z, so the face index
    		// patterns below match the north-south branch.
    		Vector3[] frontSquare=new Vector3[]{
    		new Vector3(-halfLength,-halfTunnelHeight,halfCellSize),
    		new Vector3(-halfLength,halfTunnelHeight,halfCellSize),
    		new Vector3(-halfLength,halfTunnelHeight,-halfCellSize),
    		new Vector3(-halfLength,-halfTunnelHeight,-halfCellSize),
    		};
    		
    		Vector3[] backSquare=new Vector3[]{
    		new Vector3(halfLength,-halfTunnelHeight,halfCellSize),
    		new Vector3(halfLength,halfTunnelHeight,halfCellSize),
    		new Vector3(halfLength,halfTunnelHeight,-halfCellSize),
    		new Vector3(halfLength,-halfTunnelHeight,-halfCellSize),
    		};		
    		
    		//Floor
    		CreateRect.Create(new Vector3[]{frontSquare[0],backSquare[0],backSquare[3],frontSquare[3]},floorTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.x-from.x-1);
    		//Ceiling
    		CreateRect.Create(new Vector3[]{frontSquare[2],backSquare[2],backSquare[1],frontSquare[1]},ceilingTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.x-from.x-1);
    		//Left
    		CreateRect.Create(new Vector3[]{frontSquare[0],frontSquare[1],backSquare[1],backSquare[0]},wallTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.x-from.x-1);
    		//Right
    		CreateRect.Create(new Vector3[]{backSquare[3],backSquare[2],frontSquare[2],frontSquare[3]},wallTex).transform.position=DungeonTerrain.GetWorldPos_MiddleY((from+to)/2f);
    		CreateRect.tmpR.material.mainTextureScale=new Vector2(1,to.x-from.x-1);
    		
    	}
    }
    
    public static void CreateRoom(){
    }
    
    public static void CreateIntersection(Int3 pos){
    }
}
