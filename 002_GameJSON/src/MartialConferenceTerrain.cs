/*
 * Builds an arena stage from a background picture, flags, an arena effect and a final-battle
 * object, and chooses how each wave begins. In MoveToNextPoint, the first wave runs a camera zoom
 * and tilt, and middle waves run HeavenArenaEffect.StartAnimation; both call EnterBattleZone(true)
 * from their completion callbacks. The displayed final wave starts finalBattle instead.
 */
using System;
using UnityEngine;

public class MartialConferenceTerrain : RepeatTerrain
{
	public Vector3[] flagPos = new Vector3[6];
	public Material[] flagMat = new Material[2];

	Vector3 bgPos;
	GameObject bg;
	FinalBattle finalBattle;
	
	public override void Create()
	{
		myT = base.transform;
		
		moveSpeed = 5;
		oMoveSpeed = moveSpeed;
		
		LabyrinthCamera.thisCamera.farClipPlane = 500;
		
		int stageIndex = (int)Game.runtimeData.currentFloor.stage.scene;

		GUI3DLib.changeDepth(60);
		//BG
		bg = GUI3DLib.addPic(0.0f, 0.0f, 1, 1, ResourcesManager.StageTextureLoader.Load(stageIndex, "Tk2D_Terrain_T1024_RGB4"), new Float4(0, 0, 1, 1)).gameObject;
		JO.tmpT.parent = myT;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3(1.05f, 1.95f, 1f);
		JO.tmpT.localPosition += new Vector3(0f, 28.5f, 0);
		bgPos = JO.tmpT.localPosition; 

		//MCP_Arena
		HeavenArenaEffect.Create(myT);
		GameObject go = Instantiate(Resources.Load("finalBattle"), new Vector3(2.05f, -1.67972f, -16.44449f), Quaternion.identity) as GameObject;
		finalBattle = go.GetComponent<FinalBattle>();
		// This callback is the only EnterBattleZone call tied to finalBattle. The final-wave
		// branch of MoveToNextPoint does not call it directly.
		finalBattle.Setup(() =>
		{
			Labyrinth.instance.EnterBattleZone(true);
		});

		//BGFlags
		for (int i = 0; i < flagPos.Length; i++) {
			GameObject flag = Instantiate(Resources.Load ("MartialConference_Flag"), Vector3.zero, Quaternion.Euler(100, 180, 0)) as GameObject;
			flag.transform.parent = bg.transform;
			flag.transform.localPosition = flagPos [i];
			// i/3 gives material 0 to flags 0–2 and material 1 to flags 3–5, so flagMat needs one
			// entry for every three positions.
			flag.GetComponent<SkinnedMeshRenderer> ().material = flagMat [i/3];
		}
		
		GUI3DLib.changeDepth(5);

	}
	
	
	public override void MoveToNextPoint()
	{
		//第一波，進入Arena
		if (Game.runtimeData.currentWaveIndex == 0)
		{
			// The camera is set to the start pose first, so the tweens below always begin from -30
			// degrees and FOV 39.
			LabyrinthCamera.thisCamera.transform.localRotation = Quaternion.Euler(-30f, 0f, 0f);
			LabyrinthCamera.thisCamera.fieldOfView = 39;
			// After a 0.75 s delay, FOV goes from 39 to 60 and the x rotation goes to 10 over 4 s.
			// Battle starts in the FOV tween's oncomplete.
			iTween.ValueTo(gameObject, iTween.Hash("from",39f,"to",60f,"time",4.0f,"delay", 0.75f,"easetype",iTween.EaseType.easeOutSine,"onupdate",(Action<object>)((newVal)=>{
				LabyrinthCamera.thisCamera.fieldOfView = (float)newVal;
			}),"oncomplete",(Action<object>)((newVal)=>{
				Labyrinth.instance.EnterBattleZone(true);
			})));
			iTween.RotateTo(LabyrinthCamera.thisCamera.gameObject, iTween.Hash("x", 10f,"time",4.0f,"delay", 0.75f, "easetype",iTween.EaseType.easeOutSine));
			
		}
		else if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] != Labyrinth.instance.displayTotalWave)
		{
			// Passing bg lets the arena effect work with the background that the flags are
			// parented to.
			HeavenArenaEffect.StartAnimation( () => {
				Labyrinth.instance.EnterBattleZone(true);
			}, bg);
		}
		else
		{
			// The warning is switched off before the final-battle animation starts.
			Labyrinth.instance.warningEffect.SetActive(false);
			finalBattle.StartAnim();
		}
		
		// _UpdateMove only counts time from here. No movement is driven by it.
		_movedTime = 0;
	}
	
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
	}
}
