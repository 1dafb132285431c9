/*
 * Builds a scrolling city road of four tiles, each carrying a building group, with sky, light
 * colors and street lights chosen from the device's local hour. Buildings use the Terrain3DObjects
 * layer, which Create removes from the main camera and hands to a second camera; Update keeps that
 * camera at the main camera's position. _UpdateMove scrolls and recycles the tiles, decelerates
 * after timePerMove and then enters the battle zone. Both Create and _UpdateMove can trigger
 * FinalBattleSet once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KOFTerrain : RepeatTerrain
{
	public Color morningColor;
	public Color eveningColor;
	public Color nightColor;
	public Light DirLight;
	public Color morningDirLightColor;
	public Color eveningDirLightColor;
	public Color nightDirLightColor;
	public Color morningBgColor;
	public Color eveningBgColor;
	public Color nightBgColor;
	public Transform background1T;
	public GameObject background1_GO;
	public GameObject[] BuildingGroups;
	public Material buildingMat;
	public Material propMat;
	public Material roadMat;
	public Material bg_Mat;
	public GameObject smoke;
	private tk2dSprite mood_tk2ds;
	private float alpha;
	private bool finalBattle;
	public List<Light> StreetLights;
	public Camera buildingCamera;

	public override void Create()
	{
		this.bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		this.bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
		int stageScene = (int)Game.runtimeData.currentFloor.stage.scene;
		SetRoadTexture();
		// The road prefab's second renderer gets the root renderer's main texture plus a stage
		// alpha texture, so the check needs at least two renderers and one on the root. These are
		// sharedMaterial edits, so every object using those materials sees them.
		if (((roadPrefab.GetComponentsInChildren<Renderer>(true).Length > 1) && (roadPrefab.GetComponent<Renderer>() != null)))
		{
			roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_MainTex", roadPrefab.GetComponent<Renderer>().sharedMaterial.mainTexture);
			roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageScene, "road_texture_T256_Alpha8"));
		}
		Texture2D _tex = ResourcesManager.StageTextureLoader.Load(stageScene, "KOFBuildingTexture1");
		buildingMat.SetTexture("_MainTex", _tex);

		Texture2D _propTex = ResourcesManager.StageTextureLoader.Load(stageScene, "KOFBuildingTexture2");
		propMat.SetTexture("_MainTex", _propTex);

		RenderSettings.fog = false;

		this.StreetLights = new List<Light>();
		MyTerrain.myT = base.transform;
		MyTerrain.moveSpeed = 5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 600f;
		// With the Terrain3DObjects bit cleared, the main camera no longer draws buildings.
		// buildingCamera draws only that layer, with a 90 far plane instead of 600, and its depth
		// of -4 renders it before cameras of higher depth.
		LabyrinthCamera.thisCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Terrain3DObjects"));

		GameObject _go = new GameObject();
		_go.name = "KOFBuildingCamera";
		_go.transform.parent = MyTerrain.myT;
		this.buildingCamera = _go.AddComponent<Camera>();
		this.buildingCamera.CopyFrom(LabyrinthCamera.thisCamera);
		this.buildingCamera.farClipPlane = 90f;
		this.buildingCamera.cullingMask = 1 << LayerMask.NameToLayer("Terrain3DObjects");
		this.buildingCamera.depth = -4;

		this.floor_T = new Transform[4];
		this._highestFloorID = 3;

		this.towerZDifference = 6.5f;

		// Picks a starting group, and tiles take groups cyclically: with three groups and index 2,
		// tiles get groups 2, 0, 1, 2. Each group's lights are collected into StreetLights for the
		// time-of-day setup below.
		int index = RandLib.Range(0, BuildingGroups.Length, 7);
		for (int i = 0; i < 4; i++)
		{
			// Tiles are 43.812 apart, starting at z 16.7845 (3.2845 + 13.5), and turned 180
			// degrees about Y.
			floor_T[i] = UnityEngine.Object.Instantiate<Transform>(this.roadPrefab, new Vector3(-10f, 5.445524f, 3.2845f + 43.812f * (float)i + 13.5f), Quaternion.Euler(0f, 180f, 0f));
			floor_T[i].localScale = new Vector3(1f, 1f, 1f);
			floor_T[i].parent = MyTerrain.myT;
			GameObject towerGroup = (GameObject)UnityEngine.Object.Instantiate(BuildingGroups[(i + index) % BuildingGroups.Length]);
			towerGroup.transform.parent = floor_T[i];
			towerGroup.transform.localPosition = Vector3.zero;
			this.StreetLights.AddRange(towerGroup.gameObject.GetComponentsInChildren<Light>());
		}

		GUI3DLib.changeDepth(150f);

		Light dirLight = Instantiate(DirLight);
		dirLight.transform.parent = MyTerrain.myT;

		Transform background = Instantiate(this.background1T);
		Transform _T = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, background);
		_T.localScale = new Vector3(8f, 8f, 1f);
		_T.parent = MyTerrain.myT;

		tk2dSprite _tk2ds = background.GetComponent<tk2dSprite>();

		// Hours 6 to 15 use the morning look, 16 to 19 the evening look, and 0 to 5 plus 20 to 23
		// the night look. Only night enables street lights, and at night the directional light's
		// intensity is 0 (1.2 in the morning, 1.5 in the evening).
		if (System.DateTime.Now.Hour > 5 && System.DateTime.Now.Hour < 16)
		{
			_tk2ds.SetSprite("bg_morning");

			roadMat.color = this.morningColor;

			StreetLights.ForEach(l => { l.intensity = 0.0f; });
			dirLight.intensity = 1.2f;
			dirLight.color = this.morningDirLightColor;

			StreetLights.ForEach(l => { l.enabled = false; });

			bg_Mat.color = this.morningBgColor;

		}
		else if (System.DateTime.Now.Hour >= 16 && System.DateTime.Now.Hour < 20)
		{

			_tk2ds.SetSprite("bg_evening");

			roadMat.color = this.eveningColor;

			dirLight.intensity = 1.5f;
			dirLight.color = this.eveningDirLightColor;

			StreetLights.ForEach(l => { l.enabled = false; });

			bg_Mat.color = this.eveningBgColor;
		}
		else
		{
			_tk2ds.SetSprite("bg_night");

			roadMat.color = this.nightColor;

			dirLight.intensity = 0.0f;
			dirLight.color = this.nightDirLightColor;

			StreetLights.ForEach(l => { l.enabled = true; });

			bg_Mat.color = this.nightBgColor;
		}

		GUI3DLib.changeDepth(5f);

		// When the current battle zone is the last one (index one below the total), the
		// final-battle flag is set while the terrain is built.
		if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone)
		{
			if (finalBattle == false)
			{
				FinalBattleSet();
			}
		}
	}

	/// <summary>
	/// Setting the flag first stops both callers from running this again; on low-end devices it
	/// logs and returns.
	/// </summary>
	private void FinalBattleSet()
	{
		this.finalBattle = true;

		if (Native.SystemInformation.IsLowEndDevice)
		{
			Debug.Log("Native.SystemInformation.IsLowEndDevice");
		}

		if (Native.SystemInformation.IsLowEndDevice)
		{
			return;
		}
	}

	/// <summary>
	/// Fades the mood sprite in over about one second: alpha grows by elapsed seconds, red follows
	/// alpha and opacity is half of it. The handler removes itself once alpha reaches 1.
	/// </summary>
	private void MoodUpdate()
	{
		this.alpha += Time.deltaTime;
		((tk2dBaseSprite)this.mood_tk2ds).color = new Color(this.alpha, 0f, 0f, this.alpha * 0.5f);
		if (this.alpha >= 1f)
		{
			UpdateControl.myEvent -= this.MoodUpdate;
		}
	}

	/// <summary>
	/// Reverse of MoodUpdate: lowers alpha by elapsed seconds and unsubscribes once it reaches 0.
	/// </summary>
	private void MoodFadeOutUpdate()
	{
		this.alpha -= Time.deltaTime;
		((tk2dBaseSprite)this.mood_tk2ds).color = new Color(this.alpha, 0f, 0f, this.alpha * 0.5f);
		if (this.alpha <= 0f)
		{
			UpdateControl.myEvent -= this.MoodFadeOutUpdate;
		}
	}

	protected override void _UpdateMove()
	{
		this._movedTime += Time.deltaTime;

		// Flags the final battle once the displayed wave for the current wave index equals the
		// displayed wave total.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			if (this.finalBattle == false)
			{
				this.FinalBattleSet();
			}
		}

		if (this._movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if (MyTerrain.moveSpeed <= 0f)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= this._UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}
		for (int i = 0; i < 4; i++)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);

		}
		// The limit is the first start z minus one spacing (16.7845 - 43.812 = -27.0275 would be
		// the tile start, but the check uses 3.2845 - 43.812 = -40.5275). The recycled tile goes
		// 43.812 beyond the farthest tile, and the indices advance, for example lowest 2 becomes 3
		// with highest 2.
		if (floor_T[_lowestFloorID].position.z < -40.5275f)
		{
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 43.812f);

			if (++this._lowestFloorID == 4)
			{
				this._lowestFloorID = 0;
			}

			if (this._lowestFloorID == 0)
			{
				this._highestFloorID = 3;
			}
			else
			{
				this._highestFloorID = this._lowestFloorID - 1;
			}
		}
	}

	private void Update()
	{
		// Only position is followed each frame; the building camera's rotation is not updated
		// here.
		buildingCamera.gameObject.transform.position = LabyrinthCamera.thisCamera.gameObject.transform.position;
	}
}
