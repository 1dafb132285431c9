/*
 * Builds a one-floor arena scene and turns it like a slowing turntable before each battle. Create
 * sets the shared MyTerrain state, fog, the base floor, a fog particle and a GUI3DLib background.
 * _UpdateMove rotates floor_T[0] until a full 360-degree turn is used up. It then restores the
 * move speed, resets the spin fields, removes itself from UpdateControl.myEvent and enters the
 * battle zone.
 */
using UnityEngine;

public class ArenaTerrain : RepeatTerrain {
	// base floor
	public Transform baseFloorT;
	public Transform fogParticle;
	public Material bg_Mat;

	// stop spin variable.
	float _rotateRemain;
	float _rotateAngle;
	float _deceleration;

	const float StartingDeceleration = 1f;
	const float MaxRotateSpeed = 290f;
	const float RotateAmount = 360f;

	bool _sfxPlayed;

	void Awake(){
		MyTerrain.instance = this;
	}

	public override void Create(){
		bg_Mat.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		int stageID = (int)Game.runtimeData.currentFloor.stage.scene;

		MyTerrain.myT = this.transform;

		_sfxPlayed = false;
		MyTerrain.moveSpeed = 5;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		_rotateAngle = MaxRotateSpeed;

		_rotateRemain = RotateAmount;
		_deceleration = StartingDeceleration;

		LabyrinthCamera.thisCamera.farClipPlane = 600;
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(90.0f/255.0f, 101.0f/255.0f, 101.0f/255.0f, 255.0f/255.0f);

		// make base.
		floor_T = new Transform[1];
		floor_T[0] = (Transform)Instantiate(baseFloorT, new Vector3(-10.0f, 8.2f, 3.2845f), Quaternion.Euler(0, 0.0f, 0.0f));
		Texture lowMat = ResourcesManager.StageTextureLoader.Load(stageID, "base_texture_T512_RGB4");
		floor_T[0].GetComponentsInChildren<MeshRenderer>(true)[0].sharedMaterial.mainTexture = lowMat;
		_highestFloorID = 3;
		floor_T[0].parent = MyTerrain.myT;
		floor_T[0].localPosition = new Vector3(66.8f, 36.5f, 13f);
		floor_T[0].localScale = new Vector3(100, 100, 100);

		// make particle.
		Transform tmpTrans = (Transform)Instantiate(fogParticle);
		tmpTrans.parent = MyTerrain.myT;
		tmpTrans.localPosition = new Vector3(66.8f, 36.5f, 12f+15f);

		tmpTrans.parent = MyTerrain.myT;

		GUI3DLib.changeDepth(60.0f);

		GUI3DLib.addPic(-0.2f, 0, 1.4f, 1f, bg_Mat, new Float4 (0f, 0f, 1, 0.88f));

		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;

		GUI3DLib.changeDepth(5.0f);
	}

	protected override void _UpdateMove(){
		_movedTime += Time.deltaTime;

		if(_sfxPlayed == false && _rotateRemain > 0){
			AudioController.sfx.Play(TOS.SfxId.ARENA_ARENATERRAIN);
			_sfxPlayed = true;
		}
		// stop spin. It means
		// moving to another floor.
		if(_rotateRemain <= 0){
			// Resetting these fields here lets the next move start a fresh 360-degree spin without
			// calling Create again.
			MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;

			_rotateRemain = RotateAmount;
			_rotateAngle = MaxRotateSpeed;
			_sfxPlayed = false;

			_deceleration = StartingDeceleration;

			UpdateControl.myEvent -= _UpdateMove;
			Labyrinth.instance.EnterBattleZone(true);
		}
		// turn-table spin.
		else if(_rotateRemain >= 0){
			// The factor falls by 0.011 per second and is clamped to [0,1]. Because the speed is
			// multiplied by it every frame, the slowdown compounds. At 60 fps the first frame
			// gives about 0.99982, so the speed goes from 290 to about 289.95.
			_deceleration = Mathf.Clamp(_deceleration - (0.011f *  Time.deltaTime), 0, 1f);

			_rotateAngle *= _deceleration;
			// Each frame turns at least 0.2 degrees, so the turn still finishes after the decayed
			// speed nears zero. The step is then capped at the degrees remaining, so the total
			// comes to exactly 360.
			float _currentRotateAngle = Mathf.Clamp (_rotateAngle * Time.deltaTime,0.2f,float.MaxValue);

			if(_currentRotateAngle > _rotateRemain)
				_currentRotateAngle = _rotateRemain;
			
			_rotateRemain -= _currentRotateAngle;
			floor_T[0].Rotate(0, _currentRotateAngle, 0, Space.Self);
		}
	}
}
