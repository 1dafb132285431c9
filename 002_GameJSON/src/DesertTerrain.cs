/*
 * Builds the desert stage and scrolls its road between waves. Create sets the movement speed, lays
 * out a sky picture and a half-transparent reflection copy of the same texture, and places four
 * road tiles 16.38 units apart whose alpha fades with distance. With hasHeatHaze set, it also
 * creates a render texture, a heat-distortion normal map and a child road copy per tile.
 * MoveToNextPoint either delays into the boss battle or subscribes _UpdateMove to
 * UpdateControl.myEvent. _UpdateMove moves the tiles toward the camera and recycles the nearest
 * one to the far end. After MyTerrain.timePerMove it slows to a stop, unsubscribes and enters
 * battle.
 */
using UnityEngine;
using System.Collections;

public class DesertTerrain : RepeatTerrain
{
	public Transform rtRoadPrefab;
	public Material floor_Mat;
	public Material floor_rtMat;
	public Material bg1_Mat;
	public Material bg2_Mat;
	public Material heatMat;
	public GameObject dustPS;
	public GameObject bossPS;

	public GameObject heatFilter;
	public Material renderMat;

	private RenderTexture renderTexture;
	private bool hasHeatHaze = false;

	private float floorAppearZ;
	private Material[] floorMat = new Material[8];
	public Camera renderCam;

	public override void Create()
	{
		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 5f;
		// oMoveSpeed keeps the starting speed so _UpdateMove can decelerate from it and restore it
		// afterwards.
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		LabyrinthCamera.thisCamera.farClipPlane = 500;

		int _scene = (int)Game.runtimeData.currentFloor.stage.scene;

		GUI3DLib.changeDepth(60);

		heatFilter.gameObject.SetActive(hasHeatHaze);

		if (hasHeatHaze)
		{
			// The texture uses HideAndDontSave, so it is not cleaned up automatically. Any earlier
			// one is destroyed here, and OnDestroy releases the current one.
			if (renderTexture != null) { DestroyImmediate(renderTexture); }

			renderTexture = new RenderTexture(512, 512, 0);
			renderTexture.hideFlags = HideFlags.HideAndDontSave;
			renderCam.targetTexture = renderTexture;

			renderMat.SetTexture("_MainTex", renderTexture);
			Shader.SetGlobalTexture("_DistortGrabTexture", renderTexture);
		}

		Texture2D _bgTexture1 = ResourcesManager.StageTextureLoader.Load(_scene, "Tk2D_Terrain_T1024_RGB4");
		bg1_Mat.SetTexture("_MainTex", _bgTexture1);

		//Create Camera Terrain
		GameObject _t0 = GUI3DLib.addPic(0, 0, 1, 1, bg1_Mat, new Float4(0, 0, 1, 1)).gameObject;
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1.1f, 1.7f, 1);
		// With heat haze the pictures shift by 1005 in x, matching the road copies created at -10
		// + 1005 = 995.
		JO.tmpT.localPosition += new Vector3(hasHeatHaze ? 1005f : 0, 21.465f, 0);

		GUI3DLib.changeDepth(40);
		bg2_Mat.SetTexture("_MainTex", _bgTexture1);
		bg2_Mat.SetTexture("_AlphaTex", _bgTexture1);
		bg2_Mat.SetTexture("_MainTexTop", _bgTexture1);
		bg2_Mat.SetTexture("_AlphaTexTop", _bgTexture1);

