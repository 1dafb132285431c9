/*
 * Drives a guild battle backdrop that slides sideways between two positions instead of scrolling
 * forward. Create loads stage textures into the far, middle and front materials and switches on
 * only the background group for the current scene. It pulls that group's Front, Mid, BG and
 * Mid/SpecialFire children into fields, then picks a random first target X of 0 or -20. Each
 * _UpdateMove call eases the front floor toward the target and moves the middle layer a tenth as
 * far. On arrival it unsubscribes from UpdateControl.myEvent, calls Labyrinth.EnterBattleZone and
 * flips the target so the next move goes back.
 */
using UnityEngine;

public class GuildBattleTerrain : RepeatTerrain
{
	/*--------------------------------------------------------------------------------------------------------------------*/

	public Transform baseFloorT; // 전진 중인 타일_ baseFloorT
	public Transform fogParticle; // 타일 이동할 때 보이는 안개. fogParticle
	public GameObject bgGO;

	public Transform midTrans; // 움직이지 않는 중간 타일들을 묶어 놓았음.
	
	public GameObject bgFlagGO_A; // A 형 배경
	public GameObject bgFlagGO_B; // B 형 배경
	public GameObject bgFlagGO_C; // C 형 배경
	public GameObject bgFlagGO_N; // N 형 배경
	public GameObject moveNextParticle;
	
	/// <summary>
	/// Marks that the start-of-move effects have run; it is cleared on arrival so the next move
	/// plays them again.
	/// </summary>
	bool _sfxPlayed;
	
	public GameObject moveFogParticle_L;
	public GameObject moveFogParticle_R;
	
	const float MoveAmount = 10f;
	/// <summary>
	/// Always either 0 or -20; the front floor eases toward this X.
	/// </summary>
	float _targetPosX;
	GameObject _moveFogParticle_L;
	GameObject _moveFogParticle_R;

	/// <summary>
	/// The middle layer moves this fraction of each floor step, so a full 20-unit slide shifts it 2
	/// units.
	/// </summary>
	const float MidMoveScale = 0.1f;
	
	public Material Far_A_Mat;
	public Material Far_B_Mat;
	public Material Far_C_Mat;
	public Material Far_D_Mat;
	
	public Material Front_A_Mat;
	public Material Front_B_Mat;
	public Material Front_C_Mat;
	public Material Front_D_Mat;
	
	public Material Mid_A_Mat;
	public Material Mid_B_Mat;
	public Material Mid_C_Mat;
	public Material Mid_D_Mat;

	public Material FireSharp;

	public Material Flame;

	public Material SimpleSmoke;
	
	public ParticleSystem FogParticleSystem1;
	public ParticleSystem FogParticleSystem2;
	
	/*--------------------------------------------------------------------------------------------------------------------*/

	void Awake( )
	{
		MyTerrain.instance = this;
	}

	/*--------------------------------------------------------------------------------------------------------------------*/

