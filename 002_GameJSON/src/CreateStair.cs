/*
 * Generates a staircase mesh in code and can box it in with two side walls and a sloped top board,
 * all reparented under one empty GameObject. Create builds a single mesh of treads and risers;
 * CreateWithWall adds three CreateRect quads sized from numOfStep, stepHeight, stepDepth and
 * wallHeight, then attaches the stair mesh last.
 */
using UnityEngine;

public class CreateStair : MonoBehaviour {
    /// <summary>
    /// Create stair with connecting wall board on left, top, and right
    /// </summary>
    public static Transform CreateWithWall(int numOfStep, float stepWidth, float stepHeight, float stepDepth, float wallHeight, Texture wallTex=null, Texture ceilingTex=null, Texture stairTex=null){
    	// Every part is parented here, so moving the returned Transform moves the whole stair.
    	Transform stair=new GameObject().transform;
    	GameObject go;
    	//Left
    	go=CreateRect.Create(new Vector3[]{
    	new Vector3(0,0,0),
    	new Vector3(0,numOfStep*stepHeight+wallHeight,0),
    	new Vector3(0,numOfStep*stepHeight+wallHeight,numOfStep*stepDepth),
    	new Vector3(0,0,numOfStep*stepDepth)},wallTex);
    	go.transform.parent=stair;
    	//Right
    	go=CreateRect.Create(new Vector3[]{
    	new Vector3(stepWidth,0,0),
    	new Vector3(stepWidth,0,numOfStep*stepDepth),
    	new Vector3(stepWidth,numOfStep*stepHeight+wallHeight,numOfStep*stepDepth),
    	new Vector3(stepWidth,numOfStep*stepHeight+wallHeight,0)},wallTex);
    	go.transform.parent=stair;
    	//Top
    	go=CreateRect.Create(new Vector3[]{
    	new Vector3(stepWidth,wallHeight,0),
    	new Vector3(stepWidth,numOfStep*stepHeight+wallHeight,numOfStep*stepDepth),
    	new Vector3(0,numOfStep*stepHeight+wallHeight,numOfStep*stepDepth),
    	new Vector3(0,wallHeight,0)},ceilingTex);
    	go.transform.parent=stair;
    	//Stair
    	go=Create(numOfStep, stepWidth, stepHeight, stepDepth, stairTex);
    	go.transform.parent=stair;
    	return stair;
    }
    
    /// <summary>
    /// Create stair at x>0 and y ard z=0
    /// </summary>
    public static GameObject Create(int numOfStep, float stepWidth, float stepHeight, float stepDepth, Texture stairTex=null){
		// Each step gets 8 vertices (4 for its tread, 4 for its riser) and 12 indices (two
		// triangles per face). For numOfStep=2 that is 16 vertices and 24 indices. Vertices are
		// not shared between faces, so tread and riser carry separate UVs. Zero steps give an
		// empty mesh.
		Vector3[] vs=new Vector3[numOfStep*8];
		Vector2[] uvs=new Vector2[numOfStep*8];
		int[] triangles=new int[numOfStep*12]; //Clockwise
		
		float y=0;
		float z=0;
		
		
		int vsCount=0;
		int uvCount=0;
		int tCount=0;
		// Step i's tread lies at height y=i*stepHeight, from z=i*stepDepth to one stepDepth
		// further. Its riser then stands at that far z and climbs one stepHeight.
		for(int i=0; i<numOfStep; i++){
			vs[vsCount++]=new Vector3(0,y,z);
			vs[vsCount++]=new Vector3(stepWidth,y,z);
			z+=stepDepth;
			vs[vsCount++]=new Vector3(0,y,z);
			vs[vsCount++]=new Vector3(stepWidth,y,z);
			
			vs[vsCount++]=new Vector3(0,y,z);
			vs[vsCount++]=new Vector3(stepWidth,y,z);
			y+=stepHeight;
			vs[vsCount++]=new Vector3(0,y,z);
			vs[vsCount++]=new Vector3(stepWidth,y,z);
			
			uvs[uvCount++]=new Vector2(0,0);
			uvs[uvCount++]=new Vector2(1,0);
			uvs[uvCount++]=new Vector2(0,1);
			uvs[uvCount++]=new Vector2(1,1);
			
			// The riser maps only one third of the texture in each direction, while the tread uses
			// the full texture.
			uvs[uvCount++]=new Vector2(0,0);
			uvs[uvCount++]=new Vector2(1/3f,0);
			uvs[uvCount++]=new Vector2(0,1/3f);
			uvs[uvCount++]=new Vector2(1/3f,1/3f);
			
			// a is the step's first vertex. Triangles 0-2-1 and 1-2-3 cover the tread, and 4-6-5
			// and 5-6-7 cover the riser.
			int a=i*8;
			triangles[tCount++]=a+0;
			triangles[tCount++]=a+2;
			triangles[tCount++]=a+1;
			triangles[tCount++]=a+1;
			triangles[tCount++]=a+2;
			triangles[tCount++]=a+3;
			
			triangles[tCount++]=a+4;
			triangles[tCount++]=a+6;
			triangles[tCount++]=a+5;
			triangles[tCount++]=a+5;
			triangles[tCount++]=a+6;
			triangles[tCount++]=a+7;
		}
		
		
		Mesh mesh=new Mesh();
		mesh.vertices=vs;
		mesh.uv=uvs;
		mesh.triangles=triangles;
		GameObject go=new GameObject();
		go.AddComponent<MeshFilter>().mesh=mesh;
		Renderer r=go.AddComponent<MeshRenderer>();
		// Reading r.material gives this renderer its own material instance, which is textured,
		// switched to the current GUI shader and tinted white.
		r.material.mainTexture=stairTex;
		r.material.shader=GUILibObjectPlugin.currentGUIShader;
		r.material.color=Color.white;
		return go;
    }
}
