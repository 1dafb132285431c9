/*
 * Builds a duck-themed scrolling stage from four recycled road tiles, two pools of bubble sprites,
 * layered GUI3DLib scenery, a turning water wheel and a duck head that rises as battle zones pass.
 * Awake binds the stage textures to the villages material, calls SetRoadTexture and registers as
 * MyTerrain.instance. Create then sets the shared MyTerrain state, builds the scene and starts a
 * coroutine that places the duck head. _UpdateMove scrolls the road and raises the head, then
 * slows to a stop and enters the battle zone. Update spins the wheel and refills destroyed
 * bubbles.
 */
using UnityEngine;
using System.Collections;

public class BDuckTerrain : RepeatTerrain {
	public Transform backGround;
	public Transform bubble;
	public Transform cloud;
	public Transform duckHead;
	public Transform lightEffect;
	public Transform villages;
	public Transform wall;
	public Transform waterWheel;
	public Transform duckHead_T;
	public GameObject smoke;
	public GameObject smoke2;
	public GameObject bDuckWater;
	private Transform waterWheel_T;
	/// <summary>
	/// There are ten bubbles per side. Update refills any slot whose object has been destroyed, so
	/// both pools stay full.
	/// </summary>
	private Transform[] bubbleGroupLeft;
	private Transform[] bubbleGroupRight;
	/// <summary>
	/// dance decides whether the duck head's Animation plays on the last displayed wave. It starts
	/// false.
	/// </summary>
	private bool dance=false;
	private bool notPlayedSound=true;

	void Awake(){
		// set alpha texture.
		Material meshMat = ((Transform)villages).GetComponent<Renderer>().sharedMaterial;
		meshMat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		meshMat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

		SetRoadTexture();

		MyTerrain.instance = this;
	}

