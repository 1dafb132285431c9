using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Setters of the runtime state that GameStateManager caches. Each takes the value and, unless it
/// is being restored from the cache (restoring), writes it to its cache key in the form
/// GameStateManager.Restore reads back: id lists as "1,2,3", ids as their number.
/// </summary>
public partial class Game
{
	public partial class RuntimeData
	{
		public Helper currentSelectedHelper
		{
			get { return _currentSelectedHelper; }
			set { _currentSelectedHelper = value; }
		}

		/// <summary>
		/// -1 until a team is picked.
		/// </summary>
		public int currentTeamIndex
		{
			get { return _currentTeamIndex; }
			set { _currentTeamIndex = value; }
		}

		public bool isMultiplayCoopMode;
		public string lastFloorHash = string.Empty;

		public int userSubNameAquired
		{
			get { return _userSubNameAquired; }
			set { _userSubNameAquired = value; }
		}

		public bool progressMissionCompleted
		{
			get { return _progressMissionCompleted; }
			set { _progressMissionCompleted = value; }
		}

		public bool inGamePlay
		{
			get { return _inGamePlay; }
			set { _inGamePlay = value; }
		}
		public GameJSON.FloorEnter.Data currentFloorEnterData;

		/// <summary>
		/// The bookmarked and sticky id lists, each read at first use from the device, where
		/// Game.SetStar / SetSticky (and their rune and essence forms) keep them.
		/// </summary>
		public List<int> userBookmarkCards
		{
			get
			{
				if (_userBookmarkCards == null) _userBookmarkCards = _ReadIds("USER_BOOKMARK");
				return _userBookmarkCards;
			}
		}

		public List<int> userStickyCards
		{
			get
			{
				if (_userStickyCards == null) _userStickyCards = _ReadIds("USER_STICKY");
				return _userStickyCards;
			}
		}

		public List<int> userBookmarkRunes
		{
			get
			{
				if (_userBookmarkRunes == null) _userBookmarkRunes = _ReadIds("USER_BOOKMARK_RUNE");
				return _userBookmarkRunes;
			}
		}

		public List<int> userStickyRunes
		{
			get
			{
				if (_userStickyRunes == null) _userStickyRunes = _ReadIds("USER_STICKY_RUNE");
				return _userStickyRunes;
			}
		}

		public List<int> userBookmarkEssences
		{
			get
			{
				if (_userBookmarkEssences == null) _userBookmarkEssences = _ReadIds("USER_BOOKMARK_ESSENCE");
				return _userBookmarkEssences;
			}
		}

		public List<int> userStickyEssences
		{
			get
			{
				if (_userStickyEssences == null) _userStickyEssences = _ReadIds("USER_STICKY_ESSENCE");
				return _userStickyEssences;
			}
		}

		public string gamePlayDecreaseCD
		{
			get { return _gamePlayDecreaseCD; }
			set { _gamePlayDecreaseCD = value; }
		}

		public int currentWaveIndex
		{
			get { return _currentWaveIndex.Value; }
			set { _currentWaveIndex.Value = value; }
		}
	}

	/// <summary>
	/// Copied to Core.Config.isForceTurnRemote when a floor is entered.
	/// </summary>
	static bool isF5ForceTurn;

	static List<int> _IdList(int[] ids)
	{
		return ids == null ? new List<int>() : ids.ToList();
	}

	static void _WriteIds(string key, List<int> ids, bool restoring)
	{
		if (!restoring)
		{
			GameStateManager.Write(key, GameStateManager.IntListToString(ids));
		}
	}

	public static void SetCompletedStage(int[] ids, bool restoring = false)
	{
		runtimeData.completedStageIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_COMPLETED_STAGES", runtimeData.completedStageIds, restoring);
	}

	public static void SetUnlockedStage(int[] ids, bool restoring = false)
	{
		runtimeData.unlockedStageIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_UNLOCKED_STAGES", runtimeData.unlockedStageIds, restoring);
	}

	public static void SetCompletedFloor(int[] ids, bool restoring = false)
	{
		runtimeData.completedFloorIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_COMPLETED_FLOORS", runtimeData.completedFloorIds, restoring);
	}

	public static void SetPlayedFloor(int[] ids, bool restoring = false)
	{
		runtimeData.playedFloorIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_PLAYED_FLOORS", runtimeData.playedFloorIds, restoring);
	}

	public static void SetLockedFloor(int[] ids, bool restoring = false)
	{
		runtimeData.lockedFloorIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_LOCKED_FLOORS", runtimeData.lockedFloorIds, restoring);
	}

	public static void SetCollectedMonster(int[] ids, bool restoring = false)
	{
		runtimeData.collectedMonsterIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_COLLECTED_MONSTER_IDS", runtimeData.collectedMonsterIds, restoring);
	}

	public static void SetAppearedMonster(int[] ids, bool restoring = false)
	{
		runtimeData.appearedMonsterIds = _IdList(ids);
		_WriteIds("RUNTIME_USER_APPEARED_MONSTER_IDS", runtimeData.appearedMonsterIds, restoring);
	}

	/// <summary>
	/// Not cached: its key is not among GameStateManager's keys, so nothing is written.
	/// </summary>
	public static void SetAppeaeredRune(int[] ids, bool restoring = false)
	{
		runtimeData.appearedRuneIds = _IdList(ids);
	}

