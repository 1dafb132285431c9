/*
 * Moves the labyrinth camera rig along a path of points taken from MyTerrain. MyStart spawns one
 * trigger object per point. A hidden move cube steers toward the next point, speeding up or
 * braking, and the rig copies the cube's position and eases toward its rotation. ProcessMove
 * enables the component to start a run, OnTriggerEnter advances the target index and requests a
 * stop, and EndMove hands over to battle once speed is zero. MyStart must run before Update or
 * Destroy, since it fills the point arrays.
 */
using System;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	private void Awake()
	{
		// Registers with the GamePlay singleton and the static instance so other code can reach
		// this component.
		this.gamePlay = GamePlay.getInstance();
		this.gamePlay.CamMove = this;
		CameraMove.instance = this;
		// Cached because MyStart, Update and OnTriggerEnter all move the cube through this
		// transform.
		this.moveCubeT = this.MoveCube.transform;
	}

	public void Destroy()
	{
		// The point objects are separate scene objects, so they are destroyed explicitly along
		// with this one; TargetPoint must already be filled, as MyStart does.
		UnityEngine.Object.Destroy(base.gameObject);
		for (int i = 0; i < this.TargetPoint.Length; i++)
		{
			UnityEngine.Object.Destroy(this.TargetPoint[i].gameObject);
		}
	}

	public void MyStart()
	{
		// The rig is the camera's parent, so moving and rotating myT carries the camera with it.
		this.myT = LabyrinthCamera.myT.parent;
		this.LabCamera = this.myT.gameObject;
		this.multipleSpeed = 1f;
		this.roomCount = 0;
		this.Bosseffect_T = BriviriaParticleBank.instance.EffectPos_T;
		this.myO_Height = this.myT.position.y;
		this.MovePointCount = MyTerrain.instance.LenghtArray;
		this.PointName = "MovePoint";
		this.roomPointName = "RoomPoint";
		this.MovePoint = new Vector3[this.MovePointCount];
		this.TargetPoint = new GameObject[this.MovePointCount];
		LabyrinthCamera.thisCamera.farClipPlane = 50f;
		RenderSettings.fog = true;
		RenderSettings.fogColor = Color.black;
		// Each point is named MovePoint plus its index, e.g. MovePoint12; OnTriggerEnter reads the
		// index back from that name.
		for (int i = 0; i < this.MovePointCount; i++)
		{
			this.MovePoint[i] = MyTerrain.instance.WouldPos[i];
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Point, this.MovePoint[i], Quaternion.identity);
			gameObject.name = this.PointName + i;
			this.TargetPoint[i] = gameObject;
		}
		for (int j = 0; j < this.MovePointCount; j++)
		{
			this.TargetPoint[j].tag = MyTerrain.instance.PointTag[j];
			// The last point's collider is off, so entering point count-2 sets currentPoint to
			// count-1 at most and the index never runs past the array.
			if (j == this.MovePointCount - 1)
			{
				this.TargetPoint[j].GetComponent<Collider>().enabled = false;
			}
		}
		if (!RestoreGameplay.isRestoring)
		{
			this.moveCubeT.position = this.MovePoint[0];
			// The rig's y of 0 holds only until CameraFollowCube sets the height.
			this.myT.position = new Vector3(this.moveCubeT.position.x, 0f, this.moveCubeT.position.z);
			this.turn = true;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		string pointNumberText = string.Empty;
		// The digits start after the nine characters of MovePoint, so 10, 11 or 12 characters hold
		// a 1-, 2- or 3-digit index: MovePoint7 gives 7, MovePoint42 gives 42; any other length
		// leaves the text empty and int.Parse throws.
		if (other.name.Length == 10)
		{
			pointNumberText = other.name.Substring(9, 1);
		}
		else if (other.name.Length == 11)
		{
			pointNumberText = other.name.Substring(9, 2);
		}
		else if (other.name.Length == 12)
		{
			pointNumberText = other.name.Substring(9, 3);
		}
		int pointIndex = int.Parse(pointNumberText);
		// Snaps the cube onto the point so overshoot from the frame step does not build up.
		this.moveCubeT.position = this.MovePoint[pointIndex];
		// A point tagged anything but Stop clears Accel and movetonext and sets stop, so the cube
		// brakes to zero and EndMove runs.
		if (other.tag != "Stop")
		{
			this.Accel = false;
			this.movetonext = false;
			this.stop = true;
		}
		this.currentPoint = pointIndex + 1;
	}

	private void Update()
	{
		// Facing the target before Translate makes the cube move straight toward it along its own
		// forward axis.
		this.moveCubeT.LookAt(this.MovePoint[this.currentPoint]);
		this.UpdateStep();
		this.moveCubeT.Translate(Vector3.forward * Time.deltaTime * this.moveSpeed);
		// Top speed is 18 times multipleSpeed, and speed rises by that much per second, so from
		// rest it reaches top in one second (18 at 1x, 27 at 1.5x) and is clamped there.
		if (this.movetonext && this.moveSpeed != 18f * this.multipleSpeed)
		{
			if (this.Accel)
			{
				if (this.moveSpeed != 18f * this.multipleSpeed)
				{
					this.moveSpeed += Time.deltaTime * 18f * this.multipleSpeed;
				}
				if (this.moveSpeed > 18f * this.multipleSpeed)
				{
					this.moveSpeed = 18f * this.multipleSpeed;
				}
			}
		}
		else if (!this.Accel && !this.movetonext)
		{
			// Braking removes 33 per second at any multipleSpeed, so 18 drops to zero in about
			// 0.55 s; the clamp to exactly 0 lets UpdateStep's equality check fire EndMove.
			if (this.moveSpeed != 0f)
			{
				this.moveSpeed -= Time.deltaTime * 33f;
			}
			if (this.moveSpeed < 0f)
			{
				this.moveSpeed = 0f;
				if (this.movetonext)
				{
					this.Accel = true;
				}
			}
		}
		// A factor of 6 times deltaTime makes the rig ease into the cube's heading rather than
		// turn at once.
		this.myT.rotation = Quaternion.Slerp(this.myT.rotation, this.moveCubeT.rotation, Time.deltaTime * 6f);
	}

	public void CameraFollowCube()
	{
		this.myT.position = new Vector3(this.moveCubeT.position.x, 0f, this.moveCubeT.position.z);
		// The rig sits 2 units above the cube.
		this.myO_Height = this.moveCubeT.position.y + 2f;
		this.myT.position = new Vector3(this.myT.position.x, this.myO_Height, this.myT.position.z);
	}

	public void ProcessMove()
	{
		// When the displayed wave number equals the displayed total, the run moves at 1.5 times
		// speed.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave)
		{
			this.multipleSpeed = 1.5f;
		}
		this.isMoving = true;
		// Update runs only while enabled, so this starts the movement; EndMove disables it again.
		base.enabled = true;
	}

	public void UpdateStep()
	{
		if (this.isMoving)
		{
			this.CameraFollowCube();
			if (this.stop && this.moveSpeed == 0f)
			{
				this.EndMove();
			}
		}
	}

	private void EndMove()
	{
		this.isMoving = false;
		// Snapping to the cube's rotation finishes any Slerp still in progress.
		this.myT.rotation = this.moveCubeT.rotation;
		GUI3DLib.ResetCamera();
		Labyrinth.instance.EnterBattleZone(false);
		base.enabled = false;
		this.Battle = true;
	}

	public void FixRoomPostion(int roomNum, bool doThis)
	{
	}

	public Vector3[] MovePoint;

	public GameObject[] TargetPoint;

	public int MovePointCount;

	public bool Accel = true;

	public bool movetonext = true;

	public Transform Bosseffect_T;

	public GameObject LabCamera;

	public GameObject LabCamera_T;

	public float moveSpeed = 18f;

	public static CameraMove instance;

	public GameObject MoveCube;

	public Transform moveCubeT;

	public GameObject Point;

	public string PointName;

	public string roomPointName;

	/// <summary>
	/// Index into MovePoint the cube heads for, set to the entered point's index plus one.
	/// </summary>
	public int currentPoint;

	public int roomPoint;

	public bool turn;

	public bool stop;

	public bool Battle;

	public GamePlay gamePlay;

	private float myO_Height;

	public int roomCount;

	public Transform myT;

	public bool isMoving;

	public bool inRoom;

	public float multipleSpeed;
}
