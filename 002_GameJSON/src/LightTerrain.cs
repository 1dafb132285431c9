/*
 * Scrolls four road tiles along z behind layered backgrounds, then slows to a stop and enters
 * battle. Create instantiates the tiles 16.38 units apart and stacks four background layers
 * through GUI3DLib at falling depths; the ship and wave layers get moveBackground. _UpdateMove
 * shifts every tile by moveSpeed each frame. When the trailing tile passes z -13.0955, it is moved
 * just past the farthest tile. After timePerMove the tiles decelerate to zero, and the method then
 * unhooks itself and calls Labyrinth.instance.EnterBattleZone(true).
 */
using UnityEngine;

public class LightTerrain : RepeatTerrain
{
	public Transform backGround1T;
	public Transform backGround2T;
	public Transform backGround3T;
	public Transform backGround4T;
	public GameObject background1_GO, background2_GO;
	
	void Awake()
	{
		// Writing to the prefab's sharedMaterial means the copy that Create instantiates from
		// backGround1T uses the stage textures too.
		Material mat = backGround1T.GetComponent<Renderer>().sharedMaterial;
		mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

		SetRoadTexture();
	
		instance = this;
	}
	
	public override void Create()
	{
		myT = base.transform;

		moveSpeed = 5;
		oMoveSpeed = moveSpeed;
		
		LabyrinthCamera.thisCamera.farClipPlane = 500;

		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color ( 65.0f/255, 55.0f/255, 11.0f/255, 1 );
		
		floor_T = new Transform[4];
		_highestFloorID = 3;
		for (int rArg = 0; rArg < 4; rArg++) 
		{
			// Tiles start at z = 3.2845, 19.6645, 36.0445 and 52.4245. Index 3 is the farthest,
			// hence _highestFloorID = 3.
			floor_T[rArg] = (Transform)Instantiate(roadPrefab, new Vector3(-10, 8, 3.2845f + 16.38f * rArg), Quaternion.Euler(0, 0, 0));
			floor_T[rArg].localScale = new Vector3(0.135f, 0.1181f, 0.1181f);
			
			floor_T[rArg].parent = myT;
		}
		
		//background0 - PirateShip
		GUI3DLib.changeDepth(62);
		Transform bg0_T = (Transform)Instantiate(backGround4T);
		Transform[] bg0_goChildren = new Transform[4];

		//地平線永遠不動
		bg0_goChildren = bg0_T.GetComponentsInChildren<Transform>();
		int i;
		// GetComponentsInChildren lists the root first. Every mesh in this loop has its pivot
		// shifted by -400 on z, and only entry 0, the root, is also translated +400.
		for (i = 0; i <= bg0_T.transform.childCount; i++)
		{
			if(i==0){
				ModifyMesh.ChangePivotPoint(bg0_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -400));
				bg0_goChildren[i].Translate(0, 0f, 400);
				continue;
			}
			ModifyMesh.ChangePivotPoint(bg0_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -400));
		}

		Transform bg0_Pic = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.66666f, bg0_T);
		// After addGO places it, the whole layer is pushed another 400 along z. The ship and wave
		// layers below repeat this pattern with 300 and 200.
		bg0_T.Translate(0, 0, 400);
		bg0_Pic.parent = myT;

		//background1 - Ship
		GUI3DLib.changeDepth(60);
		Transform bg1_T = (Transform)Instantiate(backGround1T);
		Transform[] bg1_goChildren = new Transform[4];

		//地平線永遠不動
		bg1_goChildren = bg1_T.GetComponentsInChildren<Transform>();
		for (i = 0; i <= bg1_T.transform.childCount; i++)
		{
			if(i==0){
				ModifyMesh.ChangePivotPoint(bg1_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -300));
				bg1_goChildren[i].Translate(0, 0f, 300);
				continue;
			}
			ModifyMesh.ChangePivotPoint(bg1_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -300));
		}
		
		Transform bg1_Pic = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.33333f, bg1_T);
		bg1_T.Translate(0, 0, 300);
		bg1_Pic.parent = myT;
		background1_GO = bg1_Pic.gameObject;
		background1_GO.AddComponent<moveBackground>();
		// Both moving layers pass values scaled by their own x scale. The third argument has
		// opposite signs, -1 here and 1 for the wave layer.
		background1_GO.GetComponent<moveBackground>().Mystart(128.0f*background1_GO.transform.localScale.x, 1280.0f*background1_GO.transform.localScale.x, -1f, 0.0525f);
		bg1_T.gameObject.layer = 10;

		
		//background2 - Wave
		GUI3DLib.changeDepth(58);
		Transform bg2_T = (Transform)Instantiate(backGround2T);
		Transform[] bg2_goChildren = new Transform[4];
		//地平線永遠不動
		bg2_goChildren = bg2_T.GetComponentsInChildren<Transform>();
		for (i = 0; i <= bg2_T.transform.childCount; i++)
		{
			if(i==0){
				ModifyMesh.ChangePivotPoint(bg2_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -200));
				bg2_goChildren[i].Translate(0, 0f, 200);
				continue;
			}
			ModifyMesh.ChangePivotPoint(bg2_goChildren[i].GetComponent<MeshFilter>().mesh, new Vector3(0, 0f, -200));
		}

		Transform bg2_Pic = GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.33333f, bg2_T);
		bg2_T.Translate(0, 0, 200);
		bg2_Pic.parent = myT;
		background2_GO = bg2_Pic.gameObject;
		background2_GO.AddComponent<moveBackground>();
		background2_GO.GetComponent<moveBackground>().Mystart(128.0f*background2_GO.transform.localScale.x, 1280.0f*background2_GO.transform.localScale.x, 1f, 0.045f);
		bg2_T.gameObject.layer = 10;

		//background3 - _ship
		GUI3DLib.changeDepth(56);
		Transform bg3_T = (Transform)Instantiate(backGround3T);
		// This last layer gets no pivot shift and no moveBackground.
		Transform bg3_Pic = GUI3DLib.addGO(-0.0205f, 0f, 1.021f, 0.66666f, bg3_T);
		bg3_Pic.parent = myT;
		
		
		GUI3DLib.changeDepth(5);
		
		
	}
	
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
		
		// After timePerMove, speed drops by oMoveSpeed each second, so from 5 it reaches 0 in
		// about 1 s. It is then restored so the next run starts at full speed.
		if (_movedTime > timePerMove) {
			moveSpeed -= oMoveSpeed * Time.deltaTime;
			
			if (moveSpeed <= 0) {
				moveSpeed = oMoveSpeed;
				
				UpdateControl.myEvent -= _UpdateMove;
				
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}
		

		for (int wave = 0; wave < 4; wave++) {
			floor_T[wave].position = new Vector3(floor_T[wave].position.x, floor_T[wave].position.y, floor_T[wave].position.z - moveSpeed * Time.deltaTime);
		}
		
		// -13.095499 is the start z 3.2845 minus one tile length 16.38. Example: with lowest 0 and
		// highest 3, tile 0 moves 16.38 past tile 3, lowest becomes 1 and highest 0. From lowest 3
		// the index wraps to 0 and highest becomes 3.
		if (floor_T[_lowestFloorID].position.z < -13.095499f) {
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
			
			if (++_lowestFloorID == 4) 
				_lowestFloorID = 0;
				
			if (_lowestFloorID == 0) 
				_highestFloorID = 3;
			else
				_highestFloorID = _lowestFloorID - 1;
		}
	}
}
