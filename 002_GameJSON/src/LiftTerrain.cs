/*
 * Runs a lift sequence between waves and ends it by calling
 * Labyrinth.instance.EnterBattleZone(true). Create builds one terrain copy that holds a lift, a
 * gate, a sliding wall and two corridors. MoveToNextPoint then starts a chain of coroutines that
 * move these parts with iTween: StartLift then LeaveLift on wave 0, and EnterLift, MoveLift,
 * LeaveLift on later waves. The coroutines use the child Transforms and currentCorridor that
 * Create sets, so Create must run first. Once the displayed wave index reaches displayTotalWave,
 * Corridor2 and its boss fog take the place of Corridor1.
 */
using System.Collections;
using UnityEngine;

public class LiftTerrain : RepeatTerrain
{
	public Transform terrainT;
	public Material bg_Mat;

	Transform gateT;
	Transform liftT;
	
	Transform corridor1T;
	Transform corridor2T;
	Transform currentCorridor;
	
	Transform wallT;
	Transform extendWallT;

	GameObject bossFog;
	
	/// <summary>
	/// Local positions used as tween targets. The wall pair gives a half-travel of (wallStartZPos -
	/// wallEndZPos) / 2 = (4 + 1.417) / 2 = 2.7085, which MoveLift and StartLift add to or subtract
	/// from the wall ends.
	/// </summary>
	internal float CorridorZPos = 7.5f;
	internal float liftZPos = 12.22f;
	internal float gateOpenYPos = 1.48f;
	internal float wallStartZPos = 4f;
	internal float wallEndZPos = -1.417f;
	internal float extendWallStartZPos = 18.75f;
	internal float corridorStartYPos = 2.5f;
	internal float corridorEndYPos = -5f;
	internal float corridorOriXPos = 9.09f;
	internal float corridorMoveXPos = 10.09f;

	
	/// <summary>
	/// Stores this component in the inherited instance field.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	public override void Create()
	{
		int stageIndex = (int)Game.runtimeData.currentFloor.stage.scene;

		// The stage index picks which stage's texture set is loaded, here and for every Load call
		// below.
		bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageIndex, "Tk2D_Terrain_T1024_RGB4"));

		moveSpeed = 5;
		oMoveSpeed = moveSpeed;
		myT = base.transform;

		LabyrinthCamera.thisCamera.farClipPlane = 600;

		floor_T = new Transform[1];
		// The terrain is a single piece, so floor_T has one entry. The world position given to
		// Instantiate is replaced by the localPosition set after parenting.
		floor_T[0] = (Transform)Instantiate(terrainT, new Vector3(-10, 8.2f, 3.2845f), Quaternion.Euler(0, -90, 0));
		floor_T[0].parent = myT;
		floor_T[0].localPosition = new Vector3(66.895f, 36.77f, CorridorZPos);
		floor_T[0].localScale = new Vector3(1.8f, 1.8f, 1.8f);
		
		gateT = floor_T[0].Find("Lift/Gate");
		liftT = floor_T[0].Find("Lift");

		corridor1T = floor_T[0].Find("Corridor1");
		corridor2T = floor_T[0].Find("Corridor2");

		wallT = floor_T[0].Find("Lift/Wall");
		extendWallT = floor_T[0].Find("Lift/Wall/ExtendWall");

		bossFog = floor_T[0].Find("Corridor2/BossFog").gameObject;

		//Set Texture
		wallT.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageIndex, "base_2_texture_T1024_RGB4");
		// These writes go to sharedMaterial, so every renderer using the same material gets the
		// stage textures, not only this copy.
		wallT.GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageIndex, "base_2_texture_T512_Alpha8"));
		
		gateT.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageIndex, "LiftGateTexture");
		gateT.GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageIndex, "LiftGateTexture"));

		corridor1T.Find("GameObject/Section/Corridor").GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stageIndex, "base_texture_T1024_RGB4");
		corridor1T.Find("GameObject/Section/Corridor").GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageIndex, "base_texture_T512_Alpha8"));
		
		//Initialize
		corridor1T.localPosition = new Vector3(corridor1T.localPosition.x, 0, corridor1T.localPosition.z);
		// Corridor2 takes Corridor1's x and z, so swapping them causes no sideways jump. Both
		// start at y 0, the height that every corridor tween returns to.
		corridor2T.localPosition = new Vector3(corridor1T.localPosition.x, 0, corridor1T.localPosition.z);
		corridor2T.gameObject.SetActive(false);

		// The gate starts at gateOpenYPos. EnterLift moves it to y 0, and LeaveLift brings it
		// back.
		gateT.localPosition = new Vector3(gateT.localPosition.x, gateOpenYPos, gateT.localPosition.z);

		// If the run is already at or past the displayed final wave, the boss corridor is shown
		// from the start. Otherwise MoveLift swaps it in later.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave)
		{
			corridor1T.gameObject.SetActive(false);
			corridor2T.gameObject.SetActive(true);
			currentCorridor = corridor2T;
		}
		else
		{
			currentCorridor = corridor1T;
		}

		//BG
		GUI3DLib.changeDepth(120);
		GUI3DLib.addPic(0.0f, 0.0f, 1, 1, bg_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = myT;
		JO.tmpGO.layer = 10;
		GUI3DLib.changeDepth(5);
	}

	public override void MoveToNextPoint()
	{
		// This runs only when the displayed index equals displayTotalWave. Each such call doubles
		// the current speed, so 5 becomes 10, and keeps the doubled value in oMoveSpeed as well.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			//Fast move speed as player into corridor
			moveSpeed *= 2;
			oMoveSpeed = moveSpeed;
		}

		// Hooked here and unhooked at the end of LeaveLift. StartLift and the EnterLift/MoveLift
		// chain both end in LeaveLift, so each hook has exactly one removal.
		UpdateControl.myEvent += _UpdateMove;
		_movedTime = 0;
		if (Game.runtimeData.currentWaveIndex == 0)
		{
			// Coroutines are started by name, so renaming StartLift, EnterLift, MoveLift or
			// LeaveLift makes these calls fail at run time instead of at compile time.
			StartCoroutine("StartLift");
		}
		else
		{
			// On the last wave the warning effect is switched off before the ride. The boss branch
			// of MoveLift switches it on again.
			if (Game.runtimeData.currentWaveIndex + 1 >= Game.runtimeData.currentFloor.waveCount)
			{
				Labyrinth.instance.warningEffect.SetActive(false);
			}
			StartCoroutine("EnterLift");
		}
	}

	/// <summary>
	/// Only counts elapsed time. All lift motion comes from the iTween calls in the coroutines.
	/// </summary>
	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;
	}

	/// <summary>
	/// Timeline: the floor slides to liftZPos over 1.5 s. The gate tween starts at about 1.01 s,
	/// while the floor is still moving. MoveLift starts at about 1.51 s, when the gate tween ends.
	/// </summary>
	IEnumerator EnterLift()
	{
		//Lower Lift
		yield return new WaitForSeconds(0.01f);
		iTween.MoveTo(floor_T[0].gameObject, iTween.Hash("position", new Vector3(floor_T[0].localPosition.x, floor_T[0].localPosition.y, liftZPos), "easetype","easeInOutCubic", "islocal",true, "time", 1.5f));
		yield return new WaitForSeconds(1f);

		//Open Gate
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_gate), true, false);
		iTween.MoveTo(gateT.gameObject, iTween.Hash("position", new Vector3(gateT.localPosition.x, 0, gateT.localPosition.z), "easetype", "easeOutCubic", "islocal", true, "time", 0.5f));
		yield return new WaitForSeconds(0.5f);

		StartCoroutine("MoveLift");
	}

	/// <summary>
	/// In both branches the current corridor drops to (corridorMoveXPos, corridorEndYPos), is then
	/// snapped to corridorStartYPos and eased back to (corridorOriXPos, 0). The lift itself only
	/// shakes.
	/// </summary>
	IEnumerator MoveLift()
	{
		//Player move to lift
		yield return new WaitForSeconds(0.25f);

		//Lift vibration
		iTween.ShakePosition(liftT.gameObject, iTween.Hash("amount", new Vector3(0, 0.05f, 0), "time", 0.25f, "axis", "y"));
		yield return new WaitForSeconds(0.25f);
		
		// Boss path: the wall takes the extended route with ExtendWall shown, and Corridor1 is
		// swapped for Corridor2 partway through.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave)
		{
			//Close Wall - part1
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);
			// Wall z values: it snaps to 18.75, eases to 18.75 - 2.7085 = 16.0415, runs linearly
			// to -1.417 + 2.7085 = 1.2915 over 2 s, and finally closes to -1.417.
			wallT.localPosition = new Vector3(wallT.localPosition.x, wallT.localPosition.y, extendWallStartZPos);
			
			//Warn character new quest, quest: fight boss
			Labyrinth.instance.warningEffect.SetActive(false);
			// Switching it off and then on re-enables the effect even if it was already active.
			Labyrinth.instance.warningEffect.SetActive(true);

			//Close Wall - part2
			extendWallT.gameObject.SetActive(true);
			iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, extendWallStartZPos - (wallStartZPos - wallEndZPos) / 2), "easetype", "easeInCubic", "islocal", true, "time", 0.9f));
			
			iTween.MoveTo(currentCorridor.gameObject, iTween.Hash("position", new Vector3(corridorMoveXPos, corridorEndYPos, currentCorridor.localPosition.z), "easetype", "easeInCubic", "islocal",true, "time", 0.9f));
			yield return new WaitForSeconds(0.9f);

			//Re-Open Wall
			iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallEndZPos + (wallStartZPos - wallEndZPos) / 2), "easetype", "linear", "islocal", true, "time", 2f));

			//Warn vibration as entering boss zone
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);
			// The 1.1 s and 0.9 s waits add up to the 2 s linear wall move, so the corridor swap
			// below happens as that move ends.
			yield return new WaitForSeconds(1.1f);
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);
			yield return new WaitForSeconds(0.9f);
			
			//Change texture
			corridor1T.gameObject.SetActive(false);
			corridor2T.gameObject.SetActive(true);
			currentCorridor = corridor2T;

			// The fog stays off while Corridor2 comes in. LeaveLift switches it on again.
			bossFog.gameObject.SetActive(false);

			//Close Wall
			iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallEndZPos), "easetype", "easeOutCubic","islocal", true, "time", 0.9f));
			// Corridor2 starts above its rest height and eases down to y 0 while the wall closes;
			// both tweens take 0.9 s.
			currentCorridor.localPosition = new Vector3(corridorMoveXPos, corridorStartYPos, currentCorridor.localPosition.z);
			iTween.MoveTo(currentCorridor.gameObject, iTween.Hash("position", new Vector3(corridorOriXPos, 0, currentCorridor.localPosition.z), "easetype", "easeOutCubic", "islocal", true, "time", 0.9f));
			
			//Wait for player enter into corridor
			yield return new WaitForSeconds(0.9f);
		}
		else
		{
			//Close Wall - part1
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);
			// The wall snaps to wallStartZPos 4 and closes to -1.417 over 1.8 s. That time matches
			// the two 0.9 s corridor tweens below, the drop and then the rise.
			wallT.localPosition = new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallStartZPos);

			//Close Wall
			iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallEndZPos), "easetype", "easeInOutCubic", "islocal", true, "time", 1.8f));

			iTween.MoveTo(currentCorridor.gameObject, iTween.Hash("position", new Vector3(corridorMoveXPos, corridorEndYPos, currentCorridor.localPosition.z), "easetype", "easeInCubic", "islocal", true, "time", 0.9f));
			yield return new WaitForSeconds(0.9f);
			
			currentCorridor.localPosition = new Vector3(corridorMoveXPos, corridorStartYPos, currentCorridor.localPosition.z);
			iTween.MoveTo(currentCorridor.gameObject, iTween.Hash("position", new Vector3(corridorOriXPos, 0, currentCorridor.localPosition.z), "easetype", "easeOutCubic", "islocal", true, "time", 0.9f));
			
			//Wait for player enter into corridor
			yield return new WaitForSeconds(0.9f);
		}

		//Player shake when leaving lift
		iTween.ShakePosition(liftT.gameObject, iTween.Hash("amount", new Vector3(0, 0.025f, 0), "time", 0.25f));
		// The wait is twice the 0.25 s shake, so the shake has settled before the gate opens.
		yield return new WaitForSeconds(0.5f);

		StartCoroutine("LeaveLift");
	}
	
	IEnumerator LeaveLift()
	{
		//Fog for boss zone
		bossFog.gameObject.SetActive(false);
		// Toggling restarts the fog. Its parent, Corridor2, is inactive on non-boss waves, so
		// there it stays hidden even though it is switched on.
		bossFog.gameObject.SetActive(true);

		//Open Gate
		extendWallT.gameObject.SetActive(false);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_gate), true, false);
		iTween.MoveTo(gateT.gameObject, iTween.Hash("position", new Vector3(gateT.localPosition.x, gateOpenYPos, gateT.localPosition.z), "easetype", "easeInCubic", "islocal", true, "time", 0.5f));

		// The floor returns to CorridorZPos 7.5 over 1.5 s, and the wait below covers that tween
		// before battle starts.
		iTween.MoveTo(floor_T[0].gameObject, iTween.Hash("position", new Vector3(floor_T[0].localPosition.x, floor_T[0].localPosition.y, CorridorZPos), "easetype", "easeInOutCubic", "islocal", true, "time", 1.5f));
		yield return new WaitForSeconds(1.5f);
		
		// Unhooked before EnterBattleZone, which pairs with the subscription in MoveToNextPoint.
		UpdateControl.myEvent -= _UpdateMove;

		//Enter into battle zone
		Labyrinth.instance.EnterBattleZone(true);
	}

	/// <summary>
	/// First-wave ride: the floor and gate are snapped into place rather than tweened. The wall
	/// starts at the boss-route midpoint 16.0415 with ExtendWall shown.
	/// </summary>
	IEnumerator StartLift()
	{
		//Move to warning zone
		floor_T[0].localPosition = new Vector3(floor_T[0].localPosition.x, floor_T[0].localPosition.y, liftZPos);
		gateT.localPosition = new Vector3(gateT.localPosition.x, 0f, gateT.localPosition.z);

		wallT.localPosition = new Vector3(wallT.localPosition.x, wallT.localPosition.y, extendWallStartZPos - (wallStartZPos - wallEndZPos) / 2);
		extendWallT.gameObject.SetActive(true);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);
		// The 3.5 s linear wall run is covered by waits of 0.9 + 0.9 + 0.9 + 0.8 = 3.5 s, with
		// lift_run played at 0, 0.9, 1.8 and 2.7 s.
		iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallEndZPos + (wallStartZPos - wallEndZPos) / 2), "easetype", "linear", "islocal", true, "time", 3.5f));
		yield return new WaitForSeconds(0.9f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);

		yield return new WaitForSeconds(0.9f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);

		yield return new WaitForSeconds(0.9f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.lift_run), true, false);

		yield return new WaitForSeconds(0.8f);
		iTween.MoveTo(wallT.gameObject, iTween.Hash("position", new Vector3(wallT.localPosition.x, wallT.localPosition.y, wallEndZPos), "easetype", "easeOutCubic", "islocal", true, "time", 1f));

		// Uses the corridor that Create chose. No swap happens on this path.
		currentCorridor.localPosition = new Vector3(corridorMoveXPos, corridorStartYPos, currentCorridor.localPosition.z);
		iTween.MoveTo(currentCorridor.gameObject, iTween.Hash("position", new Vector3(corridorOriXPos, 0, currentCorridor.localPosition.z), "easetype", "easeOutCubic", "islocal", true, "time", 1f));
		yield return new WaitForSeconds(1f);

		iTween.ShakePosition(liftT.gameObject, iTween.Hash("amount", new Vector3(0, 0.025f, 0), "time", 0.25f));
		yield return new WaitForSeconds(0.5f);

		StartCoroutine("LeaveLift");
	}
}
