/*
 * Builds a dark, short-range scrolling stage from four recycled road tiles, three GUI3DLib
 * background layers and a smoke effect. Awake binds the stage textures to the first background's
 * material, calls SetRoadTexture and registers as MyTerrain.instance. Create sets the shared
 * MyTerrain state, fog and camera range, then builds the scene. _UpdateMove scrolls the tiles each
 * frame; after timePerMove it slows them to a stop, removes itself from UpdateControl.myEvent and
 * enters the battle zone.
 */
using UnityEngine;

public class BigBangTerrain : RepeatTerrain {
	public Transform backGround1T;
	public Transform backGround2T;
	public Transform backGround3T;
	public GameObject smokeEffect;
	public GameObject background1_GO;
	public GameObject background2_GO;

	void Awake () {
		Material meshMat = ((Transform)backGround1T).GetComponent<Renderer>().sharedMaterial;
		meshMat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		meshMat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

		SetRoadTexture();

		MyTerrain.instance = this;
	}

	public override void Create(){
		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 5;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		// Black fog ends at 60 while the far clip is 100, so anything between those distances is
		// fully fogged.
		LabyrinthCamera.thisCamera.farClipPlane = 100;

		RenderSettings.fog = true;
		RenderSettings.fogEndDistance = 60.0f;
		RenderSettings.fogColor =new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 255.0f/255.0f);

		floor_T = new Transform[4];
		_highestFloorID = 3;

		for(int i=0; i<4; i++){
			// Spacing is 4.095*4 = 16.38, the same jump used when a tile is recycled, giving z
			// 3.2845, 19.6645, 36.0445 and 52.4245.
			floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-10.0f, 8f, 3.2845f+(4.095f)*4*i), Quaternion.Euler(0, 0.0f, 0.0f));
			floor_T[i].localScale = new Vector3(0.05f,0.05f,0.05f);
			floor_T[i].parent = MyTerrain.myT;
		}

		GUI3DLib.changeDepth(50.0f);
		Transform tmpTrans = (Transform)Instantiate (backGround3T);
		Transform girl = GUI3DLib.addGO(-0.0005f, 0.0f, 1.001f, 0.66666f, tmpTrans);
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(48.0f);
		tmpTrans = (Transform)Instantiate (backGround2T);
		girl = GUI3DLib.addGO(-0.0005f, 0.2f, 1.001f, 0.33333f, tmpTrans);
		girl.parent = MyTerrain.myT;
		// The field named background1_GO holds the layer made from backGround2T.
		background1_GO = girl.gameObject;
		background1_GO.AddComponent<moveBackground>();
		tmpTrans.gameObject.layer = 10;

		GUI3DLib.changeDepth(46.0f);
		tmpTrans = (Transform)Instantiate (backGround1T);
		girl = GUI3DLib.addGO(-0.010f, 0.0f, 1.001f+0.02f, 0.85f, tmpTrans);
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(5.0f);
		GameObject tmpGO = (GameObject)Instantiate (smokeEffect);
		tmpGO.transform.parent = transform;
		tmpGO.transform.localPosition = new Vector3(47.9f, -30.6f, -332f);
	}

	protected override void _UpdateMove(){
		_movedTime += Time.deltaTime;

		if (_movedTime > MyTerrain.timePerMove) {
			// Speed falls by oMoveSpeed per second, so a stop from 5 takes about one second. At
			// zero it is restored for the next move.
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

		// The threshold is 3.2845 - 16.38, one spacing behind the first tile's start. The ids then
		// rotate as lowest advances with wraparound.
		if(floor_T[_lowestFloorID].position.z < -13.095499f){
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
			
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
}
