using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>
/// The game data the server sends after login (one download per table) and GameStateManager
/// restores from its cache: skills, monsters, stories, stages, floors, worlds, fevers, skins,
/// guild levels and the login data. Each setter fills Game.database (or runtimeData) and, unless
/// it is being restored (restoring), writes its cache key in the form Restore reads back.
/// Table rows come as '|'-separated lines whose fields follow the GameJSON record's fields in
/// order; array fields are ','-separated inside their field.
/// </summary>
public partial class Game
{
	public partial class Database
	{
		/// <summary>
		/// Records the runtime classes do not keep themselves, by id.
		/// </summary>
		public Dictionary<int, GameJSON.World> worldsData = new Dictionary<int, GameJSON.World>();
		public Dictionary<int, GameJSON.Story> storiesData = new Dictionary<int, GameJSON.Story>();
		public Dictionary<int, GameJSON.MonsterSkin> monsterSkins = new Dictionary<int, GameJSON.MonsterSkin>();
		public Dictionary<int, GameJSON.GuildLevel> guildLevels = new Dictionary<int, GameJSON.GuildLevel>();
	}

	public partial class RuntimeData
	{
		public GameJSON.Login.Data.Limitations limitations = new GameJSON.Login.Data.Limitations();
		public List<int> dungeonWayPoints = new List<int>();
	}

	#region Line parsing

