/*
 * Builds the set of special rules for the floor about to be played and drives them through their
 * life cycle. Init checks runtime flags one by one and appends a rule id and its integer argument
 * array to two parallel arrays. It then turns each id into an object through
 * FloorAttribute.initFloorAttribute and preloads that object's resources. Activate,
 * SaveFloorAttribute and RestoreFloorAttribute walk those objects by the same index, so Init must
 * run first, and the order in which Init appends ids fixes the layout of the shared save array.
 */
using UnityEngine;

public class FloorAttributeController : MonoBehaviour
{
	#region interface functions

	/* Public functions */
	public static void Init()
	{
		// Both arrays are rebuilt from empty on each call, and every branch below appends to both,
		// so index i of floorAttribute always pairs with index i of floorAttributeArg.
		floorAttribute = new int[0];
		floorAttributeArg = new int[0][];
		
		if (Game.runtimeData.currentFloor.limitedTurns > 0)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 1);
			// The argument is {turn limit, turns added}; for example, a limit of 20 with 5 added
			// gives {20, 5}.
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[2] {Game.runtimeData.currentFloor.limitedTurns, Game.runtimeData.currentFloor.addTurnsValue});
		}

		//team need be set beforehand
		if (Game.runtimeData.enableGameGuide && !Game.runtimeData.isMultiPlay)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 5);
			// new int[1] is a one-element argument holding 0.
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}

		//team need be set beforehand
		if (Game.runtimeData.isMultiPlay && !Game.runtimeData.isCoopMode)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 6);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}

		if (Game.runtimeData.isAutoRetry)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 7);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}

		if (MPGameLogic.GetInstance().isMultiplayExtraSkillEnabled && !Game.runtimeData.isCoopMode) //multiplayer extra skill need the team has card be set first
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 8);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}
		
		Team t = null;

		// A suggested team registered under this floor id takes precedence over the current team
		// when the first rune is looked up.
		if (!Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
			t = Game.runtimeData.currentTeam;
		else
		{
			t = new Team(Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId]);
		}

		if (t.runes [0] != null && !Game.runtimeData.isMultiPlay && !ArenaManager.GetInstance().isArenaGamePlay && !ArenaManager.GetInstance ().isArenaDanGamePlay)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 9);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1] {(int)t.runes[0].runeType});
		}

		// Id 10 is added here only outside guild war and in the guild-war branch only inside it,
		// so it appears at most once. Its argument is the floor's own time limit, or the stage
		// default when the floor has none.
		if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL && RestoreGameplay.guildWarState == RestoreGameplay.GuildWar.NONE)
		{
			floorAttribute = ArrayLib.Add (floorAttribute, 10);
			if (Game.runtimeData.currentFloor.hasTimeLimitation)	
			{
				floorAttributeArg = ArrayLib.Add (floorAttributeArg, new int[1]{Game.runtimeData.currentFloor.timeLimitation});
			}
			else
			{
				floorAttributeArg = ArrayLib.Add (floorAttributeArg, new int[1]{Stage.GAIN_SCORE_BY_MONSTER_KILL_DEFAULT_TIME_LIMITATION});
			}
			
		}


		if (RestoreGameplay.guildWarState != RestoreGameplay.GuildWar.NONE)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 10);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1] {GuildWarController.GetInstance().battleTimeLimitInSecond});

			floorAttribute = ArrayLib.Add(floorAttribute, 11);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}

		if (Game.runtimeData.waveScriptList != null && Game.runtimeData.waveScriptList.Count != 0)
		{
			floorAttribute = ArrayLib.Add(floorAttribute, 12);
			floorAttributeArg = ArrayLib.Add(floorAttributeArg, new int[1]);
		}

		if (floorAttribute.Length != 0)
		{
			FloorAttribute.currentFloorAttribute = new FloorAttribute[floorAttribute.Length];

			for (int i = 0 ; i < floorAttribute.Length ; ++i)
			{
				// The id picks a factory from initFloorAttribute, and the factory receives the
				// argument array at the same index.
				FloorAttribute.currentFloorAttribute[i] = FloorAttribute.initFloorAttribute[floorAttribute[i]](floorAttributeArg[i]);
				FloorAttribute.currentFloorAttribute[i].PreLoadResources();
			}
		}
	}

	public static void Activate()
	{
		if (floorAttribute.Length != 0)
		{
			for(int i = 0; i < floorAttribute.Length; ++i)
			{
				FloorAttribute.currentFloorAttribute[i].Activate();
			}
		}
	}

	/// <summary>
	/// Each attribute writes its own entries and advances the shared counter, so a restore must
	/// have the same attributes built in the same order to read them back correctly.
	/// </summary>
	public static void SaveFloorAttribute(int[] _intArray, ref int _intArrayCounter)
	{
		if (FloorAttribute.currentFloorAttribute != null)
		{
			for (int i = 0; i < FloorAttribute.currentFloorAttribute.Length; i++)
			{
				FloorAttribute.currentFloorAttribute[i].Save(_intArray, ref _intArrayCounter);
			}
		}
	}

	public static void RestoreFloorAttribute(int[] _intArray, ref int _intArrayCounter)
	{
		if (floorAttribute != null)
		{
			for (int i = 0; i < floorAttribute.Length; i++)
			{
				FloorAttribute.currentFloorAttribute[i].ActivateFromRestore(_intArray, ref _intArrayCounter);
			}
		}
	}
	#endregion

	#region private functions
	public static void Reset()
	{

	}

	#endregion
	/// <summary>
	/// True when Init appended the given id; Array.IndexOf returns -1 when the id is absent.
	/// </summary>
	public static bool Contains(int id)
	{
		return (System.Array.IndexOf(floorAttribute, id) != -1);
	}

	private static int[] floorAttribute = new int[0];
	private static int[][] floorAttributeArg = new int[0][];
}
