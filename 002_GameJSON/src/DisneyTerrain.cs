/*
 * Sets up a dark, fogged corridor of four road tiles 27.3 units apart and scrolls it between
 * waves. Each tile gets SetPictures when created and again whenever it is recycled from behind the
 * camera to the far end. After MyTerrain.timePerMove the speed decays to zero, _UpdateMove
 * unsubscribes itself and the battle starts.
 */
using UnityEngine;

public class DisneyTerrain : RepeatTerrain
{
	void Awake()
	{
		// Registers this terrain as MyTerrain.instance when it wakes.
		MyTerrain.instance = this;
	}

	public override void Create()
	{
		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 6.25f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		// A 40-unit far plane with black fog hides the farther tiles.
		LabyrinthCamera.thisCamera.farClipPlane = 40;
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(0, 0, 0, 1);

		floor_T = new Transform[4];

		_highestFloorID = 3;
		for (int i = 0; i < 4; ++i)
		{
			floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 8, 3.2845f + 27.3f * i), Quaternion.Euler(0, 0, 0));
			floor_T[i].GetComponent<DisneyPictureRandom>().SetPictures();
			floor_T[i].localScale = new Vector3(1, 1, 1);
			floor_T[i].parent = MyTerrain.myT;
		}
		MyTerrain.myT.position += new Vector3(0, -0.164774f, 0);

		GUI3DLib.changeDepth(5);
	}

	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;

		if (_movedTime > MyTerrain.timePerMove)
		{
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;

			if (MyTerrain.moveSpeed <= 0)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= _UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}

        for (int j = 0; j < 4; ++j)
		{
			floor_T[j].position = new Vector3(floor_T[j].position.x, floor_T[j].position.y, floor_T[j].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}

		// -24.0155 is 3.2845 - 27.3, one spacing behind the first tile's start. The recycled tile
		// is placed 27.3 beyond the highest one.
		if (floor_T[_lowestFloorID].position.z < -24.0155f)
		{
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 27.3f);
			floor_T[_lowestFloorID].GetComponent<DisneyPictureRandom>().SetPictures();

			if (++_lowestFloorID == 4) _lowestFloorID = 0;
			if (_lowestFloorID == 0) _highestFloorID = 3;
			else _highestFloorID = _lowestFloorID - 1;
		}
	}
}