	/// <summary>
	/// One record from a '|'-separated line: the n-th piece goes to the n-th public field of T.
	/// Pieces that do not parse leave the field's default.
	/// </summary>
	public static T ParseDataLine<T>(string line) where T : new()
	{
		T record = new T();
		if (string.IsNullOrEmpty(line)) return record;
		string[] pieces = line.Split('|');
		FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)
			.OrderBy(f => f.MetadataToken).ToArray();
		for (int i = 0; i < fields.Length && i < pieces.Length; i++)
		{
			object value;
			if (_TryParsePiece(pieces[i], fields[i].FieldType, out value))
			{
				fields[i].SetValue(record, value);
			}
		}
		return record;
	}

	static bool _TryParsePiece(string piece, Type type, out object value)
	{
		value = null;
		if (type == typeof(string)) { value = piece; return true; }
		if (type == typeof(int)) { int v; if (int.TryParse(piece, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) { value = v; return true; } return false; }
		if (type == typeof(long)) { long v; if (long.TryParse(piece, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) { value = v; return true; } return false; }
		if (type == typeof(float)) { float v; if (float.TryParse(piece, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { value = v; return true; } return false; }
		if (type == typeof(double)) { double v; if (double.TryParse(piece, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { value = v; return true; } return false; }
		if (type == typeof(bool)) { value = piece == "1" || piece.Equals("true", StringComparison.OrdinalIgnoreCase); return true; }
		if (type.IsEnum) { int v; if (int.TryParse(piece, out v)) { value = System.Enum.ToObject(type, v); return true; } return false; }
		if (type == typeof(int[]))
		{
			value = piece.Length == 0 ? new int[0] : piece.Split(',').Select(p => { int v; int.TryParse(p, out v); return v; }).ToArray();
			return true;
		}
		if (type == typeof(string[]))
		{
			value = piece.Length == 0 ? new string[0] : piece.Split(',');
			return true;
		}
		return false;
	}

	/// <summary>
	/// A stage line in the order Stage.ToString writes it: stageId|previousStageId|nextStageId|
	/// zone|type|typeValue|stoneType|startTime|endTime|name|scene|storyId|requiredItemId|
	/// requiredItemCollectLimit|showAllFloors|rewardMessage|score, then (optional) stageLimitations|worldId|
	/// colorIndex|stageDisplayType|expressDisplayType.
	/// </summary>
	public static GameJSON.Stage ParseStageLine(string line)
	{
		string text = line ?? string.Empty;
		string[] f = MParser.ParseToStringArray(ref text, '|');
		int i = 0;
		GameJSON.Stage stage = new GameJSON.Stage();
		stage.stageId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.previousStageId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.nextStageId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.zone = MParser.ArrayItemParseToInt(ref f, i++);
		stage.typeEnum = MParser.ArrayItemParseToInt(ref f, i++);
		stage.typeValue = MParser.ArrayItemParseToString(ref f, i++);
		stage.stoneType = MParser.ArrayItemParseToInt(ref f, i++);
		stage.startTime = MParser.ArrayItemParseToInt(ref f, i++);
		stage.endTime = MParser.ArrayItemParseToInt(ref f, i++);
		stage.title = MParser.ArrayItemParseToString(ref f, i++);
		stage.sceneId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.storyId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.requiredItemId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.requiredItemCollectLimit = MParser.ArrayItemParseToInt(ref f, i++);
		string showAll = MParser.ArrayItemParseToString(ref f, i++);
		stage.showAllFloors = showAll == "1" || showAll.Equals("true", StringComparison.OrdinalIgnoreCase);
		stage.rewardMessage = MParser.ArrayItemParseToString(ref f, i++);
		stage.score = MParser.ArrayItemParseToInt(ref f, i++);
		stage.stageLimitations = MParser.ArrayItemParseToString(ref f, i++);
		stage.worldId = MParser.ArrayItemParseToInt(ref f, i++);
		stage.colorIndex = MParser.ArrayItemParseToInt(ref f, i++);
		stage.stageDisplayType = MParser.ArrayItemParseToInt(ref f, i++);
		stage.expressDisplayType = MParser.ArrayItemParseToInt(ref f, i++);
		return stage;
	}

	static IEnumerable<T> _ParseLines<T>(string[] lines) where T : new()
	{
		if (lines == null) yield break;
		foreach (string line in lines)
		{
			if (string.IsNullOrEmpty(line)) continue;
			yield return ParseDataLine<T>(line);
		}
	}

	static void _WriteJson(string key, object value, bool restoring)
	{
		if (!restoring)
		{
			GameStateManager.Write(key, JsonFx.Json.JsonWriter.Serialize(value));
		}
	}

	#endregion

	#region Game data tables

	public static void SetNormalSkillsData(string[] lines, bool restoring = false)
	{
		database.normalSkills = new Dictionary<int, NormalSkill>();
		foreach (GameJSON.NormalSkill each in _ParseLines<GameJSON.NormalSkill>(lines))
		{
			database.normalSkills[each.skillId] = new NormalSkill(each);
		}
		_WriteJson("API_DATA_SKILL_JSON", lines ?? new string[0], restoring);
	}

	public static void SetMonstersData(string[] lines, bool restoring = false)
	{
		database.monsters = new Dictionary<int, Monster>();
		foreach (GameJSON.Monster each in _ParseLines<GameJSON.Monster>(lines))
		{
			database.monsters[each.monsterId] = new Monster(each);
		}
		_WriteJson("API_DATA_MONSTER_JSON", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// Lines "refineLevel|soulCapacity".
	/// </summary>
	public static void SetRefineLevelData(string[] lines, bool restoring = false)
	{
		database.refineSoulCapacits = new Dictionary<int, int>();
		if (lines != null)
		{
			foreach (string line in lines)
			{
				string text = line;
				string[] fields = MParser.ParseToStringArray(ref text, '|');
				if (fields.Length < 2) continue;
				database.refineSoulCapacits[MParser.ArrayItemParseToInt(ref fields, 0)] = MParser.ArrayItemParseToInt(ref fields, 1);
			}
		}
		_WriteJson("API_DATA_REFINESKILL_JSON", lines ?? new string[0], restoring);
	}

	public static void SetCombineNormalSkillsData(string[] lines, bool restoring = false)
	{
		database.combineNormalSkills = new Dictionary<int, CombineNormalSkill>();
		foreach (GameJSON.CombineNormalSkill each in _ParseLines<GameJSON.CombineNormalSkill>(lines))
		{
			database.combineNormalSkills[each.skillId] = new CombineNormalSkill(each);
		}
		_WriteJson("API_DATA_COMBINE_SKILL_JSON", lines ?? new string[0], restoring);
	}

	public static void SetTeamSkillData(string[] lines, bool restoring = false)
	{
		database.teamSkills = new Dictionary<int, TeamSkill>();
		foreach (GameJSON.TeamSkill each in _ParseLines<GameJSON.TeamSkill>(lines))
		{
			database.teamSkills[each.skillId] = new TeamSkill(each);
		}
		_WriteJson("API_DATA_TEAM_SKILL_JSON", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// The special-event team skills, grouped by the stage they belong to.
	/// </summary>
	public static void SetSpecialEventStageData(string[] lines, bool restoring = false)
	{
		runtimeData.specialEventSkill = new Dictionary<int, List<GameJSON.SpecialEventSkill>>();
		foreach (GameJSON.SpecialEventSkill each in _ParseLines<GameJSON.SpecialEventSkill>(lines))
		{
			List<GameJSON.SpecialEventSkill> list;
			if (!runtimeData.specialEventSkill.TryGetValue(each.stageId, out list))
			{
				list = new List<GameJSON.SpecialEventSkill>();
				runtimeData.specialEventSkill[each.stageId] = list;
			}
			list.Add(each);
		}
		_WriteJson("API_DATA_SPECIAL_EVENT_SKILL_JSON", lines ?? new string[0], restoring);
	}

	public static void SetStoriesData(string[] lines, bool restoring = false)
	{
		database.stories = new Dictionary<int, Story>();
		database.storiesData = new Dictionary<int, GameJSON.Story>();
		foreach (GameJSON.Story each in _ParseLines<GameJSON.Story>(lines))
		{
			database.stories[each.storyId] = new Story() { storyId = each.storyId, name = each.name, relatedFloorId = each.relatedFloorId, storyIndex = each.storyIndex };
			database.storiesData[each.storyId] = each;
		}
		_WriteJson("API_DATA_STORY_JSON", lines ?? new string[0], restoring);
	}

	const string ZONE_LINES_PREF = "API_DATA_ZONE_LINES";

	/// <summary>
	/// The zones, lines "zoneId|type|isBlackHoleZone". They have no key of GameStateManager's, so
	/// they are kept in the preferences, where SetStagesData finds them again on a restore.
	/// </summary>
	public static void SetZonesData(string[] lines, bool restoring = false)
	{
		database.zones = new Dictionary<int, Zone>();
		if (lines != null)
		{
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line)) continue;
				string text = line;
				string[] fields = MParser.ParseToStringArray(ref text, '|');
				Zone zone = new Zone();
				zone.zoneId = MParser.ArrayItemParseToInt(ref fields, 0);
				zone.type = (Zone.Type)MParser.ArrayItemParseToInt(ref fields, 1);
				zone.isBlackHoleZone = MParser.ArrayItemParseToBool(ref fields, 2);
				database.zones[zone.zoneId] = zone;
			}
		}
		if (!restoring)
		{
			IMPlayerPrefManager.SetString(ZONE_LINES_PREF, JsonFx.Json.JsonWriter.Serialize(lines ?? new string[0]));
		}
	}

	/// <summary>
	/// Stages read their zone when built, so the zones come first: those kept from the last
	/// download when none are loaded, and a plain zone for any id no zone line named.
	/// </summary>
	public static void SetStagesData(string[] lines, bool restoring = false)
	{
		if (database.zones == null)
		{
			string kept = IMPlayerPrefManager.GetString(ZONE_LINES_PREF, string.Empty);
			SetZonesData(string.IsNullOrEmpty(kept) ? null : JsonFx.Json.JsonReader.Deserialize<string[]>(kept), true);
		}
		List<GameJSON.Stage> records = lines == null ? new List<GameJSON.Stage>()
			: lines.Where(l => !string.IsNullOrEmpty(l)).Select(ParseStageLine).ToList();
		foreach (GameJSON.Stage each in records)
		{
			if (!database.zones.ContainsKey(each.zone))
			{
				Zone zone = new Zone();
				zone.zoneId = each.zone;
				database.zones[each.zone] = zone;
			}
		}
		database.stages = new Dictionary<int, Stage>();
		foreach (GameJSON.Stage each in records)
		{
			database.stages[each.stageId] = new Stage(each);
		}
		_WriteJson("API_DATA_STAGE_JSON", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// Floors go to database.floors by id and into their stage's floors by floor index (stages
	/// first, as the download and the restore order have it).
	/// </summary>
	public static void SetFloorsData(string[] lines, bool restoring = false)
	{
		database.floors = new Dictionary<int, Floor>();
		if (lines != null)
		{
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line)) continue;
				GameJSON.Floor each = GameJSON.ObjectParser.ParseFloor(line);
				Floor floor = new Floor(each);
				database.floors[each.floorId] = floor;
				Stage stage;
				if (database.stages != null && database.stages.TryGetValue(each.stageId, out stage))
				{
					stage.floors[each.floorIndex] = floor;
				}
			}
		}
		// the express's stage tab (WorldMap_TOSExpress): the stages given an express display type, with their floors now
		runtimeData.userExpressInfo.recommendedFloorList = database.stages == null ? new List<Stage>()
			: database.stages.Values.Where(s => s.expressDisplayType != Stage.ExpressDisplayType.NONE).ToList();
		runtimeData.userExpressInfo.recommendedFloorList.Sort(CompareExpressStages);
		// The co-op floors (the co-op room setting lists them "from the story", SettingView.ListStory): each story
		// stage's floors under the stage's name, in stage and floor order.
		runtimeData.multiplayFloorCoopList = new List<KeyValuePair<string, List<Floor>>>();
		if (database.stages != null)
		{
			foreach (Stage stage in database.stages.Values.Where(s => s.type == Stage.Type.NORMAL && s.floors.Count > 0).OrderBy(s => s.stageId))
			{
				runtimeData.multiplayFloorCoopList.Add(new KeyValuePair<string, List<Floor>>(stage.name, stage.floors.OrderBy(f => f.Key).Select(f => f.Value).ToList()));
			}
		}
		_WriteJson("API_DATA_FLOOR_JSON", lines ?? new string[0], restoring);
	}

	public static void SetWorldsData(string[] lines, bool restoring = false)
	{
		database.worlds = new Dictionary<int, World>();
		database.worldsData = new Dictionary<int, GameJSON.World>();
		foreach (GameJSON.World each in _ParseLines<GameJSON.World>(lines))
		{
			database.worlds[each.worldId] = new World();
			database.worldsData[each.worldId] = each;
		}
		_WriteJson("API_DATA_WORLD_JSON", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// The multiplay ranking floors and their open periods (GetMultiplayRankFloor reads them).
	/// </summary>
	public static void SetMultiplayRankFloor(GameJSON.MultiplayRankFloor[] floors, bool restoring = false)
	{
		runtimeData.multiplayRankFloorList = new List<RuntimeData.multiplayRankFloor>();
		if (floors != null)
		{
			foreach (GameJSON.MultiplayRankFloor each in floors)
			{
				runtimeData.multiplayRankFloorList.Add(new RuntimeData.multiplayRankFloor() {
					floorId = each.floorId,
					startTime = each.startTime,
					endTime = each.endTime,
				});
			}
		}
		_WriteJson("API_DATA_MULTIPLAYRANKFLOOR_JSON", floors ?? new GameJSON.MultiplayRankFloor[0], restoring);
	}

	/// <summary>
	/// The fever (dragon) list.
	/// </summary>
	public static void SetFeverData(string[] lines, bool restoring = false)
	{
		database.fevers = new Dictionary<int, Fever>();
		foreach (GameJSON.FeverItem each in _ParseLines<GameJSON.FeverItem>(lines))
		{
			database.fevers[each.id] = new Fever(each);
		}
		_WriteJson("API_DATA_DRAGON_LIST_JSON", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// The rune essence kinds (genus), by genus id.
	/// </summary>
	public static void SetRuneEssenceGenusData(string[] lines, bool restoring = false)
	{
		database.runeEssenceGenus = new Dictionary<int, RuneEssenceGenus>();
		foreach (GameJSON.RuneEssenceGenusItem each in _ParseLines<GameJSON.RuneEssenceGenusItem>(lines))
		{
			database.runeEssenceGenus[each.genusId] = new RuneEssenceGenus(each);
		}
		_WriteJson("API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON", lines ?? new string[0], restoring);
	}

	public static void SetMonsterSkinData(string[] lines, bool restoring = false)
	{
		database.monsterSkins = new Dictionary<int, GameJSON.MonsterSkin>();
		foreach (GameJSON.MonsterSkin each in _ParseLines<GameJSON.MonsterSkin>(lines))
		{
			database.monsterSkins[each.skinId] = each;
		}
		_WriteJson("API_DATA_MONSTER_SKINS_JSON", lines ?? new string[0], restoring);
	}

	public static void SetGuildLevelData(GameJSON.GuildLevel[] levels, bool restoring = false)
	{
		database.guildLevelSettings = new Dictionary<int, Guild.GuildLevelSettings>();
		database.guildLevels = new Dictionary<int, GameJSON.GuildLevel>();
		if (levels != null)
		{
			foreach (GameJSON.GuildLevel each in levels)
			{
				string text = each.level;
				int level = MParser.ParseToInt(ref text);
				string rent = each.rentHelperMax;
				database.guildLevelSettings[level] = new Guild.GuildLevelSettings() { level = level, rentHelperMax = MParser.ParseToInt(ref rent) };
				database.guildLevels[level] = each;
			}
		}
		_WriteJson("API_DATA_GUILD_LEVELS_JSON", levels ?? new GameJSON.GuildLevel[0], restoring);
	}

	/// <summary>
	/// The user's stars per floor, lines "floorId|star1|star2|star3|achievementUnlock".
	/// </summary>
	public static void SetFloorStarsData(string[] lines, bool restoring = false)
	{
		if (runtimeData.user != null)
		{
			runtimeData.user.userStars.Clear();
			if (lines != null)
			{
				foreach (string line in lines)
				{
					string text = line;
					string[] fields = MParser.ParseToStringArray(ref text, '|');
					runtimeData.user.userStars.Add(new GameJSON.UserStars() {
						floorId = MParser.ArrayItemParseToInt(ref fields, 0),
						haveStar1 = MParser.ArrayItemParseToBool(ref fields, 1),
						haveStar2 = MParser.ArrayItemParseToBool(ref fields, 2),
						haveStar3 = MParser.ArrayItemParseToBool(ref fields, 3),
						achievementUnlock = MParser.ArrayItemParseToBool(ref fields, 4),
					});
				}
			}
		}
		_WriteJson("RUNTIME_DATA_FLOOR_STARS_DATA", lines ?? new string[0], restoring);
	}

	/// <summary>
	/// The login reply's data, kept whole (runtimeLoginData); its budo tournament's state goes to BudoBattleManager, its
	/// party event's to SetPartyModeBasic.
	/// </summary>
	public static void SetData(GameJSON.Login.Data data, bool restoring = false)
	{
		runtimeData.runtimeLoginData = data ?? new GameJSON.Login.Data();
		runtimeData.collectedWallpaper = new List<int>(runtimeData.runtimeLoginData.collectedWallpaper ?? new int[0]);
		BudoBattleManager.GetInstance().SetBudoLoginInfo(runtimeData.runtimeLoginData.budoBattle);
		if (runtimeData.runtimeLoginData.partyMode != null) SetPartyModeBasic(runtimeData.runtimeLoginData.partyMode, restoring);
		_WriteJson("API_DATA_JSON", runtimeData.runtimeLoginData, restoring);
	}

	/// <summary>
	/// The data download's enhancements: the inventory-move lines.
	/// </summary>
	public static void SetGameData(GameJSON.GameData gameData, bool restoring = false)
	{
		runtimeData.inventoryMoveData = new List<string>();
		if (gameData != null && gameData.data != null && gameData.data.inventoryMove != null)
		{
			runtimeData.inventoryMoveData.AddRange(gameData.data.inventoryMove);
		}
		_WriteJson("API_DATA_GAME_DATA_ENHANCE", gameData ?? new GameJSON.GameData(), restoring);
	}

	public static void SetLimitations(GameJSON.Login.Data.Limitations limitations, bool restoring = false)
	{
		runtimeData.limitations = limitations ?? new GameJSON.Login.Data.Limitations();
		_WriteJson("API_DATA_USER_LIMITATIONS", runtimeData.limitations, restoring);
	}

	public static void SetGamePlayDungeonWayPointData(List<int> wayPoints, bool restoring = false)
	{
		runtimeData.dungeonWayPoints = wayPoints == null ? new List<int>() : new List<int>(wayPoints);
		if (!restoring)
		{
			GameStateManager.Write("GAMEPLAY_DATA_DUNGEON_WAYPOINT", GameStateManager.IntListToString(runtimeData.dungeonWayPoints));
		}
	}

	#endregion
}
