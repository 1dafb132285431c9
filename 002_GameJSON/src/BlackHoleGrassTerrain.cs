/*
 * Builds a fast scrolling stage from four large recycled road tiles, a particle effect and one
 * GUI3DLib background, and marks the final battle. Create binds the stage textures to bg_Mat, sets
 * the shared MyTerrain state at speed 15 and builds the scene. FinalBattleSet is reached from
 * Create or from _UpdateMove and sets finalBattle once. _UpdateMove scrolls and recycles the
 * tiles, then after timePerMove slows them over about a second and enters the battle zone.
 */
using UnityEngine;

public class BlackHoleGrassTerrain : RepeatTerrain {
	public Transform specialParticle;
	public Transform background1T;

	public GameObject background1_GO;
	public Material bg_Mat;

	float alpha = 0;

	bool finalBattle=false;

	public override void Create(){
		bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
		int stageID = (int)Game.runtimeData.currentFloor.stage.scene;

		SetRoadTexture();

		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 15;
		// Both values are 15, so with a drop of oMoveSpeed per second the stop takes about one
		// second.
		MyTerrain.oMoveSpeed = 15;
		LabyrinthCamera.thisCamera.farClipPlane = 600;

		floor_T = new Transform[4];
		_highestFloorID = 3;

		towerZDifference = 6.5f;
		for(int i=0; i<4; i++){
			// Spacing is 33.48, giving z 3.2845, 36.7645, 70.2445 and 103.7245.
			floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-12.0f, 4.2099996f, 3.2845f+33.48f*1f*i), Quaternion.Euler(-90.0f, 0.0f, 0.0f));
			floor_T[i].localScale = new Vector3(1.0f,1.0f,1.0f);
			floor_T[i].parent = MyTerrain.myT;
		}

		Transform tmpTrans = (Transform)Instantiate(specialParticle);
		// Clearing the parent makes localPosition a world position. Assigning the parent
		// afterwards keeps that world position.
		tmpTrans.parent = null;
		tmpTrans.localPosition = new Vector3(-12.95557f, 27.20448f, 44.24377f);
		tmpTrans.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(150.0f);
		tmpTrans = ( Transform)Instantiate(background1T);
		Transform girl = GUI3DLib.addGO(-0.0025f, -0.1f, 1.0f, 1.005f, tmpTrans);
		girl.parent = MyTerrain.myT;
		GUI3DLib.changeDepth(5.0f);

		// In Create the final battle is the zone just before totalBattleZone, where
		// currentBattleZoneIndex+1 equals the total.
		if(Labyrinth.protectedData.currentBattleZoneIndex+1==Labyrinth.protectedData.totalBattleZone&&!finalBattle){
			FinalBattleSet();
		}
	}

	void FinalBattleSet(){
		// finalBattle is set first, and both callers check it, so later calls skip this.
		finalBattle=true;


		if(Native.SystemInformation.IsLowEndDevice){
			Debug.Log("Native.SystemInformation.IsLowEndDevice");
		}

		if (Native.SystemInformation.IsLowEndDevice)
			return;
	}

	protected override void _UpdateMove(){
		_movedTime += Time.deltaTime;
		// Past Create, the final battle is detected when the displayed wave index reaches the
		// displayed total.
		if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex]==Labyrinth.instance.displayTotalWave&&!finalBattle){
			FinalBattleSet();
		}
		if (_movedTime > MyTerrain.timePerMove) {
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if(MyTerrain.moveSpeed <= 0){
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone(true); 
				return;
			}
		}

		for(int i=0;i<floor_T.Length;i++){
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed*Time.deltaTime);
		}

		// Recycling jumps 33.48, the same spacing the tiles spawn with.
		if(floor_T[_lowestFloorID].position.z < -30.1955f){
			// The threshold -30.1955 equals the first tile's spawn z minus one spacing.
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 33.48f);
			
			_lowestFloorID += 1;
			//repeat floor ID
			if(_lowestFloorID == floor_T.Length){
				_lowestFloorID = 0;
			}

			if(_lowestFloorID == 0){
				_highestFloorID = (floor_T.Length-1);
			}else{
				_highestFloorID = _lowestFloorID-1;
			}
		}
	}

	void Update(){
	}
}