	public static void SetCurrentWorld(int worldId, bool restoring = false)
	{
		runtimeData.currentWorld = database.worlds != null && database.worlds.ContainsKey(worldId) ? database.worlds[worldId] : null;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_WORLD", worldId.ToString());
		}
	}

	public static void SetCurrentZone(int zoneId, bool restoring = false)
	{
		runtimeData.currentZone = database.zones != null && database.zones.ContainsKey(zoneId) ? database.zones[zoneId] : null;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_ZONE", zoneId.ToString());
		}
	}

	public static void SetCurrentStory(int storyId, bool restoring = false)
	{
		runtimeData.currentStory = database.stories != null && database.stories.ContainsKey(storyId) ? database.stories[storyId] : null;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_STORY", storyId.ToString());
		}
	}

	/// <summary>
	/// The stage is kept by its id (FindStageById finds it again on restore).
	/// </summary>
	public static void SetCurrentStage(Stage stage, bool restoring = false)
	{
		runtimeData.currentStage = stage;
		if (!restoring && stage != null)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_STAGE", stage.stageId.ToString());
		}
	}

	/// <summary>
	/// The floor is kept by its id; FindFloorById looks in the current stage, which is restored
	/// before it.
	/// </summary>
	public static void SetCurrentFloor(Floor floor, bool restoring = false)
	{
		runtimeData.currentFloor = floor;
		if (!restoring && floor != null)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR", floor.floorId.ToString());
		}
	}

	public static void SetFloorHash(string hash, bool restoring = false)
	{
		runtimeData.currentFloorHash = hash;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_HASH", hash);
		}
	}

	public static void SetCurrentTeamIndex(int index, bool restoring = false)
	{
		runtimeData.currentTeamIndex = index;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_TEAM_INDEX", index.ToString());
		}
	}

	public static void SetCurrentWaveIndex(int index, bool restoring = false)
	{
		runtimeData.currentWaveIndex = index;
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_CURRENT_WAVE", index.ToString());
		}
	}

	public static void SetGamePlayData(string data, bool restoring = false)
	{
		runtimeData.gamePlayData = data;
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_ALL", data);
		}
	}

	/// <summary>
	/// "max|min|increment", as the floor-enter reply joins them (e.g. "30|5|5").
	/// </summary>
	public static void SetMultiplayRetryTimeInfo(string info, bool restoring = false)
	{
		string[] parts = info.Split('|');
		if (parts.Length == 3)
		{
			runtimeData.multiplayRetryMaxSec = int.Parse(parts[0]);
			runtimeData.multiplayRetryMinSec = int.Parse(parts[1]);
			runtimeData.multiplayRetryIncrement = int.Parse(parts[2]);
		}
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_RETRY_TIME", info);
		}
	}

	public static void SetGamePlayDungeonTagData(List<string> tags, bool restoring = false)
	{
		runtimeData.gamePlayDungeonTagData = tags;
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_DUNGEON_TAG", string.Join(",", tags.ToArray()));
		}
	}

	public static void SetGamePlayOverrideData(string data, bool restoring = false)
	{
		runtimeData.gamePlayOverrideData = data;
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_OVERRIDE", data);
		}
	}

	/// <summary>
	/// Kept as JSON; Write puts the game data's fingerprints in front of it, which Restore skips.
	/// </summary>
	public static void SetFloorEnterData(GameJSON.FloorEnter.Data data, bool restoring = false)
	{
		runtimeData.currentFloorEnterData = data;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA", JsonFx.Json.JsonWriter.Serialize(data));
		}
	}

	/// <summary>
	/// The current floor's waves, as FindWaveById reads them. A floor entered (not restored) starts at its
	/// first wave: the wave of an earlier battle (kept in the cache for a resume) is not this one's.
	/// </summary>
	public static void SetCurrentFloorWaves(GameJSON.Wave[] waves, bool restoring = false)
	{
		if (runtimeData.currentFloor != null)
		{
			runtimeData.currentFloor.waves = waves == null ? new List<Wave>() : waves.Select(w => w == null ? null : new Wave(w)).ToList();
		}
		if (!restoring)
		{
			SetCurrentWaveIndex(0);
			GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_WAVES", JsonFx.Json.JsonWriter.Serialize(waves));
		}
	}

	public static void ResetCurrentFloorWaves()
	{
		if (runtimeData.currentFloor != null)
		{
			runtimeData.currentFloor.waves = new List<Wave>();
		}
	}

	/// <summary>
	/// The settings reply: its sharing switches turn Core.Config's on or off, and it is kept in
	/// the cache as JSON.
	/// </summary>
	public static void SetConfig(GameJSON.Config config, bool restoring = false)
	{
		if (config == null) return;
		Core.Config.enableOpenGraph = config.showOpenGraph == 1;
		Core.Config.enableFeedPublishing = config.showFeedPublish == 1;
		Core.Config.enableAutoOpenGraph = config.enableAutoOpenGraph == 1;
		Core.Config.fb_app_event_sample_percentage = config.sample_percentage;
		if (!restoring)
		{
			GameStateManager.Write("API_CONFIG_JSON", JsonFx.Json.JsonWriter.Serialize(config));
		}
	}

	/// <summary>
	/// True when the user has fewer diamonds than the cost (one unless given).
	/// </summary>
	public static bool CheckUserOutOfDiamond(int cost = 1)
	{
		return runtimeData.user.diamond < cost;
	}
}
