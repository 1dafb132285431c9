/*
 * Scrolls three large tree-road tiles toward the camera in front of a cloudy backdrop, loading
 * every material texture from stage scene 69 whatever the current floor's scene is. Create puts
 * the tiles under parentGo, sets the speed to 15 and adds two background pictures. _UpdateMove
 * scrolls, recycles and decelerates the tiles until it enters the battle zone, while Update drifts
 * each object in clouds on its own every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KonoSubaGateCloudyTerrain : RepeatTerrain
{
	public Material bgMaterial;
	public Material bgSkyMaterial;
	public Material roadMaterial;
	public Material cloudMaterial;
	public Material treeMaterial;
	private GameObject bg;
	public Transform terrainT;
	public GameObject parentGo;
	public GameObject dust_T;
	private float movedDist;
	public List<GameObject> clouds;
	private KonoTreeRoad[] treeRoads;
	public int numOfFloorP;
	public int cloudMax = 150;
	public float cloudStart = -150f;

	public override void Create()
	{
		MyTerrain.myT = this.parentGo.transform;

		LabyrinthCamera.thisCamera.farClipPlane = 500;
		MyTerrain.moveSpeed = 15f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		// Pulling the parent back 35 units shifts every tile and background placed under it.
		this.parentGo.transform.localPosition = new Vector3(0, -0, -35);

		this.numOfFloorP = 3;
		this.floor_T = new Transform[this.numOfFloorP];
		this.treeRoads = new KonoTreeRoad[this.numOfFloorP];
		this._highestFloorID = this.numOfFloorP - 1;
		for (int i = 0; i < this.numOfFloorP; i++)
		{

			// Start spacing is 27.25 * 8.9 = 242.525, giving z 3.2845, 245.8095 and 488.3345. Each
			// tile is scaled 24 by 12 by 24, named by index and put on layer 10, like the
			// backgrounds.
			this.floor_T[i] = UnityEngine.Object.Instantiate<Transform>(this.terrainT, new Vector3(-30.5f, -3.1999998f, 3.2845f + 27.25f * i * 8.9f), Quaternion.Euler(0f, 0f, 0f));
			this.treeRoads[i] = this.floor_T[i].GetComponent<KonoTreeRoad>();
			this.floor_T[i].localScale = new Vector3(24f, 12f, 24f);
			this.floor_T[i].name = "floor " + i;
			this.floor_T[i].parent = MyTerrain.myT;
			this.floor_T[i].gameObject.layer = 10;
		}

		int stageScene = (int)Game.runtimeData.currentFloor.stage.scene;
		Texture2D tex;

		this.bgMaterial.color = Color.white;
		// The scene read above is overridden here, so all textures below come from scene 69.
		stageScene = 69;
		tex = ResourcesManager.StageTextureLoader.Load(stageScene, "Tk2D_Terrain_3_T1024_RGB4");
		this.bgMaterial.SetTexture("_MainTex", tex);
		tex = ResourcesManager.StageTextureLoader.Load(stageScene, "Tk2D_Terrain_2_T1024_Alpha8");
		this.bgMaterial.SetTexture("_AlphaTex", tex);

		this.bgSkyMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "BG_cloudy"));

		this.roadMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "base_texture_3_T1024_RGB4"));

		this.cloudMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "BG_cloudy"));
		this.cloudMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageScene, "BG_cloudy"));

		this.treeMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "ki_cloudy_001"));
		this.treeMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageScene, "ki_000_alpah"));

		GUI3DLib.changeDepth(200);
		// The first picture goes in at depth 200 with a 1.1 by 1.25 scale and a 78 lift; the
		// second goes in at depth 220 with a 70 lift. Each returned _T is finally parented to
		// MyTerrain.myT's parent.
		Transform _T = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bgMaterial, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1.1f, 1.25f, 1);
		JO.tmpT.localPosition += new Vector3(0, 78, 0);
		JO.tmpT.localRotation = new Quaternion(0, 0, 0, 0);
		this.bg = JO.tmpGO;
		_T.parent = MyTerrain.myT.parent;

		GUI3DLib.changeDepth(220);
		_T = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bgSkyMaterial, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
		JO.tmpT.localPosition += new Vector3(0, 70, 0);
		JO.tmpT.localRotation = new Quaternion(0, 0, 0, 0);
		// bg is assigned a second time here, so only this later value remains after Create.
		this.bg = JO.tmpGO;
		_T.parent = MyTerrain.myT.parent;

	}

	protected override void _UpdateMove()
	{
		this._movedTime += Time.deltaTime;
		if (this._movedTime > MyTerrain.timePerMove)
		{
			// At 15 units per second of deceleration, a road at full speed stops in about one
			// second.
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if (MyTerrain.moveSpeed <= 0f)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= this._UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}
		movedDist += MyTerrain.moveSpeed * Time.deltaTime;
		// A recycled tile is placed 246.24979 beyond the farthest tile; the start spacing was
		// 242.525.
		float spd = 246.24979f;
		for (int i = 0; i < this.numOfFloorP; i++)
		{
			this.floor_T[i].position = new Vector3(this.floor_T[i].position.x, this.floor_T[i].position.y, this.floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}
		// The limit is 200 below the first start z (3.2845 - 200). At the full speed of 15, the
		// first tile reaches it after about 13.3 seconds.
		if (this.floor_T[this._lowestFloorID].position.z < -196.715500f)
		{
			this.floor_T[this._lowestFloorID].position = new Vector3(this.floor_T[this._highestFloorID].position.x, this.floor_T[this._highestFloorID].position.y, this.floor_T[this._highestFloorID].position.z + spd);
			// With three tiles, the lowest index cycles 0, 1, 2, 0, and the highest is the one
			// just before it; for example, lowest 0 gives highest 2.
			this._lowestFloorID = (++this._lowestFloorID == this.numOfFloorP) ? 0 : this._lowestFloorID;
			this._highestFloorID = (this._lowestFloorID == 0) ? this.numOfFloorP - 1 : this._lowestFloorID - 1;
		}
	}

	public void Update()
	{
		// Each cloud drifts right 1 unit per second in local space and wraps from past cloudMax
		// (150) back to cloudStart (-150), so one pass takes about 300 seconds. Its local z is
		// forced to 0 every frame.
		for (int i = 0; i < clouds.Count; i++)
		{

			if (clouds[i].transform.localPosition.x > cloudMax)
			{
				clouds[i].transform.localPosition = new Vector3(cloudStart, clouds[i].transform.localPosition.y, 0f);
			}
			else
			{
				clouds[i].transform.localPosition = new Vector3(clouds[i].transform.localPosition.x + (1.0f * Time.deltaTime), clouds[i].transform.localPosition.y, 0f);
			}
		}
	}

}