	public override void Create( )
	{
		var scene = (int)Game.runtimeData.currentFloor.stage.scene;
		MyTerrain.myT = transform;
		_sfxPlayed = false;
		MyTerrain.moveSpeed = 5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 600f;

		// 사용할 이미지 로드
		var _image = ResourcesManager.StageTextureLoader.Load(scene, "Far_A");
		Far_A_Mat.SetTexture("_MainTex", _image);

		var _image2 = ResourcesManager.StageTextureLoader.Load(scene, "Far_B");
		Far_B_Mat.SetTexture("_MainTex", _image2);

		var _image3 = ResourcesManager.StageTextureLoader.Load(scene, "Far_C");
		Far_C_Mat.SetTexture("_MainTex", _image3);

		var _image4 = ResourcesManager.StageTextureLoader.Load(scene, "Far_D");
		Far_D_Mat.SetTexture("_MainTex", _image4);
		
		
		var _image5 = ResourcesManager.StageTextureLoader.Load(scene, "Mid_A");
		Mid_A_Mat.SetTexture("_MainTex", _image5);
		
		var _image6 = ResourcesManager.StageTextureLoader.Load(scene, "Mid_B");
		Mid_B_Mat.SetTexture("_MainTex", _image6);
		
		var _image7 = ResourcesManager.StageTextureLoader.Load(scene, "Mid_C");
		Mid_C_Mat.SetTexture("_MainTex", _image7);
		
		var _image8 = ResourcesManager.StageTextureLoader.Load(scene, "Mid_D");
		Mid_D_Mat.SetTexture("_MainTex", _image8);
		
		
		var _image9 = ResourcesManager.StageTextureLoader.Load(scene, "Front_A");
		Front_A_Mat.SetTexture("_MainTex", _image9);
		
		var _image10 = ResourcesManager.StageTextureLoader.Load(scene, "Front_B");
		Front_B_Mat.SetTexture("_MainTex", _image10);
		
		var _image11 = ResourcesManager.StageTextureLoader.Load(scene, "Front_C");
		Front_C_Mat.SetTexture("_MainTex", _image11);
		
		var _image12 = ResourcesManager.StageTextureLoader.Load(scene, "Front_D");
		Front_D_Mat.SetTexture("_MainTex", _image12);

		var _image13 = ResourcesManager.StageTextureLoader.Load(scene, "FireSharp");
		FireSharp.SetTexture( "_MainTex", _image13);

		var _image14 = ResourcesManager.StageTextureLoader.Load(scene, "flame");
		Flame.SetTexture("_MainTex", _image14);

		var _image15 = ResourcesManager.StageTextureLoader.Load(scene, "simpleSmoke");
		SimpleSmoke.SetTexture( "_MainTex", _image15);

		// Only the group for the current scene stays active. For a scene not listed here nothing
		// is toggled, and the four fields keep their assigned values.
		switch (Game.runtimeData.currentFloor.stage.scene)
		{
		case Stage.Scene.GuildBattle_A:
			bgFlagGO_A.SetActive(true);
			bgFlagGO_B.SetActive(false);
			bgFlagGO_C.SetActive(false);
			bgFlagGO_N.SetActive(false);

			baseFloorT = bgFlagGO_A.transform.Find("Front");
			midTrans = bgFlagGO_A.transform.Find("Mid");
			bgGO = bgFlagGO_A.transform.Find ("BG").gameObject;
			moveNextParticle = bgFlagGO_A.transform.Find ("Mid/SpecialFire").gameObject;
			break;
		case Stage.Scene.GuildBattle_B:
			bgFlagGO_A.SetActive(false);
			bgFlagGO_B.SetActive(true);
			bgFlagGO_C.SetActive(false);
			bgFlagGO_N.SetActive(false);

			baseFloorT = bgFlagGO_B.transform.Find("Front");
			midTrans = bgFlagGO_B.transform.Find("Mid");
			bgGO = bgFlagGO_B.transform.Find ("BG").gameObject;
			moveNextParticle = bgFlagGO_B.transform.Find ("Mid/SpecialFire").gameObject;
			break;
		case Stage.Scene.GuildBattle_C:
			bgFlagGO_A.SetActive(false);
			bgFlagGO_B.SetActive(false);
			bgFlagGO_C.SetActive(true);
			bgFlagGO_N.SetActive(false);

			baseFloorT = bgFlagGO_C.transform.Find("Front");
			midTrans = bgFlagGO_C.transform.Find("Mid");
			bgGO = bgFlagGO_C.transform.Find ("BG").gameObject;
			moveNextParticle = bgFlagGO_C.transform.Find ("Mid/SpecialFire").gameObject;
			break;
		case Stage.Scene.GuildBattle_N:
			bgFlagGO_A.SetActive(false);
			bgFlagGO_B.SetActive(false);
			bgFlagGO_C.SetActive(false);
			bgFlagGO_N.SetActive(true);

			baseFloorT = bgFlagGO_N.transform.Find("Front");
			midTrans = bgFlagGO_N.transform.Find("Mid");
			bgGO = bgFlagGO_N.transform.Find ("BG").gameObject;
			moveNextParticle = bgFlagGO_N.transform.Find ("Mid/SpecialFire").gameObject;
			break;
		}

		RenderSettings.fog = false;
		// 총 1개의 길을 만들어서 계속해서 배경을 움직여 준다.
		floor_T = new Transform[1];
		// Only one floor element exists here; it is the Front child found above, not an
		// instantiated copy.
		floor_T[0] = baseFloorT;

		_highestFloorID = 3;

		floor_T[0].gameObject.layer = 10;

		midTrans.gameObject.layer = 10;
		// GetComponentsInChildren includes midTrans itself, so the root's layer is set again along
		// with its children.
		Transform[] _TArray = midTrans.GetComponentsInChildren< Transform >( );
		foreach( var child in _TArray )
			child.gameObject.layer = 10;

		GUI3DLib.changeDepth( 60f );
		
		bgGO.layer = 10;

		GUI3DLib.changeDepth( 5f );

		// 오른쪽, 왼쪽 중 어디로 움직일지 결정
		if( Random.Range( 0, 2 ) == 0 )
			_targetPosX = 0;
		else
			_targetPosX = -20;

		_moveFogParticle_L = moveFogParticle_L;
		_moveFogParticle_R = moveFogParticle_R;
	}	

