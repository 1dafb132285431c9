/*
 * Runs the indoor corridor of four door pieces for this stage. MoveToNextPoint opens the nearest
 * door, chooses which piece the move should stop at and hands off to the base move. _UpdateMove
 * scrolls the pieces toward the camera and recycles them. Once the chosen piece is more than 15
 * units behind the camera, it closes its door, decelerates to a stop and enters the battle zone.
 */
using UnityEngine;
using Native;

public class Hyakki_InsideTerrain : RepeatTerrain
{
	/// <summary>
	/// Index of the piece whose passage ends the current move.
	/// </summary>
	private int nextIndex;
	private bool trapActive;

	public Material road_Mat;

	void Awake()
	{
		road_Mat.mainTexture = Labyrinth.instance.stage_RGB4;
        MyTerrain.instance = this;

    }

	public override void Create()
	{
		MyTerrain.myT = this.transform;
		MyTerrain.moveSpeed = 11.5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 40;
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(0f, 0f, 0f, 1f);
		
		floor_T = new Transform[4];
		_highestFloorID = floor_T.Length - 1;

		for(int i=0; i<floor_T.Length; i++)
		{
			// Pieces start 40 apart from z 3.2845, the same distance used when recycling.
			floor_T[i] = Instantiate(roadPrefab, new Vector3(-10, 8f, 3.2845f+40.0f*i), Quaternion.Euler(0, 0, 0)) as Transform;
			floor_T[i].localScale = new Vector3(1, 1, 1);
			floor_T[i].parent = MyTerrain.myT;

            // When restoring, the first door is shown closed and the others reset. All pieces
            // start 20 units nearer than normal.
            if (RestoreGameplay.isRestoring)
            {
                if (i == 0)
                {
                    floor_T[i].GetComponent<Animator>().Play("DoorClose");
                }
                else
                {
                    floor_T[i].GetComponent<Animator>().Play("ResetDoor");
                }
                floor_T[i].transform.position -= new Vector3(0.0f, 0.0f, 20.0f);
            }
        }
		GUI3DLib.changeDepth(5);
	}

	public override void MoveToNextPoint()
	{
        floor_T[_lowestFloorID].GetComponent<Animator>().Play("DoorOpen");
        // In battle zone 1 the previous nextIndex is kept; otherwise the stop target is the piece
        // after the nearest one, wrapped from 4 back to 0.
        if (Labyrinth.protectedData.currentBattleZoneIndex != 1)
		{
			nextIndex = _lowestFloorID + 1;
		}
		if(nextIndex > floor_T.Length - 1)
		{
				nextIndex = 0;
		}

		base.MoveToNextPoint();

		if(Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			// On the final wave the speed is halved and stored as the original, so both travel and
			// deceleration are slower.
			MyTerrain.moveSpeed /= 2f;
			MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		}	
	}

	protected override void _UpdateMove()
	{
		_movedTime += Time.deltaTime;

		if(nextIndex == _lowestFloorID)
		{
			// The door closes and deceleration starts only once this piece is 15 units behind the
			// camera.
			if(floor_T[_lowestFloorID].transform.position.z + 15.0f < LabyrinthCamera.myT.position.z)
			{
				if(trapActive == false)
				{
                    floor_T[_lowestFloorID].GetComponent<Animator>().Play("DoorClose");
                }
				MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime; 
				if(MyTerrain.moveSpeed <= 0)
				{ 
                     MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
					UpdateControl.myEvent -= _UpdateMove; 
					
					Labyrinth.instance.EnterBattleZone(true);
					return;
				}
			}
		}

		for(int i=0; i<floor_T.Length; i++)
		{
			floor_T[i].position = new Vector3(floor_T[i].position.x, floor_T[i].position.y, floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime); 
		}

		// The limit -36.7155 is 3.2845 minus the 40-unit spacing. The recycled piece is placed 40
		// beyond the farthest one and its door reset.
		if(floor_T[_lowestFloorID].position.z < -36.7155f)
		{
			floor_T[_lowestFloorID].position = new Vector3(floor_T[_highestFloorID].position.x, floor_T[_highestFloorID].position.y, floor_T[_highestFloorID].position.z + 40f);
            floor_T[_lowestFloorID].GetComponent<Animator>().Play("ResetDoor");

            if (++_lowestFloorID == floor_T.Length)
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
	}
}
