using UnityEngine;

/// <summary>
/// Base of the battle terrains: the scenery behind the battle that moves past while the team walks
/// to the next battle zone. The terrain of the floor registers itself as instance (and its
/// transform as myT); moveSpeed, oMoveSpeed (the speed to come back to) and timePerMove drive the
/// walk. Create builds the scenery, MoveToNextPoint starts the walk, SetEffect adds the
/// floor's effects.
/// </summary>
public abstract class MyTerrain : MonoBehaviour
{
	public static RepeatTerrain instance;
	public static Transform myT;

	/// <summary>World units per second the scenery moves now.</summary>
	public static float moveSpeed = 10f;
	/// <summary>The walking speed moveSpeed goes back to after slowing down.</summary>
	public static float oMoveSpeed = 10f;
	/// <summary>Seconds of full-speed walk before the slow-down into the next battle zone.</summary>
	public static float timePerMove = 1f;

	public static GamePlay gameplay
	{
		get { return GamePlay.getInstance(); }
	}

	/// <summary>Number of camera points on a dungeon path (dungeons only; 0 otherwise).</summary>
	public int LenghtArray
	{
		get
		{
			Dungeon dungeon = this as Dungeon;
			return dungeon != null ? dungeon.LenghtArray : 0;
		}
	}

	/// <summary>The camera points of a dungeon path (dungeons only).</summary>
	public Vector3[] WouldPos
	{
		get
		{
			Dungeon dungeon = this as Dungeon;
			return dungeon != null ? dungeon.WouldPos : new Vector3[0];
		}
	}

	/// <summary>The tags of the camera points of a dungeon path (dungeons only).</summary>
	public System.Collections.Generic.List<string> PointTag
	{
		get
		{
			Dungeon dungeon = this as Dungeon;
			return dungeon != null ? dungeon.PointTag : new System.Collections.Generic.List<string>();
		}
	}

	public virtual void Create()
	{
	}

	public virtual void MoveToNextPoint()
	{
	}

	public virtual void SetEffect()
	{
	}
}
