/*
 * Builds and scrolls a looping road scene. Awake fills the shared background and column materials
 * with stage textures and registers the object as MyTerrain.instance. Create lays four road
 * segments end to end, adds three background copies, and sets the speed and fog. _UpdateMove runs
 * while subscribed to UpdateControl.myEvent: it slides the segments toward negative z and recycles
 * whichever falls behind. Once MyTerrain.timePerMove has passed, it slows the move to a stop,
 * restores the speed and hands over to Labyrinth.EnterBattleZone.
 */
using UnityEngine;

public class GreekTerrain : RepeatTerrain
{
	// 게임에서 활용하는 오브젝트들을 역할에 따라 분리함.
	public Transform backGround1_T; // 거리를 알 수 없는 배경.
	public Transform backGround2_T; // 조금 더 가까운 배경. 기둥이 이걸로 만들어져있음.
	public Transform backGround3_T; // 타일을 사용하는 배경

	/*--------------------------------------------------------------------------------------------------------------------*/

	void Awake()
	{
		// 배경들의 이미지 로드.
		Material _back1_Mat = backGround1_T.GetComponent<Renderer>( ).sharedMaterial;
		// These are shared materials, so the copies instantiated later in Create show the same
		// textures.
		_back1_Mat.SetTexture( "_MainTex", Labyrinth.instance.stage_RGB4 );
		_back1_Mat.SetTexture( "_AlphaTex", Labyrinth.instance.stage_A8 );

		int scene = (int)Game.runtimeData.currentFloor.stage.scene;
		backGround3_T.GetComponent<Renderer>( ).sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load( scene, "mask_T512_RGBA2" );
		// This reuses the texture assigned on the previous line, so that assignment has to come
		// first.
		backGround2_T.GetComponent<Renderer>( ).sharedMaterial.SetTexture( "_MainTex", backGround3_T.GetComponent<Renderer>( ).sharedMaterial.mainTexture );
		backGround2_T.GetComponent<Renderer>( ).sharedMaterial.SetTexture( "_Alpha", ResourcesManager.StageTextureLoader.Load( scene, "dust_T512_RGBA2" ) );

		// Takes the second Renderer found under the prefab, inactive children included; every
		// segment instantiated from the prefab shares this material.
		roadPrefab.GetComponentsInChildren<Renderer>( true )[1].GetComponent<Renderer>( ).sharedMaterial.SetTexture( "_MainTex", ResourcesManager.StageTextureLoader.Load( scene, "Column_T256_RGB4" ) );

		// 추가한 텍스쳐 옵셋 배열 설정.
		SetRoadTexture( );

		MyTerrain.instance = this;
	}

	/*--------------------------------------------------------------------------------------------------------------------*/

	public override void Create( )
	{
		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 10f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 500f;

		// 뿌옇게 하는 셋팅
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color( 0.38039216f, 0.34117648f, 0.24705882f, 1f );
		RenderSettings.fogStartDistance = 30f;
		RenderSettings.fogEndDistance = 55f;

		// 총 4 개의 길을 만들어서 계속해서 번갈아가며 움직여 준다.
		floor_T = new Transform[4];
		_highestFloorID = 3;
		for( int i = 0; i < 4; ++i )
		{
			// Segments start at z 3.2845, 27.1845, 51.0845 and 74.9845, one 23.9 length apart, so
			// index 3 is the farthest.
			floor_T[i] = (Transform)Object.Instantiate( roadPrefab, new Vector3( -10f, 8f, 3.2845f + 23.9f * i ), Quaternion.Euler( 0f, 0f, 0f ) );
			floor_T[i].parent = MyTerrain.myT;
		}

		// 이 부분이 배경을 새로 정의하는 부분.
		GUI3DLib.changeDepth( 50f );
		Transform back_T_1 = GUI3DLib.addGO( -0.0005f, 0f, 1.001f, 0.85f, (Transform)Object.Instantiate( backGround1_T ) );
		back_T_1.Translate( 0f, 4f, 0f );
		back_T_1.parent = MyTerrain.myT;
		back_T_1.gameObject.layer = 10;

		GUI3DLib.changeDepth( 49f );
		Transform back_T_2 = GUI3DLib.addGO( -0.0005f, 0f, 1.001f, 0.85f, (Transform)Object.Instantiate( backGround2_T ) );
		back_T_2.position = GUILib.cameraPosToGUICameraPos( back_T_2.position );
		back_T_2.position = new Vector3( back_T_2.position.x, back_T_2.position.y, GUILib.getLayerZPos( -13 ) );
		back_T_2.parent = MyTerrain.myT;
		back_T_2.localScale = new Vector3( 0.0137f, 0.0159f, 0.0012f );

		GUI3DLib.changeDepth( 48f );
		Transform back_T_3 = GUI3DLib.addGO( -0.0005f, 0f, 1.001f, 0.85f, (Transform)Object.Instantiate( backGround3_T ) );
		back_T_3.position = GUILib.cameraPosToGUICameraPos( back_T_3.position );
		back_T_3.position = new Vector3( back_T_3.position.x, back_T_3.position.y, GUILib.getLayerZPos( -13 ) );
		back_T_3.parent = MyTerrain.myT;
		back_T_3.localScale = new Vector3( 0.0137f, 0.0159f, 0.0012f );

		GUI3DLib.changeDepth( 5f );
	}

	/*--------------------------------------------------------------------------------------------------------------------*/
	// 여기서 부터는 MyTerrain 에 있는 함수들을 오버라이딩 할 것.

	// 타일 이동.
	protected override void _UpdateMove( )
	{
		_movedTime += Time.deltaTime;
		if( _movedTime > MyTerrain.timePerMove )
		{
			// Speed falls by its starting value per second, so from 10 it reaches zero about one
			// second after the time limit; it is then restored for the next run.
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if( MyTerrain.moveSpeed <= 0 )
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone( true );
				return;
			}
		}

		for( int i = 0; i < 4; ++i )
		{
			floor_T[i].position = new Vector3( floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime );
		}

		// 위치 초기화
		if( floor_T[_lowestFloorID].position.z < -20.6155f )
		{
			// A segment that has passed -20.6155 is placed one 23.9 length beyond the farthest
			// one, keeping the four segments contiguous.
			floor_T[_lowestFloorID].position = new Vector3( floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 23.9f );

			// Indices wrap from 3 to 0. The recycled segment becomes the farthest, so the highest
			// index is always the one just below the new lowest (lowest 0 gives highest 3).
			_lowestFloorID = (_lowestFloorID + 1 == 4) ? 0 : _lowestFloorID + 1;

			if( _lowestFloorID == 0 )
				_highestFloorID = 3;
			else
				_highestFloorID = _lowestFloorID - 1;
		}
	}
}
