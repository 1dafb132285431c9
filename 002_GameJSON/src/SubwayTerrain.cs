/*
 * Builds a subway tunnel from four repeated road segments, scrolls them toward the camera and
 * stages the darkness and ghost effects of the last battle. Create loads stage textures, sets fog
 * and ambient light, and spawns segments, bats and ghosts. It also adds a second camera that alone
 * draws the Terrain3DObjects layer. _UpdateMove moves and recycles the segments each frame, then
 * slows down, unsubscribes from UpdateControl.myEvent and enters the battle zone. On the final
 * wave, FinalBattleSet starts a coroutine that kills the lamps, pulls the fog in and fades the
 * ghosts up.
 */
using Native;
using ResourcesManager;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SubwayTerrain : RepeatTerrain
{
	public override void Create()
	{
		// Textures are looked up per stage scene. The tunnel texture is shared by the tunnel and
		// lamp materials.
		int sceneIndex = (int)Game.runtimeData.currentFloor.stage.scene;
		Texture2D batTexture = StageTextureLoader.Load(sceneIndex, "SubwayBatParticleTexture");
		this.BatParticleMat.SetTexture("_MainTex", batTexture);
		Texture2D tunnelTexture = StageTextureLoader.Load(sceneIndex, "SubwayTunnelTexture");
		this.SubwayTunnelMat.SetTexture("_MainTex", tunnelTexture);
		this.SubwayLampMat.SetTexture("_MainTex", tunnelTexture);
		Texture2D ghostTexture = StageTextureLoader.Load(sceneIndex, "SubwayGhostTexture");
		this.LampLights = new List<Light>();
		RenderSettings.ambientSkyColor = new Color(0.35294f, 0.35294f, 0.35294f);
		RenderSettings.fog = true;
		RenderSettings.fogColor = Color.black;
		RenderSettings.fogEndDistance = 80f;
		RenderSettings.fogStartDistance = 60f;
		MyTerrain.myT = base.transform;
		MyTerrain.moveSpeed = 15f;
		MyTerrain.oMoveSpeed = 15f;
		LabyrinthCamera.thisCamera.farClipPlane = 600f;
		// The main camera stops drawing Terrain3DObjects. The building camera below draws only
		// that layer, with a 90 far plane, and its lower depth makes it render before the main
		// camera.
		LabyrinthCamera.thisCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Terrain3DObjects"));
		GameObject cameraObject = new GameObject();
		cameraObject.name = "SubwayBuildingCamera";
		cameraObject.transform.parent = MyTerrain.myT;
		this.buildingCamera = cameraObject.AddComponent<Camera>();
		this.buildingCamera.CopyFrom(LabyrinthCamera.thisCamera);
		this.buildingCamera.farClipPlane = 90f;
		this.buildingCamera.cullingMask = 1 << LayerMask.NameToLayer("Terrain3DObjects");
		this.buildingCamera.depth = -4f;
		GameObject smallBatParticle = UnityEngine.Object.Instantiate<GameObject>(this.SmallBatParticlePrefab);
		smallBatParticle.transform.position = new Vector3(-10.18f, 10.31f, 15.71f);
		smallBatParticle.transform.parent = base.transform;
		this.SmallBatParticleSystem = smallBatParticle.GetComponentInChildren<ParticleSystem>();
		// Segment i starts at z = 16.7845 + 43.812·i, so z is 16.7845 for i = 0 and 148.2205 for i
		// = 3. The 43.812 spacing matches the recycle offset in _UpdateMove.
		this.floor_T = new Transform[4];
		this._highestFloorID = 3;
		this.towerZDifference = 6.5f;
		for (int i = 0; i < 4; i++)
		{
			this.floor_T[i] = UnityEngine.Object.Instantiate<Transform>(this.roadPrefab, new Vector3(-10f, 5.445524f, 3.2845f + 43.812f * (float)i + 13.5f), Quaternion.Euler(0f, 180f, 0f));
			this.floor_T[i].localScale = new Vector3(1f, 1f, 1f);
			this.floor_T[i].parent = MyTerrain.myT;
			// Lamps from every segment are gathered so the blink and blackout code can reach them
			// all.
			Light[] lights = this.floor_T[i].GetComponentsInChildren<Light>();
			this.LampLights.AddRange(lights);
		}
		GUI3DLib.changeDepth(150f);
		GUI3DLib.changeDepth(5f);
		this.GhostsInstance = UnityEngine.Object.Instantiate<GameObject>(this.GhostsPrefab);
		this.GhostsInstance.transform.position = new Vector3(-12.53f, 7.8f, 10.02f);
		this.GhostsInstance.transform.parent = base.transform;
		// The texture is assigned to each WavySprite before Initialize runs on them.
		this.GhostWavySprites = this.GhostsInstance.GetComponentsInChildren<WavySprite>().ToList<WavySprite>();
		this.GhostWavySprites.ForEach(delegate(WavySprite s)
		{
			s.texture = ghostTexture;
		});
		this.GhostWavySprites = this.GhostsInstance.GetComponentsInChildren<WavySprite>().ToList<WavySprite>();
		this.GhostWavySprites.ForEach(delegate(WavySprite s)
		{
			s.Initialize();
		});
		// Ghosts stay hidden until a coroutine activates them.
		this.GhostsInstance.SetActive(false);
		// If the next battle zone is the last and the final sequence hasn't run, the stage opens
		// already dark: lamps off, fog from zero and ghosts fully opaque.
		if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone && !this.finalBattle)
		{
			this.LampLights.ForEach(delegate(Light l)
			{
				l.intensity = 0f;
			});
			RenderSettings.fogStartDistance = 0f;
			this.GhostWavySprites.ForEach(delegate(WavySprite s)
			{
				s.alpha = 1f;
			});
			base.StartCoroutine(this.EnableGhostsDelay());
		}
	}

	private IEnumerator EnableGhostsDelay()
	{
		// Activates the ghosts 100 units above their spot, then moves them back after one second.
		Vector3 spawnPos = this.GhostsInstance.transform.position;
		this.GhostsInstance.transform.position = new Vector3(this.GhostsInstance.transform.position.x, this.GhostsInstance.transform.position.y + 100f, this.GhostsInstance.transform.position.z);
		this.GhostsInstance.SetActive(true);
		yield return new WaitForSeconds(1f);
		this.GhostsInstance.transform.position = spawnPos;
		yield break;
	}

	private void FinalBattleSet()
	{
		// The flag is set first, so _UpdateMove doesn't trigger this again.
		this.finalBattle = true;
		base.StartCoroutine(this.TurnLightsOff());
		if (SystemInformation.IsLowEndDevice)
		{
			Debug.Log("Native.SystemInformation.IsLowEndDevice");
		}
	}

	private void BlinkLights()
	{
		// Lamps blink only once per move. The flag is cleared when the move ends.
		if (this._blinkedThisTurn)
		{
			return;
		}
		this._blinkedThisTurn = true;
		this.SmallBatParticleSystem.Play();
		this.LampLights.ForEach(delegate(Light l)
		{
			base.StartCoroutine(this.BlinkLight(l));
		});
	}

	private IEnumerator BlinkLight(Light light)
	{
		// Roughly 30% of lamps flicker. Each toggles every four frames' worth of time for 2.5 s,
		// about 38 toggles at 60 fps, and ends enabled.
		if (UnityEngine.Random.value > 0.7f)
		{
			float t = 2.5f;
			while (t > 0f)
			{
				light.enabled = !light.enabled;
				yield return new WaitForSeconds(Time.deltaTime * 4f);
				t -= Time.deltaTime * 4f;
			}
			light.enabled = true;
		}
		yield break;
	}

	private IEnumerator TurnLightsOff()
	{
		GameObject batParticle = UnityEngine.Object.Instantiate<GameObject>(this.BatParticlePrefab);
		batParticle.transform.position = new Vector3(-10.18f, 10.31f, 15.71f);
		batParticle.transform.parent = base.transform;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.SUBWAY_BAT), true, false);
		yield return new WaitForSeconds(1f);
		this.LampLights.ForEach(delegate(Light l)
		{
			l.intensity = 0f;
		});
		// Fog start shrinks 25 units per second, so from 60 it reaches zero in about 2.4 s. It may
		// overshoot below zero, which is why it is reset to 0 at the end.
		while (RenderSettings.fogStartDistance > 0f)
		{
			RenderSettings.fogStartDistance -= Time.deltaTime * 25f;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		this.GhostWavySprites.ForEach(delegate(WavySprite s)
		{
			s.alpha = 0f;
		});
		Vector3 spawnPos = this.GhostsInstance.transform.position;
		// The ghosts are offset 100 units in x and y for their first second active.
		this.GhostsInstance.transform.position = new Vector3(this.GhostsInstance.transform.position.x + 100f, this.GhostsInstance.transform.position.y + 100f, this.GhostsInstance.transform.position.z);
		this.GhostsInstance.SetActive(true);
		yield return new WaitForSeconds(1f);
		this.GhostsInstance.transform.position = spawnPos;
		float alpha = 0f;
		// Alpha rises about 1 per second, reaching 0.5 in roughly half a second, then is pinned to
		// exactly 0.5.
		while (alpha < 0.5f)
		{
			alpha += Time.deltaTime;
			this.GhostWavySprites.ForEach(delegate(WavySprite s)
			{
				s.alpha = alpha;
			});
			yield return new WaitForSeconds(Time.deltaTime);
		}
		this.GhostWavySprites.ForEach(delegate(WavySprite s)
		{
			s.alpha = 0.5f;
		});
		RenderSettings.fogStartDistance = 0f;
		yield break;
	}

	protected override void _UpdateMove()
	{
		this._movedTime += Time.deltaTime;
		// The current wave is mapped to its displayed number and compared with the displayed
		// total.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && !this.finalBattle)
		{
			this.FinalBattleSet();
		}
		this.BlinkLights();
		// After timePerMove, speed drops by oMoveSpeed per second, so from 15 it reaches zero in
		// about one second.
		if (this._movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if (MyTerrain.moveSpeed <= 0f)
			{
				this._blinkedThisTurn = false;
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				// Speed is restored for the next move, and this handler removes itself before the
				// battle begins.
				UpdateControl.myEvent -= this._UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}
		for (int i = 0; i < 4; i++)
		{
			this.floor_T[i].position = new Vector3(this.floor_T[i].position.x, this.floor_T[i].position.y, this.floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}
		// A segment behind z = -40.5275 jumps 43.812 ahead of the front one. Lowest and highest
		// then advance cyclically: lowest goes 0 to 1 with highest 0, and when lowest wraps from 3
		// to 0, highest is 3.
		if (this.floor_T[this._lowestFloorID].position.z < -40.5275f)
		{
			this.floor_T[this._lowestFloorID].position = new Vector3(this.floor_T[this._highestFloorID].position.x, this.floor_T[this._highestFloorID].position.y, this.floor_T[this._highestFloorID].position.z + 43.812f);
			if (++this._lowestFloorID == 4)
			{
				this._lowestFloorID = 0;
			}
			if (this._lowestFloorID == 0)
			{
				this._highestFloorID = 3;
				return;
			}
			this._highestFloorID = this._lowestFloorID - 1;
		}
	}

	private void Update()
	{
		// Keeps the building camera at the main camera's position every frame.
		this.buildingCamera.gameObject.transform.position = LabyrinthCamera.thisCamera.gameObject.transform.position;
	}

	/// <summary>
	/// Filled by Create from every segment's child lights.
	/// </summary>
	public List<Light> LampLights;

	public Transform background1T;

	public GameObject background1_GO;

	public GameObject[] BuildingGroups;

	public Material SubwayLampMat;

	public Material SubwayTunnelMat;

	public Material BatParticleMat;

	public GameObject BatParticlePrefab;

	public GameObject GhostsPrefab;

	public GameObject GhostsInstance;

	public GameObject SmallBatParticlePrefab;

	public ParticleSystem SmallBatParticleSystem;

	public List<WavySprite> GhostWavySprites;

	/// <summary>
	/// Set once the final-wave blackout has started.
	/// </summary>
	private bool finalBattle;

	public Camera buildingCamera;

	private bool _blinkedThisTurn;
}