	/*--------------------------------------------------------------------------------------------------------------------*/
	// 여기서 부터는 MyTerrain 에 있는 함수들을 오버라이딩 할 것.

	protected override void _UpdateMove( )
	{
		_movedTime += Time.deltaTime;

		if( !_sfxPlayed )
		{
			FogParticleSystem1.Stop();
			FogParticleSystem2.Stop();
			AudioController.sfx.Play( TOS.SfxId.ARENA_ARENATERRAIN);
			_sfxPlayed = true;

			// A target of -20 uses the right fog object and 0 the left; switching it off and then
			// on enables it again so it starts over.
			if( _targetPosX == -20 )
			{
				_moveFogParticle_R.SetActive( false );
				_moveFogParticle_R.SetActive( true );
			}
			else
			{
				_moveFogParticle_L.SetActive( false );
				_moveFogParticle_L.SetActive( true );
			}

			moveNextParticle.SetActive(false);
			moveNextParticle.SetActive(true);
		}

		float _oPosX = floor_T[0].position.x;
		// The step is 5% of the remaining distance: moving from 0 toward -20, the first step is
		// -1.
		float _Acc = 0.05f * ( _targetPosX - _oPosX );

		// Near the target, the step is raised to 2 units per second toward it; at dt 0.016, a
		// remaining 0.5 gives 0.025, which is raised to 0.032. When already at the target, the
		// sign check picks the negative minimum, and the next cap cuts that to zero.
		if( Mathf.Abs( _Acc ) <= 2f * Time.deltaTime )
			_Acc = _Acc > 0f ? 2f * Time.deltaTime : -2f * Time.deltaTime;

		// A12 버그 대처
		if( Mathf.Abs( _Acc ) > Mathf.Abs( _targetPosX - _oPosX ) )
			_Acc = _targetPosX - _oPosX;
		
		float _newPosX = _oPosX + _Acc;
		floor_T[0].position = new Vector3( _newPosX, floor_T[0].position.y, floor_T[0].position.z );

		midTrans.position = new Vector3( midTrans.position.x + _Acc * MidMoveScale, midTrans.position.y, midTrans.position.z );

		// A12 버그 대처
		if( Mathf.Abs( _targetPosX - _oPosX ) <= 0.099999994f )
		{
			_sfxPlayed = false;

			UpdateControl.myEvent -= _UpdateMove;
			
			Labyrinth.instance.EnterBattleZone( true );
			
			FogParticleSystem1.Play();
			FogParticleSystem2.Play();
			// Flipping the target makes the next move slide back the other way.
			if( _targetPosX == 0 )
				_targetPosX = -20;
			else
				_targetPosX = 0;
		}
	}
}