		// Half alpha on the reflection copy, which uses the sky texture in all four texture slots.
		bg2_Mat.color = new Color(1, 1, 1, 0.5f);
		//Create Reflection Terrain
		GameObject _t1 = GUI3DLib.addPic(0, 0, 1, 1, bg2_Mat, new Float4(0, 0, 1, 1)).gameObject;
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1.1f, 1.7f, 1);
		JO.tmpT.localPosition += new Vector3(hasHeatHaze ? 1005f : 0, 14.31f, 0);

		floor_Mat.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);
		floor_rtMat.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);

		if (hasHeatHaze)
		{
			Texture2D _heatTexture = ResourcesManager.StageTextureLoader.Load(_scene, "heatNormalMap");
			heatMat.SetTexture("_BumpMap", _heatTexture);
		}
        floor_T = new Transform[4];

		_highestFloorID = 3;
		for (int i = 0; i < 4; ++i)
		{
			// Tile i starts at z = 3.2845 + 16.38 i, so the four tiles start at 3.2845 through
			// 52.4245.
			floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 2.6599998f, 3.2845f + 16.38f * i), Quaternion.Euler(0, 0, 0));
			floor_T[i].localScale = new Vector3(10238, 1638, 1638);
			floor_T[i].name = "floor";
			floor_T[i].parent = MyTerrain.myT;
			// Even slots of floorMat hold the main tiles and odd slots hold their heat-haze
			// copies. Reading .material gives each renderer its own instance, so alpha can differ
			// per tile.
			floorMat[i * 2] = floor_T[i].gameObject.GetComponent<MeshRenderer>().material;
			// Alpha = min((42.7 - z) / 16.38, 1). Tile 0 at 3.2845 is opaque, tile 2 at 36.0445
			// gets about 0.41, and tile 3 beyond 42.7 gets a negative value.
			floorMat[i * 2].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[i].localPosition.z) / (hasHeatHaze ? 23f : 16.38f), 1)));
		}

		if (hasHeatHaze)
		{
			for (int i = 0; i < 4; ++i)
			{
				Transform _t = Instantiate(rtRoadPrefab, new Vector3(995f, 2.6599998f, 3.2845f + 16.38f * i), Quaternion.Euler(0, 0, 0));
				_t.localScale = new Vector3(10238, 1638, 1638);
				_t.name = "floor";
				// Parented to the main tile so it scrolls with it.
				_t.parent = floor_T[i];
				floorMat[i * 2 + 1] = _t.gameObject.GetComponent<MeshRenderer>().material;
				floorMat[i * 2 + 1].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[i].localPosition.z) / 16.38f, 1)));
			}
		}

		GUI3DLib.changeDepth(5);
	}

	public override void MoveToNextPoint()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.desert_wind), true, false);

		// Boss wave: restart bossPS and enter battle after 3 s without scrolling.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			bossPS.gameObject.SetActive(false);
			bossPS.gameObject.SetActive(true);
			StartCoroutine(DelayEnterBoss());
		}
		else
		{
			renderCam.gameObject.SetActive(hasHeatHaze);

			dustPS.gameObject.SetActive(false);
			dustPS.gameObject.SetActive(true);
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), true, false);
			// _UpdateMove removes itself from myEvent when the road stops, so each subscription
			// here is paired with one removal.
			UpdateControl.myEvent += _UpdateMove;
			_movedTime = 0;
		}
	}

	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;

		// After timePerMove the speed drops by oMoveSpeed per second, so it reaches zero about one
		// second later.
		if (_movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

			if (MyTerrain.moveSpeed <= 0)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				renderCam.gameObject.SetActive(false);
				return;
			}
		}

        for (int j = 0; j < 4; ++j)
		{
			// Tiles move in world z, while their alpha is computed from localPosition.z.
			floor_T[j].position = new Vector3(floor_T[j].position.x, floor_T[j].position.y, floor_T[j].position.z - MyTerrain.moveSpeed * Time.deltaTime);
			floorMat[j * 2].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[j].localPosition.z) / (hasHeatHaze ? 23f : 16.38f), 1)));
			if (hasHeatHaze) floorMat[j * 2 + 1].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[j].localPosition.z) / 16.38f, 1)));
		}

		// -13.095499 is 3.2845 - 16.38, one tile spacing behind the first tile's start.
		if (floor_T[_lowestFloorID].position.z < -13.095499f)
		{
			// The recycled tile goes one spacing beyond the farthest tile. The lowest index then
			// advances mod 4 and the highest becomes the index before it, e.g. lowest 1 becomes 2
			// with highest 1.
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 16.38f);
			floorMat[_lowestFloorID * 2].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[_lowestFloorID].localPosition.z) / (hasHeatHaze ? 23f : 16.38f), 1)));
			if (hasHeatHaze) floorMat[_lowestFloorID * 2 + 1].SetColor("_Color", new Color(1, 1, 1, Mathf.Min((42.7f - floor_T[_lowestFloorID].localPosition.z) / 16.38f, 1)));
			if (++_lowestFloorID == 4) _lowestFloorID = 0;
			if (_lowestFloorID == 0) _highestFloorID = 3;
			else _highestFloorID = _lowestFloorID - 1;
		}
	}

	IEnumerator DelayEnterBoss()
	{
		yield return new WaitForSeconds(3);
		Labyrinth.instance.EnterBattleZone(true);
	}

	void OnDestroy()
	{
		if (hasHeatHaze)
		{
			// Releases the heat-haze render texture made in Create.
			renderTexture.DiscardContents();
			renderTexture.Release();
			DestroyImmediate(renderTexture);
			renderTexture = null;
		}
	}
}
