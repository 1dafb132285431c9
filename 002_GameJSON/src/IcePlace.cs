/*
 * Scrolls the ice stage: four road pieces plus two rows of six towers that also bob up and down.
 * Awake writes textures into shared materials. Create places all pieces and the background.
 * _UpdateMove moves everything toward the camera in z and recycles passed pieces. Update moves
 * only the towers' y, so the two do not overwrite each other's axis.
 */
using UnityEngine;

public class IcePlace : RepeatTerrain
{
	public Transform lTowerPrefab;
	public Transform rTowerPrefab;
	public Transform backGround1T;

	/// <summary>
	/// Each tower's spawn height, used as the centre of its bob.
	/// </summary>
	private float[] _leftTowerOriY;
	private float[] _rightTowerOriY;

	void Awake()
	{
		int stage = (int)Game.runtimeData.currentFloor.stage.scene;
		Material bgMaterial = backGround1T.GetComponent<Renderer>().sharedMaterial;
        bgMaterial.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		// sharedMaterial is changed, so every renderer using these materials gets the new texture.
		roadPrefab.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.road_Tex2D);
		lTowerPrefab.GetComponent<Renderer>().sharedMaterial.mainTexture = ResourcesManager.StageTextureLoader.Load(stage, "tower_T256_RGBA4");
        MyTerrain.instance = this;

    }

	public override void Create()
	{
		MyTerrain.myT = this.transform;
		// Deceleration subtracts oMoveSpeed per second, so a stop from 2.5 takes about one second.
		MyTerrain.moveSpeed = 2.5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 150;
		RenderSettings.fogStartDistance = 20;
		RenderSettings.fogEndDistance = 30;
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(191.0f / 255.0f, 193.0f / 255.0f, 204.0f / 255.0f, 1f);

		floor_T = new Transform[4];
		_highestFloorID = floor_T.Length - 1;

		for(int i=0; i<floor_T.Length; i++)
		{
			// Road pieces start 19.38 apart, the same distance used when recycling.
			floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 8.2f, 3.2845f+19.38f*i), Quaternion.Euler(0, 180, 0)) as Transform;
			floor_T[i].localScale = new Vector3(1, 1, 1);
			floor_T[i].parent = MyTerrain.myT;
		}

		leftTower_Ts = new Transform[6];
		rightTower_Ts = new Transform[6];
		_leftTowerOriY = new float[6];
		_rightTowerOriY = new float[6];

		for(int i=0; i<leftTower_Ts.Length; i++)
		{
			// Spawn height is random between 8.7 and 9.0. Besides the bob's centre, it also gives
			// each tower a different bob phase in Update.
			leftTower_Ts[i] = Instantiate(lTowerPrefab, new Vector3(-19.462963f, 7.7f + Random.Range(1.0f,1.3f), 4.2845f + i*towerZDifference), Quaternion.Euler(0, -90, 0)) as Transform;
			_leftTowerOriY[i] = leftTower_Ts[i].position.y;
			leftTower_Ts[i].localScale = leftTower_Ts[i].localScale * 1.0f;
			leftTower_Ts[i].parent = MyTerrain.myT;
		}

		for(int i=0; i<rightTower_Ts.Length; i++)
		{
			rightTower_Ts[i] = Instantiate(rTowerPrefab, new Vector3(-0.53703713f, 7.7f + Random.Range(1.0f,1.3f), 4.2845f + i*towerZDifference), Quaternion.Euler(0, -90, 0)) as Transform;
			_rightTowerOriY[i] = rightTower_Ts[i].position.y;
			rightTower_Ts[i].localScale = rightTower_Ts[i].localScale * 1.0f;
			rightTower_Ts[i].parent = MyTerrain.myT;
		}

		GUI3DLib.changeDepth(40f);
		Transform BG1 = Instantiate(backGround1T) as Transform;
		Transform BG1_Container = GUI3DLib.addGO(-0.01f, -0.12f, 1.02f, 1.01f, BG1);
		BG1_Container.parent = MyTerrain.myT;
		GUI3DLib.changeDepth(5f);
	}

	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;

		if(_movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime; 
			if(MyTerrain.moveSpeed <= 0)
			{
                MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
                UpdateControl.myEvent -= _UpdateMove;

                Labyrinth.instance.EnterBattleZone(true);
                return;
            }
        }

        for(int i=0; i<floor_T.Length; i++)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime); 
		}

		// The limit -16.095499 is the first piece's start z (3.2845) minus one 19.38 spacing.
		if(floor_T[_lowestFloorID].position.z <-16.095499f)
		{
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 19.38f);

			if(++_lowestFloorID == floor_T.Length)
			{
				_lowestFloorID = 0;
			}

			if(_lowestFloorID == 0)
			{
				_highestFloorID = floor_T.Length-1;
			}
			else
			{
				_highestFloorID = _lowestFloorID - 1;
			}
		}

		for(int i=0; i<leftTower_Ts.Length; i++)
		{
			leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, leftTower_Ts[i].position.y, leftTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
			rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, rightTower_Ts[i].position.y, rightTower_Ts[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}

		// A tower that falls below z 7.6729 jumps ahead by six spacings, a full row, so the gaps
		// between towers stay equal.
		if(leftTower_Ts[_lowestLeftTowerID].position.z < 7.6729097f)
		{
			leftTower_Ts[_lowestLeftTowerID].position = new Vector3(leftTower_Ts[_lowestLeftTowerID].position.x, leftTower_Ts[_lowestLeftTowerID].position.y, leftTower_Ts[_lowestLeftTowerID].position.z + towerZDifference*(leftTower_Ts.Length));
			if(++_lowestLeftTowerID >= leftTower_Ts.Length)
			{
				_lowestLeftTowerID = 0;
			}
		}

		if(rightTower_Ts[_lowestRightTowerID].position.z < 7.6729097f)
		{
			rightTower_Ts[_lowestRightTowerID].position = new Vector3(rightTower_Ts[_lowestRightTowerID].position.x, rightTower_Ts[_lowestRightTowerID].position.y, rightTower_Ts[_lowestRightTowerID].position.z + towerZDifference*(rightTower_Ts.Length));
			if(++_lowestRightTowerID >= rightTower_Ts.Length)
			{
				_lowestRightTowerID = 0;
			}
		}
	}

	private void Update()
	{
		for(int i=0; i<leftTower_Ts.Length; i++)
		{
			// y = original + sin(time + original*10)/2, so each tower swings 0.5 above and below
			// its spawn height.
			leftTower_Ts[i].position = new Vector3(leftTower_Ts[i].position.x, _leftTowerOriY[i]+(Mathf.Sin(Time.time + (_leftTowerOriY[i]*10.0f)) / 2.0f), leftTower_Ts[i].position.z);
			rightTower_Ts[i].position = new Vector3(rightTower_Ts[i].position.x, _rightTowerOriY[i]+(Mathf.Sin(Time.time + (_rightTowerOriY[i]*10.0f)) / 2.0f), rightTower_Ts[i].position.z);
		}
	}
}
