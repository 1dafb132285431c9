/*
 * Scrolls a ring of four road tiles toward the camera under fog, then slows them to a stop and
 * starts the battle zone. Awake sets up the background and road textures and registers the
 * instance. Create builds the tiles and a background. _UpdateMove moves the tiles each frame while
 * it is subscribed to UpdateControl.myEvent.
 */
using System;
using UnityEngine;

public class KOC_Terrain : RepeatTerrain
{
	public Transform backGround1T;

	private void Awake()
	{
		Material sharedMaterial = this.backGround1T.GetComponent<Renderer>().sharedMaterial;
		sharedMaterial.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
		base.SetRoadTexture();
		MyTerrain.instance = this;
	}

	public override void Create()
	{
		MyTerrain.myT = base.transform;
		MyTerrain.moveSpeed = 5f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
		LabyrinthCamera.thisCamera.farClipPlane = 150f;
		RenderSettings.fogStartDistance = 40f;
		RenderSettings.fogEndDistance = 78f;
		RenderSettings.fog = true;
		RenderSettings.fogColor = new Color(0.3254902f, 0.40392157f, 0.4117647f, 1f);
		// Tiles start 21.88 apart at z 3.2845, 25.1645, 47.0445 and 68.9245, so index 3 begins as
		// the farthest tile.
		this.floor_T = new Transform[4];
		this._highestFloorID = 3;
		for (int i = 0; i < 4; i++)
		{
			this.floor_T[i] = UnityEngine.Object.Instantiate<Transform>(this.roadPrefab, new Vector3(-10f, 8f, 3.2845f + 21.88f * (float)i), Quaternion.Euler(0f, 0f, 0f));
			this.floor_T[i].localScale = new Vector3(1f, 1f, 1f);
			this.floor_T[i].parent = MyTerrain.myT;
		}
		GUI3DLib.changeDepth(90f);
		GUI3DLib.addGO(-0.002f, -0.1f, 1.005f, 1.005f, UnityEngine.Object.Instantiate<Transform>(this.backGround1T)).parent = MyTerrain.myT;
		GUI3DLib.changeDepth(5f);
	}

	protected override void _UpdateMove()
	{
		this._movedTime += Time.deltaTime;

		if (this._movedTime > MyTerrain.timePerMove)
		{
			// After timePerMove the speed drops by its full starting value per second, so 5
			// reaches zero in about one second. The shared speed is then put back to its starting
			// value before the handler removes itself.
			MyTerrain.moveSpeed -= MyTerrain.oMoveSpeed * Time.deltaTime;
			if (MyTerrain.moveSpeed <= 0f)
			{
				MyTerrain.moveSpeed = MyTerrain.oMoveSpeed;
				UpdateControl.myEvent -= this._UpdateMove;
				Labyrinth.instance.EnterBattleZone(true);
				return;
			}
		}
		for (int i = 0; i < 4; i++)
		{
			this.floor_T[i].position = new Vector3(this.floor_T[i].position.x, this.floor_T[i].position.y, this.floor_T[i].position.z - MyTerrain.moveSpeed * Time.deltaTime);
		}
		// The limit is the first start z minus one spacing (3.2845 - 21.88). A tile past it jumps
		// 21.88 beyond the farthest tile, and both indices step cyclically: lowest 0 becomes
		// lowest 1 with highest 0, and lowest 3 wraps to 0 with highest 3.
		if (this.floor_T[this._lowestFloorID].position.z < -18.5954990f)
		{
			this.floor_T[this._lowestFloorID].position = new Vector3(this.floor_T[this._highestFloorID].position.x, this.floor_T[this._highestFloorID].position.y, this.floor_T[this._highestFloorID].position.z + 21.88f);
			if (++this._lowestFloorID == 4)
			{
				this._lowestFloorID = 0;
			}
			if (this._lowestFloorID == 0)
			{
				this._highestFloorID = 3;
			}
			else
			{
				this._highestFloorID = this._lowestFloorID - 1;
			}
		}
	}
}
