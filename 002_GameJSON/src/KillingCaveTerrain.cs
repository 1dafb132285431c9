/*
 * Plays the cave stage, where a move between waves is an Animation clip rather than scrolling
 * floors. MoveToNextPoint starts a coroutine for a normal wave or the boss wave. Each coroutine
 * plays footsteps, restarts the fog particles, plays moveAnim, waits for its clip length, enters
 * the battle zone and stops the sound. _UpdateMove only counts time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillingCaveTerrain : RepeatTerrain
{
	public Material bg_Mat;
	public Transform terrainT;
	public GameObject parent_GO;
	public ParticleSystem fogRight;
	public ParticleSystem fogLeft;
    public Animation moveAnim;
	public Material floorModel_A_Mat;
	public Material floorModel_B_Mat;

	int origSFXSpeed = 1;
	int spedUpSpeed = 2;
	public override void Create()
	{
		// The shared terrain root is parent_GO's transform, not this component's.
		MyTerrain.myT = parent_GO.transform;
		MyTerrain.moveSpeed = 5;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 500;
		
		floor_T = new Transform[4];
		_highestFloorID = floor_T.Length - 1;
		
		for(int i=0; i<floor_T.Length; i++)
		{
            // Each piece steps 6 lower and 55.89 (9.315*6) farther in z than the previous, at 7.5
            // scale.
            floor_T[i] = Instantiate(terrainT, new Vector3(-10, 8 - ( 1.0f * 6.0f ) * i, 3.2845f + (9.315f*6.0f) * i), Quaternion.Euler(0, 180, 0)) as Transform;
			floor_T[i].localScale = new Vector3(7.5f, 7.5f, 7.5f);
			floor_T[i].parent = MyTerrain.myT;
		}

		
		int stage = (int)Game.runtimeData.currentFloor.stage.scene;
		bg_Mat.color = Color.white;
		bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stage, "Tk2D_Terrain_T1024_RGB4"));
		floorModel_A_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stage, "behimosu_001_01"));
		floorModel_B_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stage, "behimosu_001_02"));
		GUI3DLib.changeDepth(60f);
		Transform bgT = GUI3DLib.addPic(0f, 0f, 1.0f, 1.0f, bg_Mat, new Float4(0f, 0f, 1.0f, 1.0f));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(3.0f, 3.0f, 3.0f);
		JO.tmpT.localPosition = JO.tmpT.localPosition + new Vector3(0.0f, 16.0f, 110.0f);
		// The background picture is parented to the terrain root's parent rather than the root
		// itself.
		bgT.parent = MyTerrain.myT.parent;

		fogRight.gameObject.SetActive(false);
		fogLeft.gameObject.SetActive(false);
	}

	public override void MoveToNextPoint()
	{
		if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			StartCoroutine(EnterBossWave());
		}
		else
		{
			StartCoroutine(NextNormalWave());
		}
	}
	
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
	}
	
	private IEnumerator NextNormalWave()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), false, true);
		fogRight.gameObject.SetActive(false);
		// Turning the fog off and on restarts both particle systems for this move.
		fogRight.gameObject.SetActive(true);
		fogLeft.gameObject.SetActive(false);
		fogLeft.gameObject.SetActive(true);
		
		moveAnim.Play();
		yield return new WaitForSeconds(moveAnim.clip.length);
		Labyrinth.instance.EnterBattleZone(true);
		AudioController.sfx.Stop();
	}
	
	private IEnumerator EnterBossWave()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep), false, true);
		fogRight.gameObject.SetActive(false);
		// MainModule writes go straight to the particle system, so doubling simulationSpeed here
		// speeds up the boss-wave fog.
		ParticleSystem.MainModule mainModule = fogRight.main;
		mainModule.simulationSpeed = 2.0f;
		fogRight.gameObject.SetActive(true);

		fogLeft.gameObject.SetActive(false);
		mainModule = fogLeft.main;
		mainModule.simulationSpeed = 2.0f;
        // Color.Lerp clamps its factor to 0..1, so any clip of 1 second or longer gives plain
        // grey.
        bg_Mat.color = Color.Lerp(Color.white, Color.grey, moveAnim.clip.length);
        fogLeft.gameObject.SetActive(true);

        moveAnim.Play();
        yield return new WaitForSeconds(moveAnim.clip.length);
		Labyrinth.instance.EnterBattleZone(true);
		AudioController.sfx.Stop();
	}
}
