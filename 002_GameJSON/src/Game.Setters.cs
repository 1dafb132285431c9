using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Setters the request handlers call with the server's replies: the user envelope every reply
/// carries (SetUser), rewards, friends/helpers/contacts, rankings, arena, guild war, party mode,
/// multiplay and merchant data. Those GameStateManager caches write their key unless restoring.
/// </summary>
public partial class Game
{
	public partial class RuntimeData
	{
		public List<Helper> guildWarHelpers = new List<Helper>();
		public GameJSON.ArenaFloorList arenaFloorList;
		public GameJSON.ArenaFloorList arenaDanFloorList;
		public GameJSON.ArenaFloorDetails arenaFloorDetails;
		public GameJSON.ArenaSettings arenaSettings;
		public GameJSON.GuildWarInfoData guildWarData;
		public GameJSON.GuildWarMissionItem[] guildWarMissionItems = new GameJSON.GuildWarMissionItem[0];
		public GameJSON.PlayerMissionProgress missionProgress;
		public List<string> repeatChallengeData = new List<string>();
	}

	#region User

	/// <summary>
	/// The reply's user envelope: the user's info, cards, ingredients, items, runes, essences and
	/// mission progress replace the runtime user's where the reply has them. The envelope is kept
	/// (runtimeData.userJson, merged field by field) and cached unless restoring.
	/// </summary>
	public static void SetUser(GameJSON.BaseJson json, bool restoring = false)
	{
		if (json == null) return;
		if (runtimeData.user == null) runtimeData.user = new User();
		User user = runtimeData.user;

		GameJSON.BaseJson kept = runtimeData.userJson ?? new GameJSON.BaseJson();
		GameJSON.BaseJson merged = new GameJSON.BaseJson() {
			respond = json.respond,
			errorMessage = json.errorMessage ?? string.Empty,
			user = json.user ?? kept.user,
			cards = json.cards ?? kept.cards,
			stackableMonsters = json.stackableMonsters ?? kept.stackableMonsters,
			items = json.items ?? kept.items,
			dragonList = json.dragonList ?? kept.dragonList,
			crafts = json.crafts ?? kept.crafts,
			essences = json.essences ?? kept.essences,
			missionProgress = json.missionProgress ?? kept.missionProgress,
			arenaUser = json.arenaUser ?? kept.arenaUser,
		};
		runtimeData.userJson = merged;

		if (json.user != null)
		{
			user.SetInfo(json.user);
			if (!string.IsNullOrEmpty(json.user.session))
			{
				user.session = json.user.session;
			}
			if (json.user.servertime > 0)
			{
				// How far the server's clock is ahead of this device's.
				runtimeData.serverTimeOffset = json.user.servertime - Watchdog.GetTimeStamp();
			}
		}
		user.inventory.SetCapacity(user.inventoryCapacity);
		user.runesInventory.SetCapacity(user.runesInventoryCapacity);
		user.runesEssenceInventory.SetCapacity(user.runesInventoryCapacity);   // the essences' box is the runes' size (as ExtendRuneBox sets it)

		if (json.cards != null) user.SetCards(json.cards, user.uid);
		if (json.crafts != null) user.SetRunes(json.crafts, user.uid);   // before the teams, which hold runes
		if (json.user != null && json.user.teams != null) user.SetTeams(json.user.teams);
		if (json.stackableMonsters != null) user.SetIngredients(json.stackableMonsters);
		if (json.items != null) user.SetItems(json.items);
		if (json.essences != null) user.SetRunesEssence(json.essences, user.uid);
		if (json.missionProgress != null) SetPlayerMissionProgressUpdate(json.missionProgress);

		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_USER_JSON", JsonFx.Json.JsonWriter.Serialize(merged));
		}
		UserInfoUpdated();
	}

	/// <summary>
	/// After a reply changed only the user's money or stamina in place: copies them into the kept
	/// envelope and caches it.
	/// </summary>
	public static void StoreSimpleUserData()
	{
		User user = runtimeData.user;
		GameJSON.BaseJson kept = runtimeData.userJson;
		if (user == null || kept == null) return;
		if (kept.user != null)
		{
			kept.user.coin = user.coin;
			kept.user.diamond = user.diamond;
			kept.user.currentStamina = user.currentStamina;
			kept.user.lastStaminaRecharge = Watchdog.GetTimeStamp(user.lastStaminaRecharge) + runtimeData.serverTimeOffset;   // after the stamina read: its points recovered
			kept.user.inventoryCapacity = user.inventoryCapacity;
			kept.user.runesInventoryCapacity = user.runesInventoryCapacity;
		}
		GameStateManager.Write("RUNTIME_USER_JSON", JsonFx.Json.JsonWriter.Serialize(kept));
	}

	public static bool IsNewStackableMonsterInList(int monsterId)
	{
		return runtimeData.newStackableMonsterList.Any(m => m.monsterId == monsterId);
	}

	/// <summary>
	/// Marks the stackable monsters just gained as new (one more each), so their icons show the
	/// new badge until seen.
	/// </summary>
	public static void UpdateIsNewStackableMonsters(IEnumerable<int> monsterIds)
	{
		if (monsterIds == null) return;
		foreach (int monsterId in monsterIds)
		{
			NewStackableMonster item = runtimeData.newStackableMonsterList.FirstOrDefault(m => m.monsterId == monsterId);
			if (item != null)
			{
				item.isNewCount += 1;
			}
			else
			{
				runtimeData.newStackableMonsterList.Add(new NewStackableMonster() { monsterId = monsterId, isNewCount = 1 });
			}
		}
	}

	/// <summary>
	/// Marks the cards just gained as new.
	/// </summary>
	public static void UpdateIsNewCard(int[] cardIds)
	{
		if (cardIds == null || cardIds.Length == 0) return;
		foreach (int cardId in cardIds)
		{
			runtimeData.AddNewCardList(cardId);
		}
		runtimeData.isNewCard = true;
	}

	public static void SetPlayerMissionProgressUpdate(GameJSON.PlayerMissionProgress progress)
	{
		runtimeData.missionProgress = progress;
	}

	#endregion

	#region Rewards

	public static void SetRewards(GameJSON.Reward[] rewards)
	{
		runtimeData.rewards = rewards == null ? new List<Reward>() : rewards.Select(r => new Reward(r)).ToList();
	}

	public static void SetRewards(Reward[] rewards)
	{
		runtimeData.rewards = rewards == null ? new List<Reward>() : rewards.ToList();
	}

	public static void SetRewardsHistory(GameJSON.Reward[] rewards)
	{
		runtimeData.rewardsHistory = rewards == null ? new List<Reward>() : rewards.Select(r => new Reward(r)).ToList();
	}

	#endregion

	#region Friends, helpers, contacts

	/// <summary>
	/// Users in the compact '|' form, as Helper(string) reads it.
	/// </summary>
	public static List<Helper> GetHelperList(string[] users)
	{
		List<Helper> helpers = new List<Helper>();
		if (users == null) return helpers;
		foreach (string each in users)
		{
			if (string.IsNullOrEmpty(each)) continue;
			helpers.Add(new Helper(each));
		}
		return helpers;
	}

	public static void SetFriendList(string[] users)
	{
		runtimeData.friends = GetHelperList(users);
		foreach (Helper friend in runtimeData.friends) friend.isFriend = true;   // the friend list's players are the user's friends
		if (runtimeData.user != null) runtimeData.user.totalFriends = runtimeData.friends.Count;
	}

	public static void SetUserFriendRequest(string[] users)
	{
		runtimeData.friendRequests = GetHelperList(users);
	}

	public static void SetHelperList(string[] users)
	{
		runtimeData.helpers = GetHelperList(users);
	}

	public static void SetMailContacts(string[] users)
	{
		runtimeData.mailContacts = GetHelperList(users);
	}

	public static void SetArenaHelper(GameJSON.AllUserList json)
	{
		ArenaManager.GetInstance().helpers = GetHelperList(json == null || json.data == null ? null : json.data.alluserList);
	}

	public static void SetGuildWarHelperList(GameJSON.AllUserList json)
	{
		runtimeData.guildWarHelpers = GetHelperList(json == null || json.data == null ? null : json.data.alluserList);
	}

	/// <summary>
	/// The guild's members by uid, cached unless restoring.
	/// </summary>
	public static void SetUserGuildMembers(string[] users, bool restoring = false)
	{
		runtimeData.guildMembers = new Dictionary<int, Helper>();
		foreach (Helper helper in GetHelperList(users))
		{
			helper.isSelf = runtimeData.user != null && helper.uid == runtimeData.user.uid;   // the user's own row
			runtimeData.guildMembers[helper.uid] = helper;
		}
		// the members the guild's views list (user.guild.members)
		if (runtimeData.user != null && runtimeData.user.guild != null) runtimeData.user.guild.members = runtimeData.guildMembers;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_USER_GUILD_MEMBERS", JsonFx.Json.JsonWriter.Serialize(users ?? new string[0]));
		}
	}

	#endregion

	#region Rankings

	static Dictionary<int, Floor> _ParseFloors(string[] lines)
	{
		Dictionary<int, Floor> floors = new Dictionary<int, Floor>();
		if (lines == null) return floors;
		foreach (string line in lines)
		{
			if (string.IsNullOrEmpty(line)) continue;
			GameJSON.Floor json = GameJSON.ObjectParser.ParseFloor(line);
			floors[json.floorId] = new Floor(json);
		}
		return floors;
	}

	static Dictionary<int, Stage> _ParseStages(string[] lines)
	{
		Dictionary<int, Stage> stages = new Dictionary<int, Stage>();
		if (lines == null) return stages;
		foreach (string line in lines)
		{
			if (string.IsNullOrEmpty(line)) continue;
			GameJSON.Stage json = ParseStageLine(line);
			stages[json.stageId] = new Stage(json);
		}
		return stages;
	}

	public static void SetRankingFloors(string[] lines)
	{
		runtimeData.rankingFloors = _ParseFloors(lines);
	}

	public static void SetRankingStages(string[] lines)
	{
		runtimeData.rankingStages = _ParseStages(lines);
	}

	/// <summary>
	/// Each group's name with its floors, looked up among the ranking floors (set just before).
	/// </summary>
	static List<KeyValuePair<string, List<Floor>>> _Groups(List<GameJSON.RankingList.Data.RankingGroup> groups, Dictionary<int, Floor> floors)
	{
		List<KeyValuePair<string, List<Floor>>> list = new List<KeyValuePair<string, List<Floor>>>();
		if (groups == null) return list;
		foreach (GameJSON.RankingList.Data.RankingGroup group in groups)
		{
			List<Floor> groupFloors = group.floorIds == null ? new List<Floor>()
				: group.floorIds.Where(id => floors.ContainsKey(id)).Select(id => floors[id]).ToList();
			list.Add(new KeyValuePair<string, List<Floor>>(group.groupName ?? string.Empty, groupFloors));
		}
		return list;
	}

	public static void SetRankingGroup(List<GameJSON.RankingList.Data.RankingGroup> groups)
	{
		runtimeData.rankingList = _Groups(groups, runtimeData.rankingFloors);
	}

	public static void SetCoopRankingFloors(string[] lines)
	{
		runtimeData.coopRankingFloors = _ParseFloors(lines);
	}

	public static void SetCoopRankingStages(string[] lines)
	{
		runtimeData.coopRankingStages = _ParseStages(lines);
	}

	public static void SetCoopRankingGroup(List<GameJSON.RankingList.Data.RankingGroup> groups)
	{
		runtimeData.coopRankingList = _Groups(groups, runtimeData.coopRankingFloors);
	}

	#endregion

	#region Arena

	/// <summary>
	/// The arena login reply: its arena user goes to ArenaManager; cached unless restoring.
	/// </summary>
	public static void SetArenaUser(GameJSON.ArenaLogin json, bool restoring = false)
	{
		if (json == null) return;
		if (json.arenaUser != null)
		{
			ArenaManager.GetInstance().SetArenaUser(json.arenaUser, false, true);
		}
		if (!restoring)
		{
			GameStateManager.Write("ARENA_USER_DATA", JsonFx.Json.JsonWriter.Serialize(json));
		}
	}

	public static void SetArenaUser(GameJSON.ArenaUser arenaUser)
	{
		if (arenaUser == null) return;
		ArenaManager.GetInstance().SetArenaUser(arenaUser, false, true);
	}

	// The buildings listed are the ones the arena's facility views show (ArenaManager.basicFloorList).
	public static void SetArenaFloorList(GameJSON.ArenaFloorList json)
	{
		runtimeData.arenaFloorList = json;
		ArenaManager.GetInstance().basicFloorList = _ArenaFloors(json);
	}

	public static void SetArenaDanFloorList(GameJSON.ArenaFloorList json)
	{
		runtimeData.arenaDanFloorList = json;
		ArenaManager.GetInstance().basicFloorList = _ArenaFloors(json);
	}

	static List<GameJSON.ArenaFloorBasic> _ArenaFloors(GameJSON.ArenaFloorList json)
	{
		return json == null || json.data == null || json.data.floorInfo == null ? new List<GameJSON.ArenaFloorBasic>() : json.data.floorInfo.ToList();
	}

	// The building chosen (the list's tap asked for it) is the reply's; its ranking lines (rankingList) are read by
	// no first-commit code, so rankingUserList keeps what it holds.
	public static void SetArenaFloorDetail(GameJSON.ArenaFloorDetails json)
	{
		runtimeData.arenaFloorDetails = json;
		ArenaManager.GetInstance().selectedArenaFloor = json.data.floorDetails;
		ArenaManager.GetInstance().selectedFloorPlayerInfo = json.data.playerInfo;
	}

	public static void SetArenaDefaultTeam(GameJSON.ArenaSettings json)
	{
		runtimeData.arenaSettings = json;
	}

	/// <summary>
	/// The arena floor being played (id, generation, hash), cached unless restoring.
	/// </summary>
	public static void SetArenaFloorEnterData(ArenaManager.ArenaFloorEnterObjet data, bool restoring = false)
	{
		ArenaManager.GetInstance().floorEnterDetail = data;
		if (!restoring)
		{
			GameStateManager.Write("ARENA_GAMEPLAY_DATA", JsonFx.Json.JsonWriter.Serialize(data));
		}
	}

	#endregion

	#region Guild war and warfare

	public static void SetGuildWarData(GameJSON.GuildWarUserData json)
	{
		runtimeData.guildWarData = json == null || json.data == null ? null : json.data.guildWarData;
	}

	public static void UpdateGuildWarMissionSettings(GameJSON.GuildWarMission json)
	{
		runtimeData.guildWarMissionItems = json == null || json.data == null || json.data.missionItems == null
			? new GameJSON.GuildWarMissionItem[0] : json.data.missionItems;
		runtimeData.isGuildWarMissionEnable = runtimeData.guildWarMissionItems.Length > 0;
	}

	// The guild warfare replies go to GuildWarfareManager, where the warfare screens read them.
	public static void SetGuildWarfareUser(GameJSON.GuildWarfareUser warfareUser)
	{
		GuildWarfareManager.GetInstance().warfareUser = warfareUser;
	}

	public static void SetGuildWarfareDetail(GameJSON.GuildWarfareDetail detail)
	{
		GuildWarfareManager.GetInstance().warfareDetail = detail;
	}

	public static void SetGuildWarfareInfo(GameJSON.GuildWarfareInfo json)
	{
		GuildWarfareManager.GetInstance().currEventAnnouncement = json.data.announcement ?? string.Empty;
	}

	// The reply's floorList (the group's floors) is read by no screen: the map's list stays the login's.
	public static void SetGuildWarfareFloorInfo(GameJSON.GuildWarfareFloorDetails json)
	{
		GuildWarfareManager.GetInstance().SetFloorInfos(json.data.floorInfo);
	}

	/// <summary>
	/// The guild's show rooms, one entry per room of the reply.
	/// </summary>
	public static void SetGuildShowRoom(GuildShowRoom json)
	{
		guildShowRoomList = new List<GuildShowRoom>();
		if (json == null || json.data == null || json.data.showRoom == null) return;
		foreach (GameJSON.GuildShowRoomData room in json.data.showRoom)
		{
			guildShowRoomList.Add(new GuildShowRoom() {
				roomId = room.roomId,
				roomName = room.roomName ?? string.Empty,
				roomDesc = room.roomDesc ?? string.Empty,
				items = room.itemData ?? new GameJSON.GuildShowRoomItemData[0],
			});
		}
	}

	#endregion

	#region Stage purchase, merchant, story, repeat challenge

	static List<Merchandise> _Merchandises(GameJSON.Merchandise[] list, Merchandise.MerchantType type = Merchandise.MerchantType.MERCHANT)
	{
		return list == null ? new List<Merchandise>() : list.Select(m => new Merchandise(m, type)).ToList();
	}

	public static void SetMerchandiseData(GameJSON.Merchandise[] merchandises)
	{
		runtimeData.merchandises = _Merchandises(merchandises);
	}

	public static void SetStageForPurchaseData(GameJSON.StagePurchaseList json)
	{
		// the stages on sale, which the sale's lobby lists (StageSelling_NormalMenu_15_0_View)
		runtimeData.purchaseStages = _Merchandises(json == null || json.data == null ? null : json.data.stagePurchaseList, Merchandise.MerchantType.PURCHASE_STAGE);
	}

	public static void SetStageForGuildPurchaseData(GameJSON.StagePurchaseList json)
	{
		runtimeData.guildPurchaseStages = _Merchandises(json == null || json.data == null ? null : json.data.stagePurchaseList);
	}

	public static void SetStoryLineData(StoryTimeLine json)
	{
		runtimeData.storyTimeLine = json;
	}

	public static void SetUserRepeatChallengeData(string[] records)
	{
		runtimeData.repeatChallengeData = records == null ? new List<string>() : records.ToList();
	}

	#endregion

	#region Party mode

	/// <summary>
	/// The party event's times (runtimeData.partyMode, which its screens read); its enable flag and the user's party
	/// group go to PartyModeManager.
	/// </summary>
	public static void SetPartyModeBasic(GameJSON.PartyModeBasic basic, bool restoring = false)
	{
		runtimeData.partyMode = basic ?? new GameJSON.PartyModeBasic();
		PartyModeManager.GetInstance().isServerEnabled = runtimeData.partyMode.enable != 0;
		PartyModeManager.GetInstance().partyGpId = runtimeData.partyMode.partyGpId;
		_WriteJson("PARTY_MODE_BASIC", runtimeData.partyMode, restoring);
	}

	public static void SetPartyModeInfo(GameJSON.PartyModeInfo info, bool restoring = false)
	{
		if (info != null) PartyModeManager.GetInstance().SetPartyModeInfo(info);
		_WriteJson("PARTY_MODE_INFO", info, restoring);
	}

	public static void UpdatePartyGpList(GameJSON.PartyGroupList[] list, bool restoring = false)
	{
		PartyModeManager.GetInstance().UpdatePartyModeGpList(list);
		_WriteJson("PARTY_MODE_GP_LIST", list ?? new GameJSON.PartyGroupList[0], restoring);
	}

	public static void RefreshPartyModeInfo(GameJSON.PartyModeInfo info, bool restoring = false)
	{
		if (info != null) PartyModeManager.GetInstance().RefreshPartyMode(info);
		_WriteJson("PARTY_MODE_INFO_REFRESH", info, restoring);
	}

	#endregion

	#region Multiplay

	/// <summary>
	/// One player's result of a multiplay game, "uid|gameId|name|rank|oldScore|scoreOffset|
	/// staminaCompensated|extraScore|completeTime|maxDamage|avgCombo|giveUp".
	/// </summary>
	public static RuntimeData.MultiplayUserInfo SetMultiplayerInfo(string result)
	{
		RuntimeData.MultiplayUserInfo info = new RuntimeData.MultiplayUserInfo();
		if (string.IsNullOrEmpty(result)) return info;
		string[] f = result.Split('|');
		int i = 0;
		info.uid = MParser.ArrayItemParseToInt(ref f, i++);
		info.gameId = MParser.ArrayItemParseToInt(ref f, i++);
		info.name = MParser.ArrayItemParseToString(ref f, i++);
		info.battleResult.rank = MParser.ArrayItemParseToInt(ref f, i++);
		info.battleResult.oldScore = MParser.ArrayItemParseToInt(ref f, i++);
		info.battleResult.scoreOffset = MParser.ArrayItemParseToInt(ref f, i++);
		info.battleResult.staminaCompensated = MParser.ArrayItemParseToInt(ref f, i++);
		info.battleResult.extraScore = MParser.ArrayItemParseToInt(ref f, i++);
		string text = MParser.ArrayItemParseToString(ref f, i++);
		info.battleData.completeTime = MParser.ParseToFloat(ref text);
		text = MParser.ArrayItemParseToString(ref f, i++);
		long maxDamage;
		long.TryParse(text, out maxDamage);
		info.battleData.maxDamage = maxDamage;
		text = MParser.ArrayItemParseToString(ref f, i++);
		info.battleData.avgCombo = MParser.ParseToFloat(ref text);
		info.battleData.giveUp = MParser.ArrayItemParseToBool(ref f, i++);
		return info;
	}

	public static void SetMultiplayData(GameJSON.MultiplayData data, bool restoring = false)
	{
		if (data == null) return;
		RuntimeData.MultiplayData runtime = runtimeData.multiplayData;
		runtime.currentStreak = data.currentStreak;
		runtime.maxStreak = data.maxStreak;
		runtime.rootAlertMessage = data.multiplayRootAlertMessage ?? string.Empty;
		runtime.casualModeDesc = data.casualModeDesc ?? string.Empty;
		_WriteJson("RUNTIME_DATA_MULTIPLAY_DATA", data, restoring);
	}

	static List<int> _Ints(int[] values)
	{
		return values == null ? new List<int>() : values.ToList();
	}

	public static void SetSkillLuckyDrawInfo(GameJSON.MultiplaySkillDraw draw, bool restoring = false)
	{
		RuntimeData.MultiplaySkilDrawInfo info = runtimeData.multiplaySkillDraw;
		info.ResetSkillDrawInfo();
		if (draw != null)
		{
			info.skillGp1 = _Ints(draw.skillGp1);
			info.skillGp2 = _Ints(draw.skillGp2);
			info.skillGp3 = _Ints(draw.skillGp3);
			info.skillGp4 = _Ints(draw.skillGp4);
			info.skillGp5 = _Ints(draw.skillGp5);
		}
		_WriteJson("RUNTIME_DATA_MULTIPLAY_SKILL_DRAW", draw ?? new GameJSON.MultiplaySkillDraw(), restoring);
	}

	public static void SetSkillLuckyDrawRate(GameJSON.MultiplaySkillGpRate rate, bool restoring = false)
	{
		RuntimeData.MultiplaySkillRateInfo info = runtimeData.multiplaySkillRate;
		info.ResetSkillRateInfo();
		if (rate != null)
		{
			info.skillRate1 = _Ints(rate.skillRate1);
			info.skillRate2 = _Ints(rate.skillRate2);
			info.skillRate3 = _Ints(rate.skillRate3);
			info.skillRate4 = _Ints(rate.skillRate4);
			info.skillRate5 = _Ints(rate.skillRate5);
			info.skillRate6 = _Ints(rate.skillRate6);
			info.skillRate7 = _Ints(rate.skillRate7);
			info.skillRate8 = _Ints(rate.skillRate8);
			info.skillRate9 = _Ints(rate.skillRate9);
			info.skillRate10 = _Ints(rate.skillRate10);
			info.skillRate11 = _Ints(rate.skillRate11);
		}
		_WriteJson("RUNTIME_DATA_MULTIPLAY_SKILL_RATE", rate ?? new GameJSON.MultiplaySkillGpRate(), restoring);
	}

	#endregion

	#region Helper and team for the next floor

	/// <summary>
	/// A helper in the '|' form Helper(string) reads back: uid|name|lastLogin|level|friends|
	/// capacity|attribute|helperCardId, then the card lent as a helper list's line gives it
	/// (cardId|monsterId|level|skillLevel|refineLevel): a battle resumed after a restart has it again.
	/// </summary>
	public static string HelperToString(Helper helper)
	{
		if (helper == null) return string.Empty;
		Card card = helper.helperCard;
		return string.Join("|", new string[] {
			helper.uid.ToString(),
			helper.name ?? string.Empty,
			Watchdog.GetTimeStamp(helper.lastlogin).ToString(),
			helper.level.ToString(),
			helper.totalFriends.ToString(),
			helper.friendsCapacity.ToString(),
			helper.attribute.ToString(),
			helper.helperCardId.ToString(),
		}.Concat(card == null ? new string[0] : new string[] {
			card.cardId.ToString(), card.monsterId.ToString(), card.level.ToString(), card.skillLevel.ToString(), card.refineLevel.ToString(),
		}));
	}

	/// <summary>
	/// A team in the form ObjectParser.ParseTeam reads back: the index, then one
	/// "cardId|monsterId|exp|level|skillLevel|created" per slot (empty for an empty slot).
	/// </summary>
	public static string TeamToString(Team team)
	{
		if (team == null) return string.Empty;
		List<string> fields = new List<string>() { team.index.ToString() };
		if (team.cards != null)
		{
			foreach (KeyValuePair<int, Card> pair in team.cards.OrderBy(p => p.Key))
			{
				Card c = pair.Value;
				fields.Add(c == null ? string.Empty : string.Join("|", new string[] {
					c.cardId.ToString(), c.monsterId.ToString(), c.exp.ToString(),
					c.level.ToString(), c.skillLevel.ToString(), c.created.ToString() }));
			}
		}
		return string.Join(",", fields.ToArray());
	}

	public static void SetCurrentSelectedHelper(Helper helper, bool restoring = false)
	{
		runtimeData.currentSelectedHelper = helper;
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_CURRENT_SELECTED_HELPER", HelperToString(helper));
		}
	}

	/// <summary>
	/// A helper that replaces the chosen one on the next floor (null: none). keepSelected leaves
	/// the selected helper as it is; otherwise the override also becomes the selected helper.
	/// </summary>
	public static void SetOverrideHelper(Helper helper, bool restoring = false, bool keepSelected = true)
	{
		runtimeData.overrideHelper = helper;
		if (!keepSelected && helper != null)
		{
			runtimeData.currentSelectedHelper = helper;
		}
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_OVERRIDE_HELPER", HelperToString(helper));
		}
	}

	/// <summary>
	/// A team that replaces the user's chosen team on the next floor.
	/// </summary>
	public static void SetOverrideTeam(Team team, bool restoring = false)
	{
		runtimeData.overrideTeam = team ?? new Team(0);
		if (!restoring)
		{
			GameStateManager.Write("RUNTIME_DATA_OVERRIDE_TEAM", team == null ? string.Empty : TeamToString(team));
		}
	}

	public static void ResetOverrideTeam()
	{
		runtimeData.overrideTeam = new Team(0);
		GameStateManager.Write("RUNTIME_DATA_OVERRIDE_TEAM", string.Empty);
	}

	#endregion
}