	/// <summary>
	/// Tiles are 22.83 apart in z, the same jump _UpdateMove uses when it recycles a tile. They
	/// start at z 3.2845, 26.1145, 48.9445 and 71.7745.
	/// </summary>
	protected void CreateRoad(){
		floor_T = new Transform[4];
		_highestFloorID = 3;

		for(int i=0; i<4; i++){
			floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-10.0f, 8.0f, 3.2845f+22.83f*i), Quaternion.Euler(-90.0f, 0.0f, 0.0f));
			floor_T[i].localScale = new Vector3(0.2f,0.21f,0.2f);
			floor_T[i].parent = MyTerrain.myT;
		}

		bubbleGroupLeft=new Transform[10];
		for(int i=0;i<bubbleGroupLeft.Length;i++){
			// Left bubbles spawn 4 to 18 units left of x -13.46, within 3 units of y 8. Their z
			// reads towerZDifference, which Create sets to 6 first, giving z 22.2845.
			bubbleGroupLeft[i]=Instantiate(bubble.gameObject,new Vector3(-13.462963f-Random.Range(4f,18f),8.0f+Random.Range(-3f,3f),4.2845f+towerZDifference*3f),Quaternion.identity).transform;
			bubbleGroupLeft[i].parent=MyTerrain.myT;
			float scaleRange=Random.Range(0.005f,0.015f);
			((tk2dBaseSprite)bubbleGroupLeft[i].GetComponentsInChildren<tk2dSprite>()[0]).scale=new Vector3(scaleRange,scaleRange,scaleRange);
		}
		bubbleGroupRight=new Transform[10];
		// Both arrays hold ten entries, so bounding this loop by the left array's length still
		// covers every right slot.
		for(int i=0;i<bubbleGroupLeft.Length;i++){
			bubbleGroupRight[i]=Instantiate(bubble.gameObject,new Vector3(-6.537037f+Random.Range(4f,18f),8.0f+Random.Range(-3f,3f),4.2845f+towerZDifference*3f),Quaternion.identity).transform;
			bubbleGroupRight[i].parent=MyTerrain.myT;
			float scaleRange=Random.Range(0.005f,0.015f);
			((tk2dBaseSprite)bubbleGroupRight[i].GetComponentsInChildren<tk2dSprite>()[0]).scale=new Vector3(scaleRange,scaleRange,scaleRange);
		}
	}

	public override void Create(){
		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 5;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 600;

		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(20.0f/255.0f, 20.0f/255.0f, 20.0f/255.0f, 255.0f/255.0f);

		// This must be set before CreateRoad, because the bubble spawn z reads it.
		towerZDifference = 6.0f;
		CreateRoad();
		
		GUI3DLib.changeDepth(65);
		Transform tmpTrans = (Transform)Instantiate(backGround);
		Transform[] layer=new Transform[4];
		layer=tmpTrans.GetComponentsInChildren<Transform>();
		// This 500-unit pivot change pairs with the 500-unit Translate after addGO. Change both
		// together.
		ModifyMesh.ChangePivotPoint(tmpTrans.GetComponent<MeshFilter>().mesh, new Vector3(0.0f, 0.0f, -500.0f));
		Transform girl = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.66666f, tmpTrans);
		tmpTrans.Translate(0, 0, 500.0f);
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(54);
		tmpTrans = (Transform)Instantiate(cloud);
		layer=new Transform[4];
		layer=tmpTrans.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren puts the root itself at index 0, so childCount+1 entries cover
		// the root and its children. Only the root is also moved 490 along z.
		for(int i=0;i<tmpTrans.transform.childCount+1;i++){
			if(i!=0)
				ModifyMesh.ChangePivotPoint(layer[i].GetComponent<MeshFilter>().mesh, new Vector3(0.0f, 0.0f, -490.0f));
			else{
				ModifyMesh.ChangePivotPoint(layer[i].GetComponent<MeshFilter>().mesh, new Vector3(0.0f, 0.0f, -490.0f));
				layer[i].Translate(0,0, 490f);
			}
		}
		girl = GUI3DLib.addGO(-0.0005f, -0.05f, 1.001f, 0.2f, tmpTrans);
		tmpTrans.Translate(0, 0, 490.0f);
		girl.parent = MyTerrain.myT;
		girl.gameObject.AddComponent<moveBackground>();
		// Both distances are scaled by the x scale addGO gave this layer, so they follow its
		// on-screen size.
		girl.GetComponent<moveBackground>().Mystart(106.0f*girl.localScale.x,1060.0f*girl.localScale.x, -1.0f, 0.075f);

		GUI3DLib.changeDepth(63);
		tmpTrans = (Transform)Instantiate(duckHead);
		girl = GUI3DLib.addGO(0.445f, 0.1f, 0.11f, tmpTrans);
		// duckHead_T takes the pose GUI3DLib gave the new head. The head is then parented to index
		// 1, the first entry after duckHead_T itself. Moving duckHead_T therefore carries the
		// head.
		duckHead_T.position = girl.position;
		duckHead_T.eulerAngles = girl.eulerAngles;
		girl.parent = duckHead_T.GetComponentsInChildren<Transform>()[1];
		duckHead_T.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(53);
		tmpTrans = (Transform)Instantiate(wall);
		girl = GUI3DLib.addGO(-0.0005f, 0.0f, 1.001f, 0.95f/2.0f, tmpTrans);
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(52);
		tmpTrans = (Transform)Instantiate(waterWheel);
		girl = GUI3DLib.addGO(0.475f, 0.215f, 0.12f, tmpTrans);
		// Update rotates this by 2 degrees about z every frame, so its speed follows the frame
		// rate.
		waterWheel_T=girl.gameObject.transform;
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(51);
		tmpTrans = (Transform)Instantiate(villages);
		girl = GUI3DLib.addGO(0.35f, 0.13f, 0.3f, 0.25f, tmpTrans);
		girl.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(45);
		tmpTrans = (Transform)Instantiate(lightEffect);
		girl = GUI3DLib.addGO(-0.006f, 0.0f, 1.001f, 0.7f, tmpTrans);
		girl.parent = MyTerrain.myT;

		GameObject water = Instantiate(bDuckWater, girl.position, Quaternion.identity);

		water.transform.parent = girl;
		water.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		CoroutineControl.instance.StartCoroutine(AwakeSetDuckHeadHeight());
	}
	IEnumerator AwakeSetDuckHeadHeight(){
		yield return new WaitForSeconds(0.0f);
		// On a stage with one displayed wave, when not restoring, the head first drops 7.5. On the
		// last displayed wave it then rises a full 7.5. Otherwise it rises 7.5*zone/(total+2); for
		// example, zone 2 of 4 gives 7.5*2/6 = 2.5.
		if(Labyrinth.instance.displayTotalWave==1&&!RestoreGameplay.isRestoring){
			duckHead_T.Translate(new Vector3(0,-7.5f,0));
		}
		//in case enter the wave midway
		if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex]!=Labyrinth.instance.displayTotalWave){
			duckHead_T.Translate(new Vector3(0,7.5f*Labyrinth.protectedData.currentBattleZoneIndex/(Labyrinth.protectedData.totalBattleZone+2f),0));
		}else{
			duckHead_T.Translate(new Vector3(0,7.5f,0));
			if(dance)
				duckHead_T.GetComponent<Animation>().Play();
		}
	}
	protected override void _UpdateMove(){
		_movedTime += Time.deltaTime;
		if(notPlayedSound){
			notPlayedSound=false;
		}
		// Once timePerMove has passed, speed falls by oMoveSpeed per second, so a stop from 5
		// takes about one second. At zero the speed is restored for the next move before
		// unsubscribing and entering the battle zone.
		if (_movedTime > MyTerrain.timePerMove) {
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if(MyTerrain.moveSpeed <= 0){
				notPlayedSound=true;
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone(true); 
				if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex]==Labyrinth.instance.displayTotalWave&&dance){
					duckHead_T.GetComponent<Animation>().Play();
				}

				return;
			}
		}else{
			// While moving, the head rises 7.5/(total+2) per timePerMove, three times faster on
			// the last zone. For example, total 4 and timePerMove 2 gives 1.25/2 = 0.625 units per
			// second.
			if(Labyrinth.protectedData.currentBattleZoneIndex==Labyrinth.protectedData.totalBattleZone){
				duckHead_T.Translate(new Vector3(0,((7.5f/(Labyrinth.protectedData.totalBattleZone+2f))/MyTerrain.timePerMove)*Time.deltaTime*3,0));
			}
			else{
				duckHead_T.Translate(new Vector3(0,((7.5f/(Labyrinth.protectedData.totalBattleZone+2f))/MyTerrain.timePerMove)*Time.deltaTime,0));
			}
		}
		for(int i=0;i<floor_T.Length;i++){
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed*Time.deltaTime);
		}

		// Once the lowest tile passes z -19.5455, it jumps 22.83 beyond the highest. The ids then
		// rotate: lowest advances with wraparound, and highest becomes the tile just before it.
		// For example, lowest 0 and highest 3 become 1 and 0.
		if(floor_T[_lowestFloorID].position.z < -19.5455f){
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 22.83f);
			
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

	private void Update() {
		waterWheel_T.Rotate(0,0,2f);
		for(int i=0;i<bubbleGroupLeft.Length;i++){
			// Unity's == treats destroyed objects as null, so destroyed bubbles are replaced with
			// new random positions and scales.
			if(bubbleGroupLeft[i]==null){
				bubbleGroupLeft[i]=Instantiate(bubble.gameObject,new Vector3(-13.462963f-Random.Range(4f,18f),8.0f+Random.Range(-3f,3f),4.2845f+towerZDifference*3f),Quaternion.identity).transform;
				bubbleGroupLeft[i].parent=MyTerrain.myT;
				float scaleRange=Random.Range(0.005f,0.015f);
				((tk2dBaseSprite)bubbleGroupLeft[i].GetComponentsInChildren<tk2dSprite>()[0]).scale=new Vector3(scaleRange,scaleRange,scaleRange);
			}
		}
		for(int i=0;i<bubbleGroupLeft.Length;i++){
			if(bubbleGroupRight[i]==null){
				bubbleGroupRight[i]=Instantiate(bubble.gameObject,new Vector3(-6.537037f+Random.Range(4f,18f),8.0f+Random.Range(-3f,3f),4.2845f+towerZDifference*3f),Quaternion.identity).transform;
				bubbleGroupRight[i].parent=MyTerrain.myT;
				float scaleRange=Random.Range(0.005f,0.015f);
				((tk2dBaseSprite)bubbleGroupRight[i].GetComponentsInChildren<tk2dSprite>()[0]).scale=new Vector3(scaleRange,scaleRange,scaleRange);
			}
		}
	}
}
