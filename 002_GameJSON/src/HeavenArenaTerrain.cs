/*
 * Builds a layered 2D backdrop for an arena stage and plays a short light, flame and fog sequence
 * each time the terrain advances to a new wave. Create loads stage textures into the materials and
 * adds several pictures: a background, seven pivot holders that each carry one light picture, four
 * spotlight pictures and three effect pictures. It then hides the effects, the fog and the fires.
 * MoveToNextPoint subscribes the per-frame time counter and starts one of three coroutines, chosen
 * by the wave's position. Each coroutine animates those objects with iTween and sounds, then
 * unsubscribes the counter and calls Labyrinth.instance.EnterBattleZone(true). Create must run
 * first, because the coroutines read the arrays it fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides Create, MoveToNextPoint and _UpdateMove from RepeatTerrain, and reads and writes the
/// static MyTerrain fields.
/// </summary>
public class HeavenArenaTerrain : RepeatTerrain {

	/// <summary>
	/// Create loads this material's texture and sets its color to white; ArenaAppear sets it to
	/// black before fading bg back to white.
	/// </summary>
	public Material bg_Mat;
	/// <summary>
	/// The background picture built in Create. The light holders are parented under it, so the
	/// shakes in ArenaChange and ArenaEnterBossWave move the beams along with it.
	/// </summary>
	GameObject bg;

	/// <summary>
	/// Passed to every light picture. All four of its texture slots receive the same stage texture,
	/// and its color drops to half alpha on the final wave.
	/// </summary>
	public Material light_Mat;
	/// <summary>
	/// Hidden in Create; each coroutine turns it off and on again near its end.
	/// </summary>
	public GameObject fog;

	public Material spotLight1_Mat;
	public Material spotLight2_Mat;
	/// <summary>
	/// Parent of the four spotlight pictures. Create leaves it inactive, and nothing in this class
	/// turns it back on.
	/// </summary>
	public Transform spotLight_TF;

	/// <summary>
	/// Each entry pairs with the effect_Obj entry at the same index. Loops bounded by
	/// effect_Mat.Length index effect_Obj, so both arrays need the same length.
	/// </summary>
	public Material[] effect_Mat = new Material[3];
	GameObject[] effect_Obj = new GameObject[3];

	/// <summary>
	/// Pivot holders for the light pictures, created in Create. Indices 0–2 are the centre beams,
	/// 3–4 the upper side pair and 5–6 the lower pair; the coroutines handle 0–4 and 5–6 as
	/// separate groups.
	/// </summary>
	Transform[] LightTF = new Transform[7];


	/// <summary>
	/// Eight flame objects, lit in mirrored pairs from the outside in: 0 with 7, 1 with 6, 2 with
	/// 5, then 3 with 4. Every slot must be assigned, because each index is touched.
	/// </summary>
	public GameObject[] fire = new GameObject[8];



	/// <summary>
	/// Registers this component as MyTerrain.instance when Unity wakes it.
	/// </summary>
	void Awake(){
		MyTerrain.instance = this;
	}

	/// <summary>
	/// Builds every object the sequences animate and leaves the stage in its resting look. On the
	/// final wave the branch below also starts looping tweens, so the beams are already moving
	/// before any sequence runs.
	/// </summary>
	public override void Create () {

		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 5.0f	;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		LabyrinthCamera.thisCamera.farClipPlane = 500.0f;		//Farclip変更

		// The current floor's scene enum, cast to an int, picks which stage's textures the loader
		// reads.
		int stageIndex = (int)Game.runtimeData.currentFloor.stage.scene;

		//背景
		bg_Mat.SetTexture ("_MainTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"Tk2D_Terrain_T1024_RGB4"));
		GUI3DLib.changeDepth (60.0f);
		// addPic returns the new picture's transform, which is kept in tf. The JO.tmpT and
		// JO.tmpGO lines that follow each addPic are treated as acting on that same picture, so
		// they must stay directly after their addPic call.
		Transform tf = GUI3DLib.addPic (0, 0, 1, 1, bg_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		// Every picture this class creates goes on layer 10.
		JO.tmpGO.layer = 10;
		JO.tmpT.localPosition += new Vector3 (0, 5.0f, 0);
		bg = tf.gameObject;
		bg_Mat.color = Color.white;

		//ライト
		GUI3DLib.changeDepth (59.0f);
		light_Mat.SetTexture ("_MainTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaLight"));
		light_Mat.SetTexture ("_AlphaTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaLight"));
		light_Mat.SetTexture ("_MainTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaLight"));
		light_Mat.SetTexture ("_AlphaTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaLight"));

		// The first light picture is placed under the background, like the others, and is moved
		// under LightTF[0] once the holders exist.
		GUI3DLib.addPic (0, 0, 1, 1, light_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = tf;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3 (1.25f, 1.5f, 1.0f);
		JO.tmpT.localPosition += new Vector3 (0, 4.0f, JO.tmpT.localPosition.z);
		// Each holder sits 30 units above the first light picture, in background space. Rotating a
		// holder therefore swings its picture around a point above it, not around the picture's
		// centre.
		for (int a = 0; a < LightTF.Length; a++) {
			LightTF [a] = new GameObject ().transform;
			LightTF [a].parent = tf;
			LightTF [a].localScale = Vector3.one;
			LightTF [a].localRotation = Quaternion.identity;
			LightTF [a].localPosition = JO.tmpT.localPosition + new Vector3 (0, 30, 0);
		}
		// Setting Transform.parent keeps the world position, so the picture stays where it is and
		// only gains a pivot.
		JO.tmpT.parent = LightTF[0];
		// Holders 1–6 each get their own copy of the light picture, built the same way. The copy
		// is placed under the background first, so the offsets apply in that space, and is then
		// reparented to its holder.
		for (int a = 1; a < LightTF.Length; a++) {

			GUI3DLib.addPic (0, 0, 1, 1, light_Mat, new Float4(0, 0, 1, 1));
			JO.tmpT.parent = tf;
			JO.tmpGO.layer = 10;
			JO.tmpT.localScale = new Vector3 (1.25f, 1.5f, 1.0f);
			JO.tmpT.localPosition += new Vector3 (0, 4.0f, JO.tmpT.localPosition.z);
			JO.tmpT.parent = LightTF[a];
		}

		light_Mat.color = Color.white;
		for (int a = 0; a < LightTF.Length; a++) {
			LightTF [a].gameObject.SetActive (true);
		}

		///最初の向きを設定
		LightTF[0].localPosition = new Vector3 (0, 70, LightTF[0].localPosition.z-1);
		LightTF[1].localRotation = Quaternion.Euler (0, 0, -20.0f);
		LightTF[1].localPosition = new Vector3 (10, 70, LightTF[1].localPosition.z-2);
		LightTF[2].localRotation = Quaternion.Euler (0, 0, 20.0f);
		LightTF[2].localPosition = new Vector3 (-10, 70, LightTF[2].localPosition.z-3);
		LightTF[3].localRotation = Quaternion.Euler (0, 0, 45);
		LightTF[3].localScale = new Vector3 (0.5f, 1, 1);
		LightTF[3].localPosition = new Vector3 (60, 70, LightTF[3].localPosition.z-4);
		LightTF[4].localRotation = Quaternion.Euler (0, 0, -45);
		LightTF[4].localScale = new Vector3 (0.5f, 1, 1);
		LightTF[4].localPosition = new Vector3 (-60, 70, LightTF[4].localPosition.z-5);
		LightTF[5].localRotation = Quaternion.Euler (0, 0, 180);
		LightTF[5].localScale = new Vector3 (0.5f, 1, 1);
		LightTF[5].localPosition = new Vector3 (60, -27, LightTF[5].localPosition.z-6);
		LightTF[6].localRotation = Quaternion.Euler (0, 0, 180);
		LightTF[6].localScale = new Vector3 (0.5f, 1, 1);
		LightTF[6].localPosition = new Vector3 (-60, -27, LightTF[6].localPosition.z-7);

		//最終波の演出
		if (Labyrinth.instance.displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave) {

			light_Mat.color = new Color (1, 1, 1, 0.5f);
			LightTF [0].localPosition = new Vector3 (LightTF [0].localPosition.x, 29, LightTF [0].localPosition.z);
			LightTF [1].localPosition = new Vector3 (LightTF [1].localPosition.x, 29, LightTF [1].localPosition.z);
			LightTF [2].localPosition = new Vector3 (LightTF [2].localPosition.x, 29, LightTF [2].localPosition.z);
			LightTF [3].localPosition = new Vector3 (LightTF [3].localPosition.x, 29, LightTF [3].localPosition.z);
			LightTF [4].localPosition = new Vector3 (LightTF [4].localPosition.x, 29, LightTF [4].localPosition.z);
			LightTF [0].localRotation = Quaternion.Euler (0, 0, -45);
			LightTF [1].localRotation = Quaternion.Euler (0, 0, 30);
			LightTF [2].localRotation = Quaternion.Euler (0, 0, -30);

			iTween.RotateTo (LightTF [0].gameObject, iTween.Hash ("z", 45.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong, "islocal", true));
			iTween.RotateTo (LightTF [1].gameObject, iTween.Hash ("z", -60.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
			iTween.RotateTo (LightTF [2].gameObject, iTween.Hash ("z", 60.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

			LightTF [3].localRotation = Quaternion.Euler (0, 0, -90);
			LightTF [4].localRotation = Quaternion.Euler (0, 0, 90);	
			// The side pair starts at ∓90° and begins sweeping after a 1.7 s delay, each leg
			// taking 1.5–3 s.
			iTween.RotateTo (LightTF [3].gameObject, iTween.Hash ("z", 45.0f, "time", UnityEngine.Random.Range (1.5f, 3.0f),"delay",1.7f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
			iTween.RotateTo (LightTF [4].gameObject, iTween.Hash ("z", -45.0f, "time", UnityEngine.Random.Range (1.5f, 3.0f),"delay",1.7f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

			iTween.RotateTo (LightTF [5].gameObject, iTween.Hash ("z", -90.0f, "time", UnityEngine.Random.Range (2.5f, 5.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
			iTween.RotateTo (LightTF [6].gameObject, iTween.Hash ("z", 90.0f, "time", UnityEngine.Random.Range (2.5f, 5.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

		}

		//スポットライト
		GUI3DLib.changeDepth (55.0f);
		// Four spotlight pictures at x −25, 25, −5 and 45, scaled 0.2 by 0.3, two for each
		// spotlight material.
		GUI3DLib.addPic (0, 0, 1, 1, spotLight1_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = spotLight_TF;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3 (0.2f, 0.3f, 1.0f);
		JO.tmpT.localPosition = new Vector3 (-25,0, JO.tmpT.localPosition.z);

		GUI3DLib.addPic (0, 0, 1, 1, spotLight1_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = spotLight_TF;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3 (0.2f, 0.3f, 1.0f);
		JO.tmpT.localPosition = new Vector3 (25,4, JO.tmpT.localPosition.z);
		GUI3DLib.addPic (0, 0, 1, 1, spotLight2_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = spotLight_TF;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3 (0.2f, 0.3f, 1.0f);
		JO.tmpT.localPosition = new Vector3 (-5,4, JO.tmpT.localPosition.z);

		GUI3DLib.addPic (0, 0, 1, 1, spotLight2_Mat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = spotLight_TF;
		JO.tmpGO.layer = 10;
		JO.tmpT.localScale = new Vector3 (0.2f, 0.3f, 1.0f);
		JO.tmpT.localPosition = new Vector3 (45,4, JO.tmpT.localPosition.z);

		spotLight_TF.gameObject.SetActive (false);

		//演出
		GUI3DLib.changeDepth (6.0f);


		//ぽよんぽよん柱
		effect_Mat[0].SetTexture ("_MainTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex, "HeavenArenaEffect"));
		effect_Mat[0].SetTexture ("_AlphaTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex, "HeavenArenaEffect"));
		effect_Mat[0].SetTexture ("_MainTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex, "HeavenArenaEffect"));
		effect_Mat[0].SetTexture ("_AlphaTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex, "HeavenArenaEffect"));

		// The three effect pictures are parented directly to the terrain transform, not to the
		// background, so the background shakes do not move them.
		tf = GUI3DLib.addPic (0, 0, 1, 1, effect_Mat[0], new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		effect_Obj [0] = tf.gameObject;

		//星
		effect_Mat[1].SetTexture ("_MainTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect2"));
		effect_Mat[1].SetTexture ("_AlphaTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect2"));
		effect_Mat[1].SetTexture ("_MainTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect2"));
		effect_Mat[1].SetTexture ("_AlphaTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect2"));

		tf = GUI3DLib.addPic (0, 0, 1, 1, effect_Mat[1], new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		effect_Obj [1] = tf.gameObject;

		//曇
		effect_Mat[2].SetTexture ("_MainTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect3"));
		effect_Mat[2].SetTexture ("_AlphaTex",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect3"));
		effect_Mat[2].SetTexture ("_MainTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect3"));
		effect_Mat[2].SetTexture ("_AlphaTexTop",(Texture)ResourcesManager.StageTextureLoader.Load(stageIndex,"HeavenArenaEffect3"));

		tf = GUI3DLib.addPic (0, 0, 1, 1, effect_Mat[2], new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;
		effect_Obj [2] = tf.gameObject;


		///////VanishAll
		for (int a = 0; a < effect_Mat.Length; a++) {
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(false);
		}


		GUI3DLib.changeDepth (5.0f);
		// The fires and the fog start hidden; the coroutines reveal them.
		fog.SetActive (false);
		for (int a = 0; a < fire.Length; a++) {
			fire [a].SetActive (false);
		}
	}

	/// <summary>
	/// Starts the entry sequence for the current wave. _UpdateMove stays subscribed until that
	/// sequence ends.
	/// </summary>
	public override void MoveToNextPoint() {

		// On the last displayed wave, the scroll speed and its saved copy are both doubled, e.g.
		// from 5 to 10.
		if (Labyrinth.instance.displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave) {
			MyTerrain.moveSpeed *= 2.0f;
			MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		}

		// _UpdateMove is added to the per-frame event here. Whichever coroutine runs removes it
		// just before EnterBattleZone, and _movedTime restarts at zero for each wave.
		UpdateControl.myEvent += _UpdateMove;
		_movedTime = 0.0f;


		// Wave 0 is checked first, so it always gets ArenaAppear, even when it is also the last
		// displayed wave; the speed doubling above still applies in that case.
		if (Game.runtimeData.currentWaveIndex == 0) {
			// Coroutines are started by name. Renaming ArenaAppear, ArenaEnterBossWave or
			// ArenaChange without changing these strings leaves the call with no method to start.
			StartCoroutine ("ArenaAppear");	
		}else if (Labyrinth.instance.displayCurrentWaveIndex [Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave) {
			StartCoroutine ("ArenaEnterBossWave");
		} else {
			StartCoroutine ("ArenaChange");
		}
	}

	/// <summary>
	/// Only accumulates elapsed time while subscribed; nothing in this class reads _movedTime.
	/// </summary>
	protected override void _UpdateMove() {
		
		_movedTime += Time.deltaTime;
	}

	/// <summary>
	/// Opening sequence for the first wave. It starts from a black background with every light,
	/// effect and fire hidden, switches the beams on one by one with sounds, then raises the centre
	/// and upper side beams and lights the fires. Its waits add up to about 2.95 s before
	/// EnterBattleZone is called.
	/// </summary>
	IEnumerator ArenaAppear()
	{
		// The beams are reset to y 29, the same height used on the final wave, and every holder
		// copies LightTF[1]'s z.
		LightTF[0].localPosition = new Vector3 (0,29, LightTF[1].localPosition.z);
		LightTF[1].localPosition = new Vector3 (10,29, LightTF[1].localPosition.z);
		LightTF[2].localPosition = new Vector3 (-10,29, LightTF[1].localPosition.z);

		LightTF[3].localRotation = Quaternion.Euler (0, 0 , -90);
		LightTF[3].localPosition = new Vector3 (60,29, LightTF[1].localPosition.z);
		LightTF[4].localRotation = Quaternion.Euler (0, 0 , 90);

		LightTF[4].localPosition = new Vector3 (-60,29, LightTF[1].localPosition.z);

		LightTF[5].localRotation = Quaternion.Euler (0, 0 , -10);
		LightTF[5].localPosition = new Vector3 (60,-27, LightTF[1].localPosition.z);
		LightTF[6].localRotation = Quaternion.Euler (0, 0 , 10);
		LightTF[6].localPosition = new Vector3 (-60,-27, LightTF[1].localPosition.z);

		bg_Mat.color = Color.black;
		for (int a = 0; a < LightTF.Length; a++) {
			LightTF [a].gameObject.SetActive (false);
		}
		for (int a = 0; a < effect_Mat.Length; a++) {
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(false);
		}
		for (int a = 0; a < fire.Length; a++) {
			fire [a].SetActive (false);
		}

		yield return new WaitForSeconds(0.1f);

		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		yield return new WaitForSeconds(0.1f);
		// The centre beams come on in the order 2, 1, 0, about 0.25 s apart, each 0.1 s after its
		// click sound.
		LightTF[2].gameObject.SetActive (true);
		yield return new WaitForSeconds(0.15f);

		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		yield return new WaitForSeconds(0.1f);
		LightTF[1].gameObject.SetActive (true);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.15f);

		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		yield return new WaitForSeconds(0.1f);
		LightTF[0].gameObject.SetActive (true);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.15f);

		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		yield return new WaitForSeconds(0.1f);
		LightTF[3].gameObject.SetActive (true);
		LightTF[4].gameObject.SetActive (true);
		// These two tweens have no islocal entry, unlike the sweeps in Create and in the other
		// coroutines.
		iTween.RotateTo (LightTF [3].gameObject, iTween.Hash ("z", 45.0f, "time", 1.5f, "easetype", iTween.EaseType.linear));
		iTween.RotateTo (LightTF [4].gameObject, iTween.Hash ("z", -45.0f, "time", 1.5f, "easetype", iTween.EaseType.linear));
		// Fades the background from the black set above back to white over 0.3 s.
		iTween.ColorTo (bg.gameObject, iTween.Hash("color", Color.white, "time", 0.3f));
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);

		// Raises beams 0–4 to y 75 over 5 s. Only about 1.5 s remain in the coroutine, so they are
		// still moving when EnterBattleZone runs.
		for (int a = 0; a < 5; a++) {
			iTween.MoveTo (LightTF [a].gameObject, iTween.Hash ("y", 75.0f, "time", 5.0f, "easetype", iTween.EaseType.easeInOutCubic));
		}

		LightTF[5].gameObject.SetActive (true);
		LightTF[6].gameObject.SetActive (true);
		// The lower beams turn once from ∓10° to ∓180° over 2 s, with no loop.
		iTween.RotateTo (LightTF [5].gameObject, iTween.Hash ("z", -180.0f, "time", 2.0f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo (LightTF [6].gameObject, iTween.Hash ("z", 180.0f, "time", 2.0f, "easetype", iTween.EaseType.easeOutQuad));

		fire [0].SetActive(true);
		fire [7].SetActive(true);
		yield return new WaitForSeconds(0.25f);
		fire [1].SetActive(true);
		fire [6].SetActive(true);
		yield return new WaitForSeconds(0.25f);
		fire [2].SetActive(true);
		fire [5].SetActive(true);
		yield return new WaitForSeconds(0.25f);
		fire [3].SetActive(true);
		fire [4].SetActive(true);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_smoke_rev));
		yield return new WaitForSeconds(0.25f);

		// Turning the fog off and on in the same frame makes Unity disable and re-enable it, so
		// its components' OnEnable runs again.
		fog.SetActive(false);
		fog.SetActive (true);

		yield return new WaitForSeconds(0.5f);
		//終了

		UpdateControl.myEvent -= _UpdateMove;
		Labyrinth.instance.EnterBattleZone (true);
	}

	//幕がぽよんぽよんする
	IEnumerator ArenaChange()
	{

		///////VanishAll
		for (int a = 0; a < effect_Mat.Length; a++) {
			// Sequence for middle waves. The effects are activated at zero alpha so the fades
			// below can bring them in, and the whole sequence waits about 5.5 s before calling
			// EnterBattleZone.
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(true);
		}

		// Each effect's alpha pulses 0→1→0, with 0.5 s per leg, staggered by 0.2 s across the
		// three effects, until the pulses are stopped at 3 s.
		iTween.ColorTo (effect_Obj[0], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.0f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));
		iTween.ColorTo (effect_Obj[1], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.2f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));
		iTween.ColorTo (effect_Obj[2], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.4f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));

		// Shaking bg also shakes the light holders parented under it.
		iTween.ShakePosition (bg, iTween.Hash ("amount", Vector3.one, "time", 5.0f, "easetype", iTween.EaseType.linear));
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.cheer));
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		for (int a = 0; a < 5; a++) {
			// The centre and upper side beams ping-pong between their current height and y 29
			// every 2.5 s, until the Stop loop below freezes them.
			iTween.MoveTo (LightTF [a].gameObject, iTween.Hash ("y", 29.0f, "time", 2.5f,  "easetype", iTween.EaseType.easeOutCubic, "looptype",iTween.LoopType.pingPong, "islocal", true));
		}

		LightTF[3].localRotation = Quaternion.Euler (0, 0 , -90);
		LightTF[4].localRotation = Quaternion.Euler (0, 0 , 90);	
		iTween.RotateTo (LightTF [3].gameObject, iTween.Hash ("z", 45.0f, "time", 1.5f,"delay",1.7f, "easetype", iTween.EaseType.linear, "islocal", true));
		iTween.RotateTo (LightTF [4].gameObject, iTween.Hash ("z", -45.0f, "time", 1.5f,"delay",1.7f, "easetype", iTween.EaseType.linear, "islocal", true));

		iTween.RotateTo (LightTF [5].gameObject, iTween.Hash ("z", -90.0f, "time", 2.5f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
		iTween.RotateTo (LightTF [6].gameObject, iTween.Hash ("z", 90.0f, "time", 2.5f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

		// The effect pulses run for 3 s before being stopped, and the effects are then hidden
		// again.
		yield return new WaitForSeconds(3.0f);

		for (int a = 0; a < effect_Obj.Length; a++) {
			iTween.Stop (effect_Obj [a]);
		}

		for (int a = 0; a < effect_Mat.Length; a++) {
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(false);
		}

		yield return new WaitForSeconds(1.0f);
		yield return new WaitForSeconds(0.75f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_smoke_rev));
		yield return new WaitForSeconds(0.25f);

		// Every light tween is stopped about 5 s in, so the beams freeze wherever their swing left
		// them; the next call to MoveToNextPoint starts new tweens from those poses.
		for (int a = 0; a < LightTF.Length; a++) {
			iTween.Stop (LightTF [a].gameObject);
		}

		fog.SetActive(false);
		fog.SetActive (true);
		yield return new WaitForSeconds(0.5f);

		UpdateControl.myEvent -= _UpdateMove;
		Labyrinth.instance.EnterBattleZone (true);
	}

	/// <summary>
	/// Final-wave sequence. It dims the beams to half alpha, pulses the effects, lowers beams 0–4
	/// to y 29 once, and starts the same endless sweeps that Create sets up on the final wave. The
	/// fires light in pairs from 2 s on, EnterBattleZone follows after about 4.5 s, and nothing in
	/// this class stops the sweeps.
	/// </summary>
	IEnumerator ArenaEnterBossWave()
	{
		light_Mat.color = new Color (1, 1, 1, 0.5f);

		///////VanishAll
		for (int a = 0; a < effect_Mat.Length; a++) {
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(true);
		}
		// The fires are hidden here so they can be relit in order below.
		for (int a = 0; a < fire.Length; a++) {
			fire [a].SetActive (false);
		}
		iTween.ColorTo (effect_Obj[0], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.0f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));
		iTween.ColorTo (effect_Obj[1], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.2f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));
		iTween.ColorTo (effect_Obj[2], iTween.Hash ("a", 1.0f, "time", 0.5f, "delay", 0.4f , "easetype", iTween.EaseType.linear, "looptype",iTween.LoopType.pingPong));

		iTween.ShakePosition (bg, iTween.Hash ("amount", Vector3.one, "time", 5.0f, "easetype", iTween.EaseType.linear));
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.cheer));
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.spotlight_on_rev));
		for (int a = 0; a < 5; a++) {
			// With no looptype, the beams settle at y 29 instead of bouncing as they do in
			// ArenaChange.
			iTween.MoveTo (LightTF [a].gameObject, iTween.Hash ("y", 29.0f, "time", 2.5f,  "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
		}

		LightTF[0].localRotation = Quaternion.Euler (0, 0, -45);
		LightTF[1].localRotation = Quaternion.Euler (0, 0, 30);
		LightTF[2].localRotation = Quaternion.Euler (0, 0, -30);

		iTween.RotateTo (LightTF [0].gameObject, iTween.Hash ("z", 45.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong, "islocal", true));
		iTween.RotateTo (LightTF [1].gameObject, iTween.Hash ("z", -60.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
		iTween.RotateTo (LightTF [2].gameObject, iTween.Hash ("z", 60.0f, "time", UnityEngine.Random.Range (5.0f, 10.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

		LightTF[3].localRotation = Quaternion.Euler (0, 0 , -90);
		LightTF[4].localRotation = Quaternion.Euler (0, 0 , 90);	
		iTween.RotateTo (LightTF [3].gameObject, iTween.Hash ("z", 45.0f, "time", UnityEngine.Random.Range (1.5f, 3.0f),"delay",1.7f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
		iTween.RotateTo (LightTF [4].gameObject, iTween.Hash ("z", -45.0f, "time", UnityEngine.Random.Range (1.5f, 3.0f),"delay",1.7f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

		iTween.RotateTo (LightTF [5].gameObject, iTween.Hash ("z", -90.0f, "time", UnityEngine.Random.Range (2.5f, 5.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
		iTween.RotateTo (LightTF [6].gameObject, iTween.Hash ("z", 90.0f, "time", UnityEngine.Random.Range (2.5f, 5.0f), "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));

		yield return new WaitForSeconds(2.0f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_fire_rev));
		yield return new WaitForSeconds(0.25f);
		// The first pair lights after the four fire sounds, and the effects are stopped and hidden
		// right after it, before the remaining pairs.
		fire [0].SetActive(true);
		fire [7].SetActive(true);

		for (int a = 0; a < effect_Obj.Length; a++) {
			iTween.Stop (effect_Obj [a]);
		}

		for (int a = 0; a < effect_Mat.Length; a++) {
			effect_Obj [a].GetComponent<MeshRenderer> ().material.color = new Color (1, 1, 1, 0);
			effect_Obj [a].SetActive(false);
		}


		yield return new WaitForSeconds(0.25f);
		fire [1].SetActive(true);
		fire [6].SetActive(true);
		yield return new WaitForSeconds(0.25f);
		fire [2].SetActive(true);
		fire [5].SetActive(true);
		yield return new WaitForSeconds(0.25f);
		fire [3].SetActive(true);
		fire [4].SetActive(true);
		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.arena_smoke_rev));
		yield return new WaitForSeconds(0.25f);

		// Same fog restart as in the other sequences.
		fog.SetActive(false);
		fog.SetActive (true);

		yield return new WaitForSeconds(0.5f);
		//終了


		UpdateControl.myEvent -= _UpdateMove;
		// Called last, once _UpdateMove has been removed.
		Labyrinth.instance.EnterBattleZone (true);
	}

}
