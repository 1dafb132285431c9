/*
 * Builds and scrolls a forest stage. Create loads textures for the current scene id, layers sky
 * and tree backdrops, and lays out four road segments 95.6 apart, each filled with randomly picked
 * tree sprites. MoveToNextPoint starts a move in one of two ways: it hooks _UpdateMove into
 * UpdateControl.myEvent, or, on the last wave of the B scene, it runs the boss blackout coroutine.
 * _UpdateMove slides the segments toward the camera and recycles the one behind to the front, then
 * decelerates and calls EnterBattleZone. The static MyTerrain speed fields and JO.tmpT/JO.tmpGO
 * are shared state, the latter read right after each GUI3DLib.addPic call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FairyTailForestTerrain : RepeatTerrain
{
	public Material bg1_Mat, bg3_Mat, roadMat, blackMat, treeMat;
	
	private Material bgTreeMat;
	private GameObject blackMask;
	public GameObject bossPs;
	/// <summary>
	/// One "Leaf" child per road segment, switched on only when the A scene reaches its final wave.
	/// </summary>
	private GameObject[] LeafPs = new GameObject[4];
	private FairyTailForestTreeCollection[] floorTree = new FairyTailForestTreeCollection[4];
	/// <summary>
	/// Boss-wave tree textures, loaded only in the B scene; elsewhere these arrays stay full of
	/// nulls.
	/// </summary>
	private Texture2D[] oldTreeTex = new Texture2D[4];
	private Texture2D[] oldTreeTexA = new Texture2D[4];

	public override void Create()
	{
		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5f;
		// oMoveSpeed is the reference speed that _UpdateMove both subtracts per second and
		// restores when the move ends.
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 500f;

		int id = (int)Game.runtimeData.currentFloor.stage.scene;

		SetBG(450f, false, ResourcesManager.StageTextureLoader.Load(id,"ForestSky"), bg1_Mat);
		// Keeps this backdrop's copied material so the boss wave can swap its texture without
		// touching bg3_Mat.
		bgTreeMat = SetBG(60f, false, ResourcesManager.StageTextureLoader.Load(id,"ForestTree2"), bg3_Mat, ResourcesManager.StageTextureLoader.Load(id,"ForestTree_Alpha8")).GetComponent<MeshRenderer>().material;
		// Unlike the backdrops, roadMat is edited in place rather than copied.
		roadMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(id,"roadTexture1"));
		
		Texture2D[] treeTex = new Texture2D[4];
		treeTex[0] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_01");
		treeTex[1] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_02");
		treeTex[2] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_03");
		treeTex[3] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_04");
		Texture2D[] treeTexA = new Texture2D[4];
		treeTexA[0] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_01_A8");
		treeTexA[1] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_02_A8");
		treeTexA[2] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_03_A8");
		treeTexA[3] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_04_A8");
		
		floor_T = new Transform[4];
		_highestFloorID = 3;

		for(int i = 0; i < 4; i++)
		{
			// Segment z values are 3.2845 + 95.6*i, giving 3.2845, 98.8845, 194.4845 and 290.0845.
			floor_T[i] = (Transform)Instantiate(roadPrefab, new Vector3(-10f, 8f, 3.2845f + 95.6f * i), Quaternion.Euler(0f, 0f, 0f));
			floor_T[i].localScale = new Vector3(50f, 10f, 50f);
			floor_T[i].name = "floor";
			floor_T[i].parent = MyTerrain.myT;
			
			LeafPs[i] = floor_T[i].Find("Leaf").gameObject;
			// Only segment 0 starts within 80, so segments 1 to 3 begin hidden and _UpdateMove
			// shows them as they come within that distance.
			if (floor_T[i].position.z > 80f)
				floor_T[i].gameObject.SetActive(false);

			Transform[] tree_T = floor_T[i].Find("Tree").GetComponentsInChildren<Transform>();
			floorTree[i] = floor_T[i].GetComponent<FairyTailForestTreeCollection>();

			// Starts at 1 because GetComponentsInChildren also returns the "Tree" transform
			// itself, which gets no sprite.
			for(int j = 1; j < tree_T.Length; j++){
				// Integer Random.Range excludes its upper bound, so this picks one of the four
				// textures 0 to 3.
				int treeID = Random.Range(0,4);
				GameObject tree_GO = SetBG(30f, false, treeTex[treeID], treeMat, treeTexA[treeID], 1f);
				tree_GO.transform.parent = tree_T[j];
				tree_GO.transform.localPosition = Vector3.zero;
				tree_GO.transform.localRotation = Quaternion.identity;
				tree_GO.transform.localScale = new Vector3(0.006f,0.045f,1f);

				floorTree[i].trees.Add(tree_GO.AddComponent<FairyTailForestTree>());
			}

			floorTree[i].Setup();
		}

		// Only the B scene builds the hidden black mask and loads the boss-wave tree textures.
		if(Game.runtimeData.currentFloor.stage.scene == Stage.Scene.FAIRYTAIL_FORESTB){
			GUI3DLib.changeDepth(1.6666666f);

			GUI3DLib.addPic(0f, 0f, 1f, 1f, blackMat, new Float4(0f, 0f, 1f, 1f));
			JO.tmpT.parent = MyTerrain.myT;
			JO.tmpGO.layer = 10;
			JO.tmpGO.SetActive(false);
			JO.tmpT.localScale = new Vector3(10f,10f,10f);
			blackMask = JO.tmpGO;

			oldTreeTex[0] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_05");
			oldTreeTex[1] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_06");
			oldTreeTexA[0] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_05_A8");
			oldTreeTexA[1] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_06_A8");
			oldTreeTex[2] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_07");
			oldTreeTex[3] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_08");
			oldTreeTexA[2] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_07_A8");
			oldTreeTexA[3] = ResourcesManager.StageTextureLoader.Load(id,"ForestTree_08_A8");

			// Uses >= here, while MoveToNextPoint tests ==. When the stage is created already on
			// the last wave, boss textures go on at once, but only segment 0 is active at this
			// point.
			if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave){
				bgTreeMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(id,"ForestTree1"));
				roadMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(id,"roadTexture2"));
				for(int i = 0; i < floorTree.Length; i++){
					if(floorTree[i].gameObject.activeInHierarchy){
						floorTree[i].ChangeTexture(oldTreeTex, oldTreeTexA);
					}
				}
			}
		}

		// Sets the GUI3DLib depth to 5 after the backdrop and mask calls changed it.
		GUI3DLib.changeDepth(5f);
	}
	
	/// <summary>
	/// Copies mat, sets the main texture and the alpha texture (the main texture stands in when
	/// alphaTex is null), and places a quad at the given depth under the terrain. It raises that
	/// quad by 110*depth/300: 165 for the sky at 450, 22 at 60, and 11 for trees at 30. Every call
	/// in this class passes needTransparent false.
	/// </summary>
	private GameObject SetBG(float depth, bool needTransparent, Texture2D tex, Material mat, Texture2D alphaTex = null, float alpha = 0f)
	{
		GUI3DLib.changeDepth(depth);
		Material mat2 = new Material(mat);
		mat2.SetTexture("_MainTex", tex);
		mat2.SetTexture("_AlphaTex", (alphaTex != null) ? alphaTex : tex);
		if(needTransparent){
			mat.SetTexture("_MainTexTop", tex);
			mat.SetTexture("_AlphaTexTop", tex);
			mat2.color = new Color(1f,1f,1f,alpha);
		}
		GUI3DLib.addPic(0f, 0f, 1f, 1f, mat2, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(0.935f, 1.1f, 1f);
		JO.tmpT.localPosition += new Vector3(0f, 110f * depth/300f, 0f);
		
		return JO.tmpGO;
	}

	public override void MoveToNextPoint()
	{
		if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave){
			
			if(Game.runtimeData.currentFloor.stage.scene == Stage.Scene.FAIRYTAIL_FORESTA){
				AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.footStep));
				for(int i = 0; i < LeafPs.Length; i++){
					LeafPs[i].SetActive(true);
				}
				// Doubles the speed for the final approach. oMoveSpeed takes the doubled value
				// too, so both the deceleration and the restored speed use it.
				MyTerrain.moveSpeed = MyTerrain.moveSpeed * 2f;
				MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
				UpdateControl.myEvent += _UpdateMove;
				_movedTime = 0f;
			}else if(Game.runtimeData.currentFloor.stage.scene == Stage.Scene.FAIRYTAIL_FORESTB){
				StartCoroutine(EnterBossWave());
			}

		}else{
			AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.footStep));
			UpdateControl.myEvent += _UpdateMove;
			_movedTime = 0f;
		}
	}
	
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
		// Speed stays constant for timePerMove seconds. After that it drops by oMoveSpeed each
		// second, so it reaches zero about one second later (5 falls to 0 over 1s).
		if(_movedTime > MyTerrain.timePerMove){
			MyTerrain.moveSpeed -= (MyTerrain.oMoveSpeed * Time.deltaTime);
			if(MyTerrain.moveSpeed <= 0f){
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				// Unhooks itself and restores the speed so the next MoveToNextPoint starts fresh.
				UpdateControl.myEvent -= _UpdateMove;
				
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}

		for(int i = 0; i < 4; i++)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
			// Runs every frame for each segment inside the visible range, not only when it first
			// crosses 80.
			if(floor_T[i].position.z <= 80f)
			{
				floor_T[i].gameObject.SetActive(true);
				floorTree[i].SetAlpha(false);
			}
		}

		// -92.3155 is 3.2845 - 95.6, one full spacing behind the first segment's start. The
		// recycled segment jumps 95.6 past the current front one and stays hidden until it comes
		// within 80.
		if(floor_T[_lowestFloorID].position.z < -92.3155f)
		{
			floorTree[_lowestFloorID].SetAlphaNow(false);
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 95.6f);
			floor_T[_lowestFloorID].gameObject.SetActive(false);
			// Indices rotate modulo 4, and the highest is always the one just before the lowest
			// (lowest 0 means highest 3).
			if(++_lowestFloorID == 4)
				_lowestFloorID = 0;
			
			if(_lowestFloorID == 0)
				_highestFloorID = 3;
			else
				_highestFloorID = _lowestFloorID - 1;
			
		}
	}

	/// <summary>
	/// Fades the mask to black over 2.5s and waits 3s, then swaps the backdrop, road and active
	/// tree textures while the screen is dark. It fades back over 1.5s, hides the mask and only
	/// then enters battle.
	/// </summary>
	IEnumerator EnterBossWave () {
		bossPs.SetActive(true);
		blackMask.SetActive(true);
		AudioController.sfx_secondary.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ft_blackOut));
		iTween.ColorTo(blackMask, iTween.Hash("a", 1f, "time", 2.5f, "easeType", iTween.EaseType.easeInExpo));
		yield return new WaitForSeconds(3f);
		int id = (int)Game.runtimeData.currentFloor.stage.scene;
		bgTreeMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(id,"ForestTree1"));
		roadMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(id,"roadTexture2"));
		for(int i = 0; i < floorTree.Length; i++){
			if(floorTree[i].gameObject.activeInHierarchy){
				floorTree[i].ChangeTexture(oldTreeTex, oldTreeTexA);
			}
		}
		iTween.ColorTo(blackMask, iTween.Hash("a", 0f, "time", 1.5f, "easeType", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(1.5f);
		blackMask.SetActive(false);
		Labyrinth.instance.EnterBattleZone(true);
	}
}
