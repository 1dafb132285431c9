/*
 * Builds the demon-world stage backdrop and runs its lightning effects. Create sets up a mirrored
 * background picture, a set of rotated mask quads, a pool of five ambient lightning bolts, and
 * four transition bolts, each paired with a spark object. It then starts five self-rescheduling
 * Lightning timers, and LightningCoroutine cycles the ambient pool round-robin, flashing one bolt
 * for 0.2 s at a time. MoveToNextPoint starts NextWave, which plays a boss intro, a first-wave
 * camera sweep or a lightning strike sequence, and each of these ends by calling EnterBattleZone.
 * The terrain itself never scrolls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;

public class DemonWorldTerrain : RepeatTerrain
{
	public Material bg_Mat;

	public GameObject bg;
	public GameObject lightBoltPrefab;
	public Transform masks;
	public Transform mask;
	public GameObject sparkPS;
	public Material lightMat;
	public GameObject fog;

	private List<LightningBoltScript> lightBoltList = new List<LightningBoltScript>();
	private List<LineRenderer> lineRendererList = new List<LineRenderer>();
	private List<LightningBoltScript> lightBoltTransitList = new List<LightningBoltScript>();
	private List<LineRenderer> lineRendererTransitList = new List<LineRenderer>();
	private List<GameObject> sparkList = new List<GameObject>();

	public override void Create()
	{
		// Published through MyTerrain.myT so every picture created below can be parented to this
		// terrain.
		MyTerrain.myT = this.transform;

		LabyrinthCamera.thisCamera.farClipPlane = 500;

		int _scene = (int)Game.runtimeData.currentFloor.stage.scene;

		//bg
		bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(_scene, "Tk2D_Terrain_T1024_RGB4"));
		GUI3DLib.changeDepth(60);
		Transform _t0 = GUI3DLib.addPic(0, 0, 1, 1, bg_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		// A negative x scale mirrors the background horizontally.
		JO.tmpT.localScale = new Vector3(-1f, 1.25f, 1);
		JO.tmpT.localPosition += new Vector3(0, 14f);
		// Kept so NextWave can shake it during the transition strikes.
		bg = JO.tmpGO;

		// Each call places one copy of mask. The last call is the wide unrotated one, sized 110 by
		// 30.
		CreateMask(-48.53f, 10.58f, -13.5f, 15f, 12f);
		CreateMask(-32f, 7.4f, -2.63f, 15f, 12f);
		CreateMask(-19.86f, 6.73f, -9.7f, 12f, 12f);
		CreateMask(-14.5f, 8.44f, 17.5f, 12f, 12f);
		CreateMask(-11.08f, 8.9f, 52.58f, 12f, 12f);
		CreateMask(-6.15f, 11.2f, 1.28f, 12f, 12f);
		CreateMask(-2.64f, 11.34f, 17.92f, 14f, 12f);
		CreateMask(10.66f, 12.6f, -4.1f, 17f, 18f);
		CreateMask(16.16f, 5.82f, -45.97f, 18f, 18f);
		CreateMask(24.33f, 6.8f, 13.8f, 12f, 12f);
		CreateMask(32.8f, 6.33f, -16.3f, 12f, 12f);
		CreateMask(-5f, 0f, 0f, 110f, 30f);

		fog.SetActive(false);

		// The lightning texture is loaded for stage index 59 rather than _scene, so it does not
		// vary with the current scene.
		lightMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(59, "redLightning"));

		// Ambient pool: five inactive bolts sharing one transform setup. LightningCoroutine later
		// sets their endpoints and toggles them.
		for (int i = 0; i < 5; ++i)
		{
			GameObject _go = Instantiate(lightBoltPrefab);
			_go.transform.SetParent(transform);
			_go.transform.localScale = new Vector3(5, 5, 5);
			_go.transform.localRotation = Quaternion.Euler(new Vector3(10, 0, 0));
			_go.transform.localPosition = new Vector3(0, 16, 50);
			lightBoltList.Add(_go.GetComponent<LightningBoltScript>());
			lineRendererList.Add(_go.GetComponent<LineRenderer>());
			_go.SetActive(false);
		}

		// Transition bolts stay active but are parked at x = -250. NextWave brings each to x = -5
		// only for its strike. One spark is added per bolt, so sparkList and lightBoltTransitList
		// stay equal in length.
		for (int i = 0; i < 4; ++i)
		{
			GameObject _go = Instantiate(lightBoltPrefab);
			_go.transform.SetParent(transform);
			_go.transform.localScale = new Vector3(5, 5, 5);
			_go.transform.localRotation = Quaternion.Euler(new Vector3(10, 0, 0));
			_go.transform.localPosition = new Vector3(-250, 6.5f, 25);
			lightBoltTransitList.Add(_go.GetComponent<LightningBoltScript>());
			lineRendererTransitList.Add(_go.GetComponent<LineRenderer>());
			_go.SetActive(true);
			_go = Instantiate(sparkPS);
			_go.transform.SetParent(transform);
			sparkList.Add(_go);
			_go.SetActive(false);
		}

		YuYuVS.Create(0, 0);

		// Five independent timers, each rescheduled by Lightning, so flashes overlap at random
		// offsets.
		Invoke("Lightning", Random.Range(1f, 1.5f));
		Invoke("Lightning", Random.Range(1f, 1.5f));
		Invoke("Lightning", Random.Range(1f, 1.5f));
		Invoke("Lightning", Random.Range(1f, 1.5f));
		Invoke("Lightning", Random.Range(1f, 1.5f));
	}

	void Lightning()
	{
		// The timer keeps rescheduling while the object is inactive and only the flash is skipped,
		// since a coroutine cannot start on an inactive GameObject.
		if (gameObject.activeInHierarchy)
			StartCoroutine(LightningCoroutine());
		Invoke("Lightning", Random.Range(0.5f, 2f));
	}

	IEnumerator LightningCoroutine()
	{
		// Rotates the pool: the front bolt is used and moved to the back, so with five bolts each
		// one is reused every fifth flash.
		LightningBoltScript _light = lightBoltList[0];
		lightBoltList.RemoveAt(0);
		lightBoltList.Add(_light);
		_light.StartPosition = new Vector3(Random.Range(-60f, 50f), 0, 0);
		// The end point is 5 to 20 units right of the start and 15 up. For example, start x = -10
		// plus 12 gives (2, 15, 0).
		_light.EndPosition = new Vector3(_light.StartPosition.x + Random.Range(5f, 20f), 15, 0);
		LineRenderer _line = lineRendererList[0];
		lineRendererList.RemoveAt(0);
		lineRendererList.Add(_line);
		_line.startWidth = Random.Range(4f, 1f);
		// The end width is two thirds of the start width.
		_line.endWidth = _line.startWidth / 1.5f;
		_light.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		_light.gameObject.SetActive(false);
	}

	public override void MoveToNextPoint()
	{
		// Only the demon-world scene triggers wave transitions.
		if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.DEMONWORLD)
			StartCoroutine(NextWave());
	}

	protected override void _UpdateMove()
	{
		// Counts time only. Nothing is moved here, and EnterBattleZone is reached through NextWave
		// instead.
		_movedTime += Time.deltaTime;
	}

	IEnumerator NextWave()
	{
		// Boss wave: the displayed index of the current wave equals the displayed total.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
            Labyrinth.instance.warningEffect.SetActive(false);
			YuYuVS.PlayAnimation(Labyrinth.LevelPlayerMonster[0].mData.mData, Game.runtimeData.currentWave.enemies[0]);
			yield return new WaitForSeconds(2.5f);
			Labyrinth.instance.EnterBattleZone(true);
		}
		else if (Game.runtimeData.currentWaveIndex == 0)
		{
			
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.yuyu_thunder_start_m), true, false);
            // The camera starts tilted to -20 and eases to 10 over 3 s while the field of view
            // widens from 30 to 60. The battle starts in the ValueTo oncomplete.
            LabyrinthCamera.thisCamera.transform.localRotation = Quaternion.Euler(new Vector3(-20, 0, 0));
			iTween.RotateTo(LabyrinthCamera.thisCamera.gameObject, iTween.Hash("x", 10f, "time", 3f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
			LabyrinthCamera.thisCamera.fieldOfView = 30f;
			iTween.ValueTo(gameObject, iTween.Hash("from", 30f, "to", 60f, "time", 3f, "easetype", iTween.EaseType.easeOutSine, "onupdate", (System.Action<object>)((object newVal) =>
			{
				LabyrinthCamera.thisCamera.fieldOfView = (float)newVal;
			}), "oncomplete", (System.Action<object>)((object newVal) =>
			{
				Labyrinth.instance.EnterBattleZone(true);
			})));
		}
		else
		{
			// Deactivating first makes the activation restart fog even if it is already active.
			fog.SetActive(false);
			fog.SetActive(true);

			// Per bolt: 0.05 s until the spark, 0.05 s until it is parked again, then a 0.1 s gap.
			// Four bolts therefore take 0.8 s before the 1.2 s wait.
			for (int i = 0; i < sparkList.Count; ++i)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.thunder_floor_move), true, false);
				LightningBoltScript _light = lightBoltTransitList[i];
				_light.StartPosition = new Vector3(Random.Range(-35f, 15), 0, 0);
				_light.EndPosition = new Vector3(_light.StartPosition.x + Random.Range(5f, 20f), 15, 0);
				LineRenderer _line = lineRendererTransitList[i];
				_line.startWidth = Random.Range(4f, 1f);
				_line.endWidth = _line.startWidth / 1.5f;
				_light.transform.localPosition = new Vector3(-5, 6.5f, 25);
				// The spark sits 1 unit above the bolt's end point, measured from the EndObject
				// position.
				sparkList[i].transform.position = _light.EndObject.transform.position + _light.EndPosition + new Vector3(0, 1f);
				_light.Trigger();
				yield return new WaitForSeconds(0.05f);
				sparkList[i].SetActive(true);
				iTween.ShakePosition(bg, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.15f, "easetype", iTween.EaseType.linear));
				yield return new WaitForSeconds(0.05f);
				_light.transform.localPosition = new Vector3(-250, 6.5f, 25);
				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(1.2f);
			Labyrinth.instance.EnterBattleZone(true);
			yield return new WaitForSeconds(1f);
			// Sparks are hidden 1 s after the battle starts.
			for (int i = 0; i < sparkList.Count; ++i)
			{
				sparkList[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Instantiates mask and parents it under masks. It sizes the copy with a fixed z scale of 30,
	/// rotates it about z by rotationZ degrees, and pulls it 1.5 units back in z from where addGO
	/// placed it.
	/// </summary>
	void CreateMask(float positionX, float positionY, float rotationZ, float scaleX, float scaleY)
	{
		Transform _mask = GUI3DLib.addGO(0, 0, 1, 1, Instantiate(mask));
		_mask.parent = masks;
		_mask.gameObject.layer = 10;
		_mask.localScale = new Vector3(scaleX, scaleY, 30);
		_mask.Rotate(new Vector3(0, 0, rotationZ));
        _mask.localPosition = new Vector3(positionX, positionY, _mask.localPosition.z - 1.5f);
	}
}
