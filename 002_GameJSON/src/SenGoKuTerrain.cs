/*
 * Builds and scrolls a looping road for the stage: Create textures the road, sets fog and camera
 * range, lays four road tiles in a row 33.48 apart, and adds fog particles and two background
 * layers under the shared MyTerrain transform. _UpdateMove then slides every tile toward negative
 * z each frame and moves the one that has passed the camera to just behind the farthest one. Once
 * _movedTime exceeds MyTerrain.timePerMove, speed runs down while the background gradient blends
 * toward a random colour. At zero speed it restores the speed, unsubscribes itself and enters the
 * battle zone.
 */
using UnityEngine;

public class SenGoKuTerrain : RepeatTerrain
{
	public Transform fogParticle;

	public Transform background1T;
	public Transform background2T;

	public GameObject background1_GO;
	public GameObject background2_GO;
	public tk2dSprite backgroundGradientSprite;

	public Material bg_Mat;

	public GameObject smoke;

	private tk2dSprite mood_tk2ds;
	private float alpha = 0;

	private Color nextLerpColor = Color.white;

	private bool finalBattle = false;

	public override void Create()
	{
		bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		bg_Mat.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);

		int stageWorldID = (int)Game.runtimeData.currentFloor.stage.scene;

		SetRoadTexture();

		// Needs at least two renderers plus one on the root; the second renderer's shared material
		// takes the root's main texture and the stage's road alpha texture.
		if (roadPrefab.GetComponentsInChildren<Renderer>(true).Length > 1 && roadPrefab.GetComponent<Renderer>())
		{
			roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_MainTex", roadPrefab.GetComponent<Renderer>().sharedMaterial.mainTexture);
			roadPrefab.GetComponentsInChildren<Renderer>(true)[1].sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageWorldID, "road_texture_T256_Alpha8"));
		}

		// MyTerrain の初期化
		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5.0f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		LabyrinthCamera.thisCamera.farClipPlane = 600;

		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(0.09019608f, 0.09411765f, 0.09411765f, 1.0f);

		// Tiles start at z = 3.2845, 36.7645, 70.2445 and 103.7245, so index 3 is the farthest.
		floor_T = new Transform[4];
		_highestFloorID = 3;

		towerZDifference = 6.5f;

		for (int i = 0; i < 4; i++)
		{
			floor_T[i] = Instantiate(roadPrefab, new Vector3(-10f, 7.2f, 3.2845f + 33.48f * i), Quaternion.Euler(0, 180, 0)) as Transform;
			floor_T[i].localScale = new Vector3(1, 1, 1);
			floor_T[i].parent = MyTerrain.myT;
		}

		Transform fogParticleT = Instantiate(fogParticle) as Transform;
		// Detaching first makes localPosition a world position; reassigning parent keeps it there.
		fogParticleT.parent = null;
		fogParticleT.localPosition = new Vector3(-8.6f, 9.7f, 2.16f);
		fogParticleT.parent = MyTerrain.myT;


		GUI3DLib.changeDepth(150);
		Transform objA = Instantiate(background1T) as Transform;
		Transform objAParent = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, objA);
		objAParent.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(148);
		Transform objB = Instantiate(background2T) as Transform;
		backgroundGradientSprite = objB.GetComponent<tk2dSprite>();
		Transform objBParent = GUI3DLib.addGO(-0.0025f, -0.1f, 1f, 1.005f, objB);
		objBParent.parent = MyTerrain.myT;

		nextLerpColor = GetRandomColor();

		GUI3DLib.changeDepth(5);

		// The zone index is zero-based, so index 4 of 5 zones is the last one.
		if (Labyrinth.protectedData.currentBattleZoneIndex + 1 == Labyrinth.protectedData.totalBattleZone && finalBattle == false)
		{
			FinalBattleSet();
		}
	}

	private void FinalBattleSet()
	{
		// Setting the flag first keeps both callers from running this more than once.
		finalBattle = true;

		if (Native.SystemInformation.IsLowEndDevice) Debug.Log("Native.SystemInformation.IsLowEndDevice");

		if (Native.SystemInformation.IsLowEndDevice) return;
	}

	private void MoodUpdate()
	{
		// Alpha rises by elapsed seconds, so the red tint fades in over about one second, capped
		// at half opacity.
		alpha += Time.deltaTime;

		((tk2dBaseSprite)mood_tk2ds).color = new Color(alpha, 0, 0, alpha * 0.5f);

		if (alpha >= 1.0f) UpdateControl.myEvent -= new VoidDelegate(MoodUpdate);
	}

	private void MoodFadeOutUpdate()
	{
		alpha -= Time.deltaTime;

		((tk2dBaseSprite)mood_tk2ds).color = new Color(alpha, 0, 0, alpha * 0.5f);

		if (alpha <= 0) UpdateControl.myEvent -= new VoidDelegate(MoodFadeOutUpdate);
	}

	private Color GetRandomColor()
	{
		float r_val = Random.Range(0.1f, 0.9f);
		float g_val = Random.Range(0.1f, 0.9f);
		float b_val = Random.Range(0.1f, 0.9f);

		// Keeping the sprite's current alpha means the blend in _UpdateMove changes only its RGB.
		return new Color(r_val, g_val, b_val, ((tk2dBaseSprite)backgroundGradientSprite).color.a);
	}

	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && finalBattle == false)
		{
			FinalBattleSet();
		}

		if (_movedTime > MyTerrain.timePerMove)
		{
			// Subtracting oMoveSpeed per second takes speed from 5 to 0 in about one second.
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if (MyTerrain.moveSpeed <= 0)
			{
				nextLerpColor = GetRandomColor();

				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);

				return;
			}
			else
			{
				((tk2dBaseSprite)backgroundGradientSprite).color = Color.Lerp(((tk2dBaseSprite)backgroundGradientSprite).color, nextLerpColor, Time.deltaTime * 3.5f);
			}
		}

		for (int i = 0; i < 4; ++i)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}

		// -30.1955 is one tile length (33.48) behind the start of tile 0.
		if (floor_T[_lowestFloorID].position.z < -30.1955f)
		{
			floor_T[_lowestFloorID].position =
					new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 33.48f);

			// Wraps the indices, e.g. lowest 3 becomes 0 with highest 3, and lowest 2 gives
			// highest 1.
			if (++_lowestFloorID == 4)
			{
				_lowestFloorID = 0;
			}
			if (_lowestFloorID == 0)
			{
				_highestFloorID = 3;
			}
			else
			{
				_highestFloorID = _lowestFloorID - 1;
			}
		}
	}

	private void Update()
	{
	}
}
