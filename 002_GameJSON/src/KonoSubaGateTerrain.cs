/*
 * Scrolls three tree-road tiles toward the camera in front of a sky backdrop, loading every
 * texture from stage scene 69 whatever the current floor's scene is. Create places the tiles
 * floorZ apart under parentGo, sets the speed to 15 and adds a terrain picture and a sky picture.
 * _UpdateMove scrolls, recycles and decelerates the tiles, then enters the battle zone. Update
 * drifts each object in clouds on its own every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KonoSubaGateTerrain : RepeatTerrain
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
	/// <summary>
	/// Start spacing between tiles along z, used only when the tiles are first placed.
	/// </summary>
	public float floorZ = 245f;

	public override void Create()
	{
		MyTerrain.myT = this.parentGo.transform;

		LabyrinthCamera.thisCamera.farClipPlane = 500;
		MyTerrain.moveSpeed = 15f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		this.parentGo.transform.localPosition = new Vector3(0, -0, -35);

		this.numOfFloorP = 3;
		// The arrays have five slots, but only the first numOfFloorP (3) are filled, moved and
		// recycled; the others stay null.
		this.floor_T = new Transform[5];
		this.treeRoads = new KonoTreeRoad[5];
		// Start z values are 3.2845, 248.2845 and 493.2845, so index 2 begins as the farthest
		// tile.
		this._highestFloorID = this.numOfFloorP - 1;
		for (int i = 0; i < this.numOfFloorP; i++)
		{

			this.floor_T[i] = UnityEngine.Object.Instantiate<Transform>(this.terrainT, new Vector3(-35f, -8.2000f, 3.2845f + i * floorZ), Quaternion.Euler(0f, 0f, 0f));
			this.treeRoads[i] = this.floor_T[i].GetComponent<KonoTreeRoad>();
			this.floor_T[i].localScale = new Vector3(24f, 12f, 24f);
			this.floor_T[i].name = "floor " + i;
			this.floor_T[i].parent = MyTerrain.myT;
			this.floor_T[i].gameObject.layer = 10;
		}

		int stageScene = (int)Game.runtimeData.currentFloor.stage.scene;
		Texture2D tex;

		this.bgMaterial.color = Color.white;
		// Overrides the floor's scene, so every texture below loads from scene 69.
		stageScene = 69;
		tex = ResourcesManager.StageTextureLoader.Load(stageScene, "Tk2D_Terrain_2_T1024_RGB4");
		this.bgMaterial.SetTexture("_MainTex", tex);
		tex = ResourcesManager.StageTextureLoader.Load(stageScene, "Tk2D_Terrain_2_T1024_Alpha8");
		this.bgMaterial.SetTexture("_AlphaTex", tex);

		this.bgSkyMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "BG_sky"));

		this.roadMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "base_texture_2_T1024_RGB4"));

		this.cloudMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "Kono_cloud_3"));
		this.cloudMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageScene, "Kono_cloud_3"));

		this.treeMaterial.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageScene, "ki_001"));
		this.treeMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageScene, "ki_000_alpah"));

		// The first picture goes in at depth 200 with a 74 lift, and the second at depth 210 with
		// a 70 lift, both with a 1.25 height scale. Each returned _T is finally parented to
		// MyTerrain.myT's parent.
		GUI3DLib.changeDepth(200);
		Transform _T = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bgMaterial, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
		JO.tmpT.localPosition += new Vector3(0, 74, 0);
		JO.tmpT.localRotation = new Quaternion(0, 0, 0, 0);
		this.bg = JO.tmpGO;
		_T.parent = MyTerrain.myT.parent;

		GUI3DLib.changeDepth(210);
		_T = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bgSkyMaterial, new Float4(0f, 0f, 1f, 1f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1, 1.25f, 1);
		JO.tmpT.localPosition += new Vector3(0, 70, 0);
		JO.tmpT.localRotation = new Quaternion(0, 0, 0, 0);
		// bg is assigned again here, so only this second value remains after Create.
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
		for (int i = 0; i < this.numOfFloorP; i++)
		{
			this.floor_T[i].position = new Vector3(this.floor_T[i].position.x, this.floor_T[i].position.y, this.floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}
		// The limit is 200 below the first start z. The recycled tile moves 719.8686 - 474.6188 =
		// 245.2498 beyond the farthest tile, so a farthest tile at z 100 puts it at 345.2498.
		if (this.floor_T[this._lowestFloorID].position.z < -196.715500f)
		{
			this.floor_T[this._lowestFloorID].position = new Vector3(this.floor_T[this._highestFloorID].position.x, this.floor_T[this._highestFloorID].position.y, this.floor_T[this._highestFloorID].position.z + 719.8686f-474.6188f);
			// The lowest index cycles 0, 1, 2, 0, and the highest is the one just before it; for
			// example, lowest 0 gives highest 2.
			this._lowestFloorID = (++this._lowestFloorID == this.numOfFloorP) ? 0 : this._lowestFloorID;
			this._highestFloorID = (this._lowestFloorID == 0) ? this.numOfFloorP - 1 : this._lowestFloorID - 1;
		}
	}

	public void Update()
	{
		// Each cloud drifts right 1 unit per second in local space and wraps from past cloudMax
		// (150) back to cloudStart (-150), about a 300-second pass. Its local z is forced to 0.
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
