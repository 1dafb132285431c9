// Every screen opens: after a login against the server stand-in, each screen of the view controller's
// table is switched to with ViewController as its callers do (with the state its first-commit caller prepares), and
// is shown without an exception logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Photon;
using UnityEngine;
using Xunit;

public class ViewsTests
{
	// The state a screen's first-commit caller prepares before it switches there (the caller is named in the README).
	static readonly Dictionary<ViewIndex, Func<View.ViewData>> PREPARED = new Dictionary<ViewIndex, Func<View.ViewData>>
	{
		// WorldMap_Stage (Flow.ToStage): the zone and stage chosen
		{ ViewIndex.WORLDMAP_FLOOR, () => { _Stage(); return new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_STAGE }; } },
		// Flow.EnterFloor: the floor entered, the helpers the server lists
		{ ViewIndex.WORLDMAP_HELPER_SELECTION, () => _Floor() },
		// WorldMap_HelperSelection_View.OnItemTapped: the helper chosen
		{ ViewIndex.WORLDMAP_PLAY_CONFIRM, () => { View.ViewData data = _Floor(); Game.SetCurrentSelectedHelper(_Helper()); return data; } },
		// WorldMap_PlayConfirm_View.SetupTitleBar (its title bar button): the teams and the team in play
		{ ViewIndex.TEAM_SELECTION_MULTI, () => _Teams() },
		// Team_SetTeam_View.RightPressed: the team screen's own data (the teams and the team in play)
		{ ViewIndex.RUNES_SELECTION_MULTI, () => _Teams() },
		// WorldMap_PlayConfirm_View.OnRuneTap: the teams, the team in play and the rune slot tapped
		{ ViewIndex.RUNES_SELECTION_SINGLE, () => { View.ViewData data = _Teams();
			Team team = data.paramObject<Team>("KEY_TEMPORARY_TEAM");
			data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, team.runes[0]));
			return data; } },
		// CoopPlayRoomSetting_Prefab.confirmOnclicked: the co-op room created (its joining opens the waiting room)
		{ ViewIndex.COOPPLAY_LOBBY, () => _Room() },
		// RoomSetting_Prefab.confirmOnclicked (normal mode): the multiplayer room created
		{ ViewIndex.MULTIPLAY_LOBBY, () => _Room(MPGame.GameMode.Normal) },
		// CoopPlay_Lobby_View.OnTeamTap: the room's team (the waiting room's), back to the waiting room
		{ ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI, () => { _Room();
			return new View.ViewData() { backViewIndex = ViewIndex.COOPPLAY_LOBBY }; } },
		// (no screen enters it but itself) the room's team, the slot tapped
		{ ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE, () => { _Room();
			View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.COOPPLAY_LOBBY };
			data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, MultiPlay_Lobby_View_Data.GetInstance().coopTeam.cards[0]));
			return data; } },
		// CoopPlay_NormalMenu_View.GotoCreateRoom (MPLobbyLogic.EnterCoopPlayRoomSettingView): the room to create
		{ ViewIndex.COOPPLAY_ROOMSETTING, () => { View.ViewData data = new View.ViewData();
			data.setParamObject("viewType", MPLobbyLogic.SettingView.CreateRoom);
			return data; } },
		// the normal-mode menu's friends' rooms (the menu has no class): the friends asked for (Social_FriendList_View), one
		// (the data set's Mei) in a normal-mode room as her program makes it; the lobby connected finds her room
		{ ViewIndex.WORLDMAP_ROOM, () => { _Wait(done => Game.GetFriends(friends => done(), () => { }));
			FieldInfo existing = typeof(MPLobbyLogicInternal).GetField("_existingInstance", BindingFlags.NonPublic | BindingFlags.Static);
			object own = existing.GetValue(null);
			User user = Game.runtimeData.user;
			Game.runtimeData.user = new User() { uid = Game.runtimeData.friends[0].uid, name = Game.runtimeData.friends[0].name };
			MPLobbyLogic friend = (MPLobbyLogic)Activator.CreateInstance(typeof(MPLobbyLogic), true);
			friend.Connect();
			Game.runtimeData.user = user;
			existing.SetValue(null, own);   // her lobby is no lobby of this program
			friend.CreateRoom(MPGame.GameMode.Normal, false, 1, MPGame.TeamMode.SelfTeam, MPGame.StaminaOption.Normal, false);
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && friend.GetCurrentRoom() == null; ) EngineHost.Step(0.02f);
			MPLobbyLogic.GetInstance().Disconnect();
			MPLobbyLogic.GetInstance().Connect();
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end
				&& MPLobbyLogic.GetInstance().GetFriendRoomListWithGameMode(MPGame.GameMode.Normal).Count == 0; ) EngineHost.Step(0.02f);
			friend.Disconnect();
			return null; } },
		// PartyMode_Floor_View.OnItemTapped (Flow.EnterPartyModeFloor): the party floor chosen, its helpers asked
		{ ViewIndex.PARTY_MODE_SELECT_TEAM, () => _PartyFloor() },
		// PartyMode_SelectTeam_View's helper slot tapped: the floor's helpers
		{ ViewIndex.PARTY_MODE_SELECT_HELPER, () => _PartyFloor() },
		// PartyMode_SelectTeam_View.OnTeamTap (a member's slot): the teams, the slot
		{ ViewIndex.PARTY_MODE_SELECT_SINGLE_ATTACK_TEAMMATE, () => { _PartyFloor(); return _TeamTap(); } },
		// BuDoBattle_SelectTeam_View.OnTeamTap (a member's slot, the helper's: the helpers Flow.EnterBuDoBattleFloor asked)
		{ ViewIndex.BUDO_BATTLE_SELECT_SINGLE_ATTACK_TEAMMATE, () => _TeamTap() },
		{ ViewIndex.BUDO_BATTLE_SELECT_HELPER, () => { View.ViewData data = _TeamTap();
			_Wait(done => Game.GetBudoHelperList(Game.database.floors[1].floorId, helpers => done(), () => { }));
			data.setParamObject("KEY_HELPERLIST", BudoBattleManager.GetInstance().helpers);
			return data; } },
		// BuDoBattle_Top_Bar's left button, on the budo main (whose ShouldEnterScene asked for the tournament, Game.GetBudoInfo)
		{ ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, () => { _Wait(done => Game.GetBudoInfo(done, null)); return null; } },
		// the bracket's proceed: its next opponent's floor chosen and entered (Flow.EnterBuDoBattleFloor)
		{ ViewIndex.BUDO_BATTLE_SELECT_TEAM, () => _BudoFloor() },
		// the guild gold store menu (a plain view), the guild synced (ShortcutButton)
		{ ViewIndex.GUILD_GOLDSTORE_HELPER, () => _Guild() },
		// ShareTeamAssignPopUpDialog._OnCardIconSelect: the teams and the slot tapped
		{ ViewIndex.TEAM_SELECTION_SINGLE, () => { View.ViewData data = new View.ViewData();
			List<Team> teams = Common.GetTeams();
			data.setParamObject("KEY_TEMPORARY_TEAMS", teams);
			data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, teams[Game.runtimeData.uiTeamIndex].cards[0]));
			return data; } },
		// Social_FriendMenu_View (its requests entry): the requests asked for first
		{ ViewIndex.SOCIAL_FRIENDCONFIRM, () => { _Wait(done => Game.GetFriendRequests(done)); return null; } },
		// Social_Reawrd_V17_View (its friend gift): what to do with the friend chosen
		{ ViewIndex.SOCIAL_FRIENDSELECTOR, () => { View.ViewData data = new View.ViewData();
			data.setParamObject("KEY_SELECTOR_CONTENT", new Social_FriendSelector_View.SelectorContent(string.Empty, helper => { }, () => { }));
			return data; } },
		// Social_Reawrd_V17_View.TopButtonOnTapAction: the history asked for first
		{ ViewIndex.SOCIAL_REWARD_HISTORY, () => { _Wait(done => Game.GetRewardHistory(done, null)); return null; } },
		// the shortcut menu's guild entry (ShortcutButton)
		{ ViewIndex.GUILD_MAIN, () => _Guild() },
		{ ViewIndex.GUILD_SEARCH_SETTING, () => _Guild() },
		// Guild_Main_View's buttons
		{ ViewIndex.GUILD_MEMBER_LIST, () => _GuildMembers() },
		// Guild_MemberList_View (its red reward button): the members asked for there
		{ ViewIndex.GUILD_MEMBER_REDREWARD_LIST, () => _GuildMembers() },
		{ ViewIndex.GUILD_CHANGE_NAME, () => _Guild() },
		{ ViewIndex.GUILD_EDIT_DESCRIPTION, () => _Guild() },
		{ ViewIndex.GUILD_EDIT_ANNOUNCEMENT, () => { _Guild(); View.ViewData data = new View.ViewData(); data.setParamInt(Guild_Main_View.GUILDANNOUNCEMENTKEY, 0); return data; } },
		// the guild's stages for sale asked for, as the screen asks again after a purchase (no screen switches there)
		{ ViewIndex.GUILD_GOLDSTORE_STAGE, () => { _Guild(); _Wait(done => Game.GetGuildStagePurchaseList(done, null)); return null; } },
		// the merchant's menu: its goods asked for first
		{ ViewIndex.SHOP_SOUL_MENU, () => { _Wait(done => Game.GetMerchandiseList(done, null)); return null; } },
		// Arena_CombatReward_View (the arena shop's goods asked for, Game.GetArenaMerchantList): the goods chosen
		{ ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE, () => { View.ViewData data = _Arena(done => Game.GetArenaMerchantList(done, null));
			Game.runtimeData.selectedMerchandise = ArenaManager.GetInstance().arenaMerchant[0];
			data.setParamInt("ShopMode", 1);
			return data; } },
		// Arena_Menu_View's buttons, after ArenaManager.EnterArenaMainView signed in to the arena: what each asks for first
		{ ViewIndex.ARENA_FACILITY_LIST, () => _Arena(done => ArenaManager.GetInstance().GetFloorBasicList(done, null)) },
		{ ViewIndex.ARENA_SETTING, () => _Arena(done => Game.ArenaSettingPage(done, null)) },
		{ ViewIndex.ARENA_DEFENSE_FACILITY_LIST, () => _Arena(done => ArenaManager.GetInstance().GetFloorBasicList(done, null, true)) },
		{ ViewIndex.ARENA_LAST_SEASON, () => _Arena(done => Game.ArenaRewardList(done, null)) },
		{ ViewIndex.ARENA_CURRENT_SEASON, () => _Arena(done => Game.ArenaRewardList(done, null)) },
		// MenuTitleBarButton.SetArenaHomeBtn's upgrade button (arena level 10 in the dan challenge window: the server's
		// "arenaUsers" line for the user, cleared once read): the dan buildings asked for
		{ ViewIndex.ARENA_DAN_FACILITY_LIST, () => { _server.SetData("arenaUsers", Game.runtimeData.user.uid + "|10|2700|0|0|1|0|1924992000");
			View.ViewData data = _Arena(done => Game.ArenaGetDanFloors(done, null));
			_server.SetData("arenaUsers");
			return data; } },
		// the guild's warfare button (MenuTitleBar.EnableGoGuildWarfareAction): the warfare login, then the map; its list
		// button; a group's land (GuildWarfare_Map_View.GoToWarfare): the group's floors asked for; a floor of the land
		// (GuildWarfare_Floor_View.OnItemTapped, Flow.EnterGuildWarfareFloor); the team screen's OnTeamTap (helper, member)
		{ ViewIndex.GUILD_WARFARE_MAP, () => _Warfare() },
		{ ViewIndex.GUILD_WARFARE_INFO, () => _Warfare() },
		{ ViewIndex.GUILD_WARFARE_FLOOR, () => { _Warfare(); GuildWarfareManager.GetInstance().selectedGuildWarfareGroup = 1;
			_Wait(done => Game.GuildWarfareFloorInfo(1, done, null)); return null; } },
		{ ViewIndex.GUILD_WARFARE_SELECT_TEAM, () => _WarfareFloor() },
		{ ViewIndex.GUILD_WARFARE_SELECT_HELPER, () => { _WarfareFloor(); View.ViewData data = new View.ViewData();
			data.setParamObject("KEY_TEMPORARY_TEAMS", Common.GetTeams());
			data.setParamObject("KEY_HELPERLIST", GuildWarfareManager.GetInstance().helpers);
			return data; } },
		{ ViewIndex.GUILD_WARFARE_SELECT_SINGLE_ATTACK_TEAMMATE, () => { _WarfareFloor(); return _TeamTap(); } },
		// Flow.EnterAnrenaFloor: the arena's helpers asked for, then the team screen's helper button
		{ ViewIndex.ARENA_SELECT_HELPER, () => { View.ViewData data = _Arena(done => ArenaManager.GetInstance().GetArenaHelper(done, null));
			data.backViewIndex = ViewIndex.ARENA_SELECT_TEAM;
			return data; } },
		// the offline mode (OfflineMode_Main_View.ShouldEnterScene inits its manager): the main screen's stage bar opens
		// the day's floors, its sorting options a group's records, a record row (its OnItemTapped) the floor's record, the
		// one a won offline floor keeps (OfflineModeManager.GetFloorClearData, UpdateFloorScoreRecord: no battle calls them yet)
		{ ViewIndex.OFFLINE_MODE_FLOOR_LIST, () => _Offline(0) },
		{ ViewIndex.OFFLINE_MODE_FLOOR_RECORD_LIST, () => _Offline(1) },
		{ ViewIndex.OFFLINE_MODE_FLOOR_RECORD, () => { _Offline(1);
			Floor floor = Game.database.floors[OfflineModeManager.GetInstance().floorIds[0]];
			OfflineModeManager.GetInstance().selectedPartyModeFloorId = floor.floorId;
			OfflineModeManager.GetInstance().selectedOfflineModeFloor = floor;
			OfflineModeManager.GetInstance().GetFloorClearData();
			OfflineModeManager.GetInstance().UpdateFloorScoreRecord();
			View.ViewData data = new View.ViewData();
			data.setParamInt("Selected_Session_Id", 1);
			return data; } },
		// the inventory list's sell and convert buttons (Inventory_Inventory_View), with the cards a draw gave
		{ ViewIndex.INVENTORY_SELL, () => { _Drawn(); return null; } },
		{ ViewIndex.INVENTORY_CONVERT_INGREDIENT, () => { _Drawn(); return new View.ViewData() { backViewIndex = ViewIndex.INVENTORY_TAB_LIST }; } },
		// a reward's draw (Social_Reawrd_V17_View: the collected monsters kept, the reward claimed, its cards drawn) plays
		// on the draw screen, whose effect shows several cards on the result screen (DrawCardEffect2)
		{ ViewIndex.DRAWCARD_FRIEND_DRAW, () => _Draw() },
		{ ViewIndex.SHOP_DRAWCARDS_RESULT, () => _Draw() },
		// WorldMap_Floor_View's record option: the floor's re-challenge records asked for (Game.ReChallengeRecord)
		{ ViewIndex.WORLDMAP_FLOOR_RECORD, () => { _Stage();
			Floor floor = Game.database.floors[1];
			List<RankingRecord> records = new List<RankingRecord>();
			_Wait(done => Game.ReChallengeRecord(floor.floorId, () => {
				foreach (GameJSON.RankingRecord record in floor.rechallengeRecordList.data.record) records.Add(new RankingRecord(record, true));
				done(); }, () => { }));
			View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_FLOOR };
			data.setParamObject("KEY_RECHALLENGE_RECORD", records);
			data.setParamObject("KEY_FLOOR", new RankingFloor(floor));
			return data; } },
		// CoopPlay_RankingFloor_View: a co-op floor chosen (the screen asks its ranking, ranking/records)
		{ ViewIndex.COOPPLAY_RANKINGLIST, () => { View.ViewData data = new View.ViewData();
			data.setParamObject("KEY_FLOOR", new RankingFloor(Game.database.floors[1]));
			return data; } },
		// Arena_FacilityList_View's building tapped: the regular arena's, its details asked for, back to the list
		{ ViewIndex.ARENA_FACILITY_DETAIL, () => { View.ViewData data = _Arena(done => ArenaManager.GetInstance().GetFloorBasicList(done, null));
			ArenaManager.GetInstance().selectedArenaType = Stage.Type.ARENA;
			_Wait(done => ArenaManager.GetInstance().GetFloorDetails(ArenaManager.GetInstance().basicFloorList[0].arenaId, done));
			data.backViewIndex = ViewIndex.ARENA_FACILITY_LIST;
			return data; } },
		// Arena_DefenseFacilityList_View's building tapped; the detail's team setting button; the setting's slot tapped
		// (_OnCardIconSelect) and whole team button (ChangeWholeTeamButtonOnTapAction: a copy of the team edited)
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL, () => _Defense(ViewIndex.ARENA_DEFENSE_FACILITY_LIST) },
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING, () => _Defense(ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL) },
		{ ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE, () => { View.ViewData data = _Defense(0);
			data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, ArenaManager.GetInstance().tempSelfDefenseTeam[0]));
			return data; } },
		{ ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE, () => { View.ViewData data = _Defense(0);
			data.setParamObject(ArenaManager.KEY_MANAGE_DEFENSE_TEAM, (Card[])ArenaManager.GetInstance().tempSelfDefenseTeam.Clone());
			return data; } },
		// Arena_PastRecord_View.OnItemTapped (last season's list asked for by the records' tab): the record's players asked for
		{ ViewIndex.ARENA_PAST_RECORD_DETAIL, () => { View.ViewData data = _Arena(done => Game.GetArenaRankingHistory(done, null));
			GameJSON.ArenaRanking ranking = ArenaManager.GetInstance().rankHistoryList[0];
			_Wait(done => Game.GetArenaRankingHistoryDetail(ranking.arenaId, ranking.generation, done, null));
			data.backViewIndex = ViewIndex.ARENA_PAST_RECORD;
			data.setParamObject(ArenaManager.KEY_ARENA_RANKING, ranking);
			return data; } },
		// Arena_CurrentRecord_View.OnItemTapped (the list Arena_Menu_View's records button asked for): the building's players
		{ ViewIndex.ARENA_CURRENT_RECORD_DETAIL, () => { View.ViewData data = _Arena(done => Game.GetArenaCurrentRankingList(done, null));
			GameJSON.ArenaRanking ranking = ArenaManager.GetInstance().rankNowList[0];
			_Wait(done => Game.GetArenaCurrentRankingDetail(ranking.arenaId, ranking.generation, done, null));
			data.backViewIndex = ViewIndex.ARENA_CURRENT_RECORD;
			data.setParamObject(ArenaManager.KEY_ARENA_RANKING, ranking);
			return data; } },
		// the runes list's rune chosen (RUNES_TAB_LIST has no class: the user's essence-crafted rune, as its option would);
		// the embed screen's empty slot tapped (EssenceEmbedSlot.SetupEmpty): the slot and its rarity
		{ ViewIndex.RUNE_EMBED, () => { _EmbedRune(); return null; } },
		{ ViewIndex.RUNE_EMBED_SELECTION, () => { _EmbedRune();
			ViewController.SwitchView(ViewIndex.RUNE_EMBED);
			for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.RUNE_EMBED); ) EngineHost.Step(0.02f);
			((Rune_Embed_View)ViewController.currentView).essenceEmbedSlots[0].slot_Btn.onTap();
			for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.RUNE_EMBED_SELECTION); ) EngineHost.Step(0.02f);
			return null; } },
		// the tutorial's shop step (WorldMap_GamePlayResult_Actions) switches to the patcher while the patch is not done (the
		// test took it at the boot): the patcher takes it and goes on to the world map once it is done
		{ ViewIndex.PATCHER, () => { for (int frame = 0; frame < 100 && ResourcesManager.PatchManager.onFinish != null; frame++)
				EngineHost.Step(0.02f);   // the boot's patch over (its end runs on a game-time timer, however slow the machine)
			ResourcesManager.PatchManager.SwitchStatus(ResourcesManager.PatchManager.Status.IDLE);
			return null; } },
		{ ViewIndex.WORLDMAP_WORLD_MAP, () => { for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end
			&& (ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE || !_Shown(ViewIndex.WORLDMAP_WORLD_MAP)); ) EngineHost.Step(0.02f);
			return null; } },
		// the upgrade screen's merge (INVENTORY_UPGRADE, no class of its own) on the card the inventory's upgrade option chose;
		// its animation goes on to the result once it is over (PowerUpEffect)
		{ ViewIndex.INVENTORY_UPGRADE_ANIM, () => _Upgrade() },
		// the evolve screen's evolve (INVENTORY_EVOLVE, no class of its own) on the card the inventory's evolution option
		// chose; its card view, the evolved card shown, tapped away goes on to the inventory
		{ ViewIndex.INVENTORY_EVOLVE_ANIM, () => _Evolve() },
		{ ViewIndex.INVENTORY_TAB_LIST, () => { CardView card = null;
			for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && ViewController.currentView != null
				&& ViewController.currentView.viewIdentifier == ViewIndex.INVENTORY_EVOLVE_ANIM
				&& ((card = (CardView)UnityEngine.Object.FindObjectOfType(typeof(CardView))) == null || !card.tapDetection.gameObject.activeSelf); ) EngineHost.Step(0.02f);
			if (card != null) card.tapDetection.Tap();
			return null; } },
		{ ViewIndex.INVENTORY_UPGRADE_RESULT, () => { for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end
			&& !_Shown(ViewIndex.INVENTORY_UPGRADE_RESULT); ) EngineHost.Step(0.02f);
			return _Shown(ViewIndex.INVENTORY_UPGRADE_RESULT) ? ViewController.currentView.viewData : null; } },   // the data it passed on
		// the arena team screen's slot tapped (ARENA_SELECT_TEAM, no class of its own: as the other team screens' OnTeamTap)
		{ ViewIndex.ARENA_SELECT_SINGLE_ATTACK_TEAMMATE, () => { View.ViewData data = _TeamTap(); data.backViewIndex = ViewIndex.ARENA_SELECT_TEAM; return data; } },
		// the screens a new user is refused: ShortcutButton's stage sale entry asks for the stages on sale
		// (Game.GetPurchaseStageList), in the sale's window (runtimeData.purchaseStage: no reply carries a GameJSON.StagePurchase)
		{ ViewIndex.STAGESELLING_LOBBY_15_0, () => { Game.runtimeData.purchaseStage = new Game.PurchaseStage(new GameJSON.StagePurchase()
			{ startTime = Common.getTimeStamp() - 3600, endTime = Common.getTimeStamp() + 3600 });
			_Wait(done => Game.GetPurchaseStageList(done, null));
			return new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP }; } },
		// MPGameLogic's floor end (Game.ClearCurrentFloor): the floor's closing stories (none: nothing fills floorCompleteAVGs)
		// and what follows them (the caller's goes on to WORLDMAP_GAME_PLAY_RESULT, which needs a battle's result)
		{ ViewIndex.WORLDMAP_AVG, () => { View.ViewData data = new View.ViewData();
			data.setParamObject(WorldMap_AVG_View.KEY_AVG_LIST, Game.runtimeData.floorCompleteAVGs);
			data.setParamObject(WorldMap_AVG_View.KEY_AVG_ON_COMPLETE_ACTION, (Action)(() => { }));
			return data; } },
		// (no screen enters it but itself, with a sub menu: the preferences main menu has no class) a menu of the config
		// reply's form (GameJSON.Config.menuItems, which nothing keeps)
		{ ViewIndex.PREFERENCES_GENERIC_MENU, () => { View.ViewData data = new View.ViewData();
			data.setParamObject(Preferences_GenericMenu_View.KEY_MENUITEMS, new PreferenceMenuItem(new GameJSON.Config.MenuItem() { name = "Help",
				subMenu = new List<GameJSON.Config.MenuItem>() { new GameJSON.Config.MenuItem() { name = "FAQ", url = "http://127.0.0.1/" } } }));
			return data; } },
		// a battle in play (_Battle), last (IN_BATTLE): the retry's purchase (Labyrinth.PromptPurchase, GameMenuLayer.PromptDiamond:
		// the store's options asked for), the battle's menu button (Labyrinth.CallMenuFunction, GameMenuLayer.Show), the last
		// wave won (Labyrinth.Victory: "floor/complete", then the battle left for the result, which the program switches to)
		{ ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, () => { _Battle();
			Game.AttachIAPEvents();   // the test's Game was made before the boot's new world: its billing is started again in this one
			EngineHost.Step(0.02f);
			_Wait(done => Game.GetPurchaseOptions(done, null, null));
			return null; } },
		{ ViewIndex.OVERLAY_GAMEPLAY_MAINMENU, () => _Battle() },
		{ ViewIndex.WORLDMAP_GAME_PLAY_RESULT, () => { _Battle(); Labyrinth.instance.Victory();
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !_Shown(ViewIndex.WORLDMAP_GAME_PLAY_RESULT); ) EngineHost.Step(0.02f);
			return null; } },
	};

	static readonly ViewIndex[] IN_BATTLE = { ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, ViewIndex.OVERLAY_GAMEPLAY_MAINMENU, ViewIndex.WORLDMAP_GAME_PLAY_RESULT };

	// floor 1 entered from the play-confirm's button (MENU_21: "floor/enter", the GamePlay scene), as BattleStartTests does,
	// until its first wave stands; once (the result's win leaves it)
	static View.ViewData _Battle()
	{
		if (Labyrinth.instance != null) return null;
		Labyrinth.BattleZoneEnemy.Clear();   // a battle test's battle left in the battle's static lists (as RoundTests)
		Labyrinth.LevelPlayerMonster.Clear();
		Labyrinth.isDuringBattlePhase = false;
		OfflineModeManager.GetInstance().isOfflineMode = false;   // the offline screens' mode (nothing in the program leaves it)
		View.ViewData data = _Floor();
		data.backViewIndex = ViewIndex.WORLDMAP_HELPER_SELECTION;
		Game.SetCurrentSelectedHelper(_Helper());
		ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, null, data);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !_Shown(ViewIndex.WORLDMAP_PLAY_CONFIRM); ) EngineHost.Step(0.02f);
		Program.Command("tap MENU_21", _ => { });
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (Labyrinth.BattleZoneEnemy.Count == 0 || !Labyrinth.isDuringBattlePhase); ) EngineHost.Step(0.02f);
		Assert.True(Labyrinth.isDuringBattlePhase);
		return null;
	}

	static LocalGameServer _server;

	// a building the user is master of (a new user is of none: the test's line beside another master's), its details asked
	// for as its master (Arena_DefenseFacilityList_View's tap), its defenders read back; the setting's Setup starts the
	// team edited from them
	static View.ViewData _Defense(ViewIndex back)
	{
		_server.SetData("arenaFloors", "1|9001|Rin|5|1|40000|50000|1924992000|1:10,5:10,9:10,1:10,5:10",
			"3|" + Game.runtimeData.user.uid + "|" + Game.runtimeData.user.name + "|1|1|50000|50000|1924992000|1:1,5:1,9:1,1:1,5:1");
		View.ViewData data = _Arena(done => ArenaManager.GetInstance().GetFloorBasicList(done, null, true));
		_Wait(done => ArenaManager.GetInstance().GetFloorDetails(ArenaManager.GetInstance().basicFloorList[0].arenaId, done, null, true));
		ArenaManager.GetInstance().GetSelectedSelfDefenseTeam();
		ArenaManager.GetInstance().ResetTempSelfDefenseTeam();
		data.backViewIndex = back;
		return data;
	}

	// runs a call of the game until it answers (as a caller waits for it before it switches)
	static void _Wait(Action<Action> call)
	{
		bool done = false;
		API.last_request_url = string.Empty;   // a player's taps are seconds apart: API refuses a call repeated within the second
		call(() => done = true);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done; ) EngineHost.Step(0.02f);
		Assert.True(done);
	}

	// the shortcut menu syncs the user, a member of the server's guild from the start (LocalGameServer.Guild.cs)
	static View.ViewData _Guild()
	{
		_Wait(done => Game.SyncUserInfo(done));
		return null;
	}

	static View.ViewData _GuildMembers()
	{
		_Guild();
		_Wait(done => Game.GuildSystem.GetMemberList(done, null));
		return null;
	}

	static View.ViewData _Warfare()
	{
		_Guild();
		_Wait(done => GuildWarfareManager.GetInstance().GetGuildWarfareLogin(done));
		return null;
	}

	// the first floor of the blue land (group 1, the data set's guildWarfareFloors) chosen and entered, its helpers asked
	static View.ViewData _WarfareFloor()
	{
		_Warfare();
		GuildWarfareManager manager = GuildWarfareManager.GetInstance();
		manager.selectedGuildWarfareGroup = 1;
		manager.selectedGuildWarfareFloorId = manager.GetFloorWithSelectedArea(1)[0].id;
		Floor floor = manager.GetSelectedFloor();
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		_Wait(done => manager.GetGuildWarfareHelper(list => done()));
		View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.GUILD_WARFARE_FLOOR };
		data.setParamObject("KEY_HELPERLIST", manager.helpers);
		return data;
	}

	static View.ViewData _Arena(Action<Action> call)
	{
		_Wait(done => Game.ArenaUserLogin(done, null));
		_Wait(call);
		return new View.ViewData() { backViewIndex = ViewIndex.ARENA_MENU };
	}

	static void _Stage()
	{
		Game.SetCurrentZone(1);
		Game.SetCurrentStage(Game.database.stages[1]);
	}

	static View.ViewData _Floor()
	{
		Floor floor = Game.database.floors[1];
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_FLOOR };
		data.setParamObject("KEY_HELPERLIST", new List<Helper>() { _Helper() });
		return data;
	}

	static View.ViewData _Teams()
	{
		View.ViewData data = _Floor();
		Game.SetCurrentSelectedHelper(_Helper());
		List<Team> teams = Common.GetTeams();
		data.setParamObject("KEY_TEMPORARY_TEAMS", teams);
		data.setParamObject("KEY_TEMPORARY_TEAM", teams[Game.runtimeData.uiTeamIndex]);
		data.backViewIndex = ViewIndex.WORLDMAP_PLAY_CONFIRM;
		return data;
	}

	// the co-op room (or a multiplayer one), created from the room setting screen (its confirm); joining it opens the
	// waiting room (MPLobbyLogic.OnJoinedWaitingRoom); a room of the other kind is left first, as its lobby's back does
	static View.ViewData _Room(MPGame.GameMode mode = MPGame.GameMode.Coop2Players)
	{
		MPLobbyLogic lobby = MPLobbyLogic.GetInstance();
		bool coop = mode == MPGame.GameMode.Coop2Players;
		if (lobby.GetCurrentRoom() != null && lobby.GetCurrentRoom().gameMode == mode) return null;
		if (lobby.GetCurrentRoom() != null) MultiPlay_Lobby_View_Data.GetInstance().LeaveMultiPlayUI();
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && lobby.GetCurrentRoom() != null; ) EngineHost.Step(0.02f);
		View.ViewData data = new View.ViewData();
		data.setParamObject("viewType", MPLobbyLogic.SettingView.CreateRoom);
		ViewController.SwitchView(coop ? ViewIndex.COOPPLAY_ROOMSETTING : ViewIndex.MULTIPLAY_ROOMSETTING, data);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !_Shown(coop ? ViewIndex.COOPPLAY_ROOMSETTING : ViewIndex.MULTIPLAY_ROOMSETTING); ) EngineHost.Step(0.02f);
		lobby.CreateRoom(mode, true, 1, coop ? MPGame.TeamMode.CoopSplit : MPGame.TeamMode.SelfTeam, MPGame.StaminaOption.Normal, !coop);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !_Shown(coop ? ViewIndex.COOPPLAY_LOBBY : ViewIndex.MULTIPLAY_LOBBY); ) EngineHost.Step(0.02f);
		Assert.NotNull(lobby.GetCurrentRoom());
		if (!coop) Assert.Equal(3, ((MultiPlay_Lobby_View)ViewController.currentView).miniPlayerInfoPanels.Count);   // the others' seats of four
		return null;
	}

	// the party floor chosen (PartyMode_Floor_View.OnItemTapped) and entered (Flow.EnterPartyModeFloor): its helpers asked
	static View.ViewData _PartyFloor()
	{
		Floor floor = PartyModeManager.GetInstance().GetFloorList().Values.First();
		PartyModeManager.GetInstance().selectedPartyModeFloorId = floor.floorId;
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		List<Helper> helpers = null;
		_Wait(done => Game.GetHelperList(floor.floorId, list => { helpers = list; done(); }, () => { }));
		PartyModeManager.GetInstance().helpers = helpers;
		View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.PARTY_MODE_FLOOR_SELECT };
		data.setParamObject("KEY_HELPERLIST", helpers);
		return data;
	}

	// the bracket's next opponent (its one other slot) chosen (BuDoBattle_Tournament_Bracket_View.WaitforAnimBeforeProceed) and
	// its floor entered (Flow.EnterBuDoBattleFloor): the helpers asked
	static View.ViewData _BudoFloor()
	{
		BudoBattleManager manager = BudoBattleManager.GetInstance();
		_Wait(done => Game.GetBudoInfo(done, null));
		manager.selectedBudoBattleFloorId = manager.GetBudoFloorInfo()[1].floorId;
		Floor floor = manager.GetSelectedFloor();
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		_Wait(done => Game.GetBudoHelperList(floor.floorId, helpers => done(), () => { }));
		View.ViewData data = new View.ViewData() { backViewIndex = ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET };
		data.setParamObject("KEY_HELPERLIST", manager.helpers);
		return data;
	}

	// a team screen's OnTeamTap on its leader's slot: the teams, the slot, whether it holds the team's last card
	static View.ViewData _TeamTap()
	{
		View.ViewData data = new View.ViewData();
		List<Team> teams = Common.GetTeams();
		Team team = teams[Game.runtimeData.uiTeamIndex];
		data.setParamObject("KEY_TEMPORARY_TEAMS", teams);
		data.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, team.cards[0]));
		data.setParamObject("KEY_LAST_OF_TEAM", team.cards[0] != null && team.count < 2);
		return data;
	}

	// the offline mode's main screen inits its manager (its groups of floors); stage 1602 is the one its bar shows
	static View.ViewData _Offline(int group)
	{
		OfflineModeManager.GetInstance().Init();
		Game.SetCurrentStage(Game.database.stages[1602]);
		View.ViewData data = new View.ViewData();
		data.setParamInt("Selected_Floor_GpId", group);
		return data;
	}

	// a draw's reply carries the user's cards (Game.LuckyDraw gives them to Game.SetUser): the login's and two drawn
	static List<int> _Drawn()
	{
		if (Game.runtimeData.user.inventory.cards.Count < 3)
			Game.SetUser(new GameJSON.BaseJson() { respond = 1, cards = Game.runtimeData.userJson.cards.Concat(new[] { "2|9|0|1|1|0", "3|101|0|1|1|0" }).ToArray() });
		return new List<int>() { 2, 3 };
	}

	// the inventory's upgrade option (Inventory_Inventory_View.PopUpOverlay) on the user's first card, a card fed to it
	// (the materials' screen has no class) and the card's figures kept before the merge (UpgradeCardInformation); the
	// merge's reply carries the user's cards (Game.SetUser): the material gone, the card with the material's merge exp
	static View.ViewData _Upgrade()
	{
		_Drawn();
		string[] cards = Game.runtimeData.userJson.cards;
		Game.SetUser(new GameJSON.BaseJson() { respond = 1, cards = cards.Concat(new[] { "4|101|0|1|1|0" }).ToArray() });
		Card card = Game.runtimeData.user.inventory.GetCard(1);
		Game.runtimeData.monsterUpgradeTarget = card;
		Game.ResetMonsterUpgradeChildren();
		Card material = Game.runtimeData.monsterUpgradeChildrens[0] = Game.runtimeData.user.inventory.GetCard(4);
		Game.runtimeData.updradeCardInformation = new UpgradeCardInformation(card);
		string[] merged = (string[])cards.Clone();
		string[] fields = merged[0].Split('|');
		fields[2] = (card.exp + material.mergeExp).ToString();
		merged[0] = string.Join("|", fields);
		Game.SetUser(new GameJSON.BaseJson() { respond = 1, cards = merged });
		View.ViewData data = new View.ViewData();
		data.setParamInt("NEXT_SELECTION_VIEW", (int)ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW);   // the materials' screen to go back to
		return data;
	}

	// the inventory's evolution option (Inventory_Inventory_View.PopUpOverlay) on a card that evolves (the data set's
	// monster 102: into 103 with a 101) and its material chosen (the evolve screen's); the evolve's reply carries the
	// user's cards (Game.SetUser): the card evolved, the material gone
	static View.ViewData _Evolve()
	{
		_Drawn();
		string[] cards = Game.runtimeData.userJson.cards;
		Game.SetUser(new GameJSON.BaseJson() { respond = 1, cards = cards.Concat(new[] { "5|102|0|1|1|0", "6|101|0|1|1|0" }).ToArray() });
		Game.runtimeData.monsterEvolveTarget = Game.runtimeData.user.inventory.GetCard(5);
		Game.ResetMonsterUpgradeChildren();
		Game.runtimeData.monsterEvolveSacrificesList.Add("6");
		Game.SetUser(new GameJSON.BaseJson() { respond = 1, cards = cards.Concat(new[] { "5|103|0|1|1|0" }).ToArray() });
		return null;
	}

	static View.ViewData _Draw()
	{
		View.ViewData data = new View.ViewData();
		Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();
		data.setParamObject("KEY_LUCKYDRAW_OBJECT", new Luckydraw(TOS.DrawMachineType.DIAMOND, _Drawn(), null, 0, 0, ViewIndex.SOCIAL_REWARD_V17_LIST, false, Game.runtimeData.drawMachineEffectType, false));
		return data;
	}

	static void _EmbedRune()
	{
		Game.runtimeData.selectedToBeEmbedRune = Game.runtimeData.user.runesInventory.runes.Values.First(rune => rune.isEmbedRune);
	}

	static Helper _Helper()
	{
		return new Helper() { helperCard = Game.runtimeData.user.helperCard };
	}

	[Fact]
	public void EveryScreenOpensAfterTheLogin()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		List<string> failed = new List<string>();
		using (LocalGameServer server = LocalGameServer.Start())
		using (LocalPhotonServer photon = LocalPhotonServer.Start())   // the co-op screens' room
		{
			_server = server;
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Environment.SetEnvironmentVariable(LocalPhotonServer.AddressVariable, photon.Address);
			Console.SetError(logged);
			try
			{
				BootLoader.missionCompleted = false;
				ResourcesManager.PatchManager.Reset();
				Game.Destory();
				Program.Boot();
				Program.Run(3, _ => { });
				PopUpDialog.instance.GetComponentsInChildren<SingleButton>()[0].Tap();   // storage access: the patch (the levels' tables) comes
				for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; ) EngineHost.Step(1f / 60f);
				_Wait(done => Game.Login(done));
				List<ViewIndex> order = new List<ViewIndex>(PRIORITY);
				foreach (ViewIndex index in ViewPrefabs.paths.Keys)
					if (!order.Contains(index) && Array.IndexOf(IN_BATTLE, index) < 0) order.Add(index);
				order.AddRange(IN_BATTLE);
				foreach (ViewIndex index in order)
				{
					int from = logged.GetStringBuilder().Length;
					Func<View.ViewData> prepare;
					ViewController.SwitchView(index, null, PREPARED.TryGetValue(index, out prepare) ? prepare() : null);
					// in real time: leaving a screen may wait for a reply (the party and budo team screens save the teams)
					for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(index); ) EngineHost.Step(0.02f);
					string text = logged.ToString().Substring(from);
					if (!_Shown(index) || text.Contains("Exception"))
					{
						failed.Add(index + (_Shown(index) ? " shown" : " not shown (" + ViewController.switchFlowStep + ")") + "\n" + text.Substring(0, Math.Min(text.Length, 1500)));
						_Reset();
					}
				}
			}
			finally
			{
				Console.SetError(stderr);
				ResourcesManager.PatchManager.Reset();   // the next test's start finds no patch taken, as a fresh start does
				typeof(OfflineModeManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);   // nor the offline mode
				_server = null;
				Game.runtimeData.purchaseStage = new Game.PurchaseStage();   // nor a stage sale's window
				typeof(GuildWarfareManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				// nor the budo tournament (the login's flags, the bracket, the floor chosen)
				typeof(BudoBattleManager).GetField("myInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				MPLobbyLogic.GetInstance().Disconnect();
				Environment.SetEnvironmentVariable(LocalPhotonServer.AddressVariable, null);
			}
		}
		Assert.True(failed.Count == 0, string.Join("\n=====\n", failed));
	}

	// a user in no guild (the data set's guilds taken away) opens the offline mode: its main screen's stage bar
	// (OfflineMode_Main_View.Setup) opens the day's floors
	[Fact]
	public void OfflineModeOpensItsFloorsForAUserInNoGuild()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			server.SetData("guilds");
			try
			{
				BattleStartTests.Login(server);
				Assert.Null(Game.runtimeData.user.guild);
				ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
				for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.OFFLINE_MODE_MAIN); ) EngineHost.Step(0.02f);
				Program.Command("tap Offline Event", _ => { });
				for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.OFFLINE_MODE_FLOOR_LIST); ) EngineHost.Step(0.02f);
				Assert.True(_Shown(ViewIndex.OFFLINE_MODE_FLOOR_LIST));
			}
			finally
			{
				ResourcesManager.PatchManager.Reset();
				typeof(OfflineModeManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
		}
	}

	// a data set of one story: the story list (WorldMap_StoryList_View, no scroller then) fills its middle panel only
	[Fact]
	public void StoryListOpensWithASingleStory()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			server.SetData("stories", "1|Forest Tale|1|0");
			try
			{
				BattleStartTests.Login(server);
				Assert.Single(Game.runtimeData.availableStory);
				_Stage();   // the zone chosen on the world map
				ViewController.SwitchView(ViewIndex.WORLDMAP_STORYLIST);
				for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.WORLDMAP_STORYLIST); ) EngineHost.Step(0.02f);
				Assert.True(_Shown(ViewIndex.WORLDMAP_STORYLIST));
				Assert.Equal("Forest Tale", ((WorldMap_StoryList_View)ViewController.currentView).displayStory.name);
			}
			finally
			{
				ResourcesManager.PatchManager.Reset();
			}
		}
	}

	// the safe area set up before the menu layer is made (the boot's first scene, no MenuLayer yet): the menu camera
	// falls back to the main camera, the container scale to the menu layer's default 1, and no exception
	[Fact]
	public void SafeAreaIsSetBeforeTheMenuLayerExists()
	{
		FieldInfo instance = typeof(MenuLayer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
		object menuLayer = instance.GetValue(null);
		GameObject cameraObject = null;
		try
		{
			instance.SetValue(null, null);
			if (Camera.main == null)
			{
				cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
				cameraObject.AddComponent<Camera>().orthographic = true;
			}
			Common.SetScreenAreaValue();
			Assert.Equal(1f, Common.MENULAYER_CONTAINER_SCALE);
			Assert.True(Common.SCREEN_SAFE_AREA_TOP > Common.SCREEN_SAFE_AREA_BOTTOM);
		}
		finally
		{
			instance.SetValue(null, menuLayer);
			if (cameraObject != null) UnityEngine.Object.Destroy(cameraObject);
		}
	}

	// a gem turned around its pivot with an axis of its own (RotateAround's three-argument init): a quarter turn about
	// the y axis moves it in the x-z plane, not in the board's x-y plane (the default axis)
	[Fact]
	public void RotateAroundTurnsAboutTheAxisGiven()
	{
		GameObject gem = new GameObject("gem");
		gem.transform.position = new Vector3(1f, 0f, 0f);
		RotateAround rotate = gem.AddComponent<RotateAround>();
		rotate.init(90f, 180f, Vector3.up);
		rotate.pivotPoint = Vector3.zero;
		rotate.enabled = true;
		EngineHost.Step(1f);
		Vector3 position = gem.transform.position;
		UnityEngine.Object.Destroy(gem);
		Assert.True(Math.Abs(position.y) < 0.001f, position.ToString());
		Assert.True(Math.Abs(Math.Abs(position.z) - 1f) < 0.001f, position.ToString());
	}

	// the reward list opened on its mission tab (as its tab button switches there) clears the mission tab's new-reward
	// count and keeps the normal tab's
	[Fact]
	public void RewardListOnTheMissionTabClearsOnlyTheMissionTabsNewCount()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			try
			{
				BattleStartTests.Login(server);
				Game.runtimeData.isNewList.newMissionReward = 1;
				Game.runtimeData.isNewList.newNormalReward = 1;
				View.ViewData data = new View.ViewData();
				data.setParamInt(Social_Reawrd_V17_View.KEY_REWARD_PAGE, (int)Social_Reawrd_V17_View.RewardPageCategory.REWARD_PAGE_MISSION);
				ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, data);
				for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.SOCIAL_REWARD_V17_LIST); ) EngineHost.Step(0.02f);
				Assert.True(_Shown(ViewIndex.SOCIAL_REWARD_V17_LIST));
				Assert.Equal(0, Game.runtimeData.isNewList.newMissionReward);
				Assert.Equal(1, Game.runtimeData.isNewList.newNormalReward);
			}
			finally
			{
				ResourcesManager.PatchManager.Reset();
			}
		}
	}

	// the header's express popup (no reply fills its rankings: two leaders put in its list) lists the leaders with
	// icons from the card icon pool, and another tab gives them back when their rows go
	[Fact]
	public void ExpressRowsGiveTheirCardIconsBackToThePool()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "views-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			try
			{
				BattleStartTests.Login(server);
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
				for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end && !_Shown(ViewIndex.WORLDMAP_WORLD_MAP); ) EngineHost.Step(0.02f);
				Game.runtimeData.userExpressInfo.topLeaderList = new List<Game.UserExpressDetail> {
					new Game.UserExpressDetail() { rank = 1, prevRank = 2, monsterId = 1 },
					new Game.UserExpressDetail() { rank = 2, prevRank = -1, monsterId = 5 } };
				Game.runtimeData.userExpressInfo.topMonsterList = new List<Game.UserExpressDetail>();
				int pooled = ResourcesManager.CachedCardIconManager.GetInstance().transform.childCount;
				Program.Command("tap expressBtn", _ => { });
				Program.Run(30, _ => { });
				Assert.Equal(pooled - 2, ResourcesManager.CachedCardIconManager.GetInstance().transform.childCount);
				Program.Command("tap tabsButton1", _ => { });
				Program.Run(30, _ => { });
				Assert.Equal(pooled, ResourcesManager.CachedCardIconManager.GetInstance().transform.childCount);
			}
			finally
			{
				ResourcesManager.PatchManager.Reset();
				Game.runtimeData.userExpressInfo.topLeaderList = new List<Game.UserExpressDetail>();
			}
		}
	}

	// a one-parameter delegate added to a MySimpleEvent is called by a one-argument Invoke
	[Fact]
	public void MySimpleEventCallsItsAddedDelegateWithOneArgument()
	{
		MySimpleEvent simpleEvent = new MySimpleEvent();
		object received = null;
		simpleEvent.Add(new Action<object>(value => received = value));
		simpleEvent.Invoke("tapped");
		Assert.Equal("tapped", received);
	}

	static readonly ViewIndex[] PRIORITY = { ViewIndex.PATCHER, ViewIndex.WORLDMAP_WORLD_MAP, ViewIndex.TEAM_TAB_TEAM,
		ViewIndex.INVENTORY_EVOLVE_ANIM, ViewIndex.INVENTORY_TAB_LIST,
		ViewIndex.SHOP_MENU, ViewIndex.SOCIAL_MENU, ViewIndex.PREFERENCES_MAINMENU, ViewIndex.WORLDMAP_ZONE, ViewIndex.WORLDMAP_STAGE,
		ViewIndex.WORLDMAP_FLOOR, ViewIndex.WORLDMAP_HELPER_SELECTION, ViewIndex.REGISTER_TYPESELECTION,
		ViewIndex.REGISTER_PARTNERSELECTION, ViewIndex.REGISTER_PARTNERCONFIRM, ViewIndex.REGISTER_NAMEINPUT, ViewIndex.REGISTER_EMAIL,
		ViewIndex.INVENTORY_UPGRADE_ANIM, ViewIndex.INVENTORY_UPGRADE_RESULT };

	static bool _Shown(ViewIndex index)
	{
		return ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY && ViewController.currentView != null
			&& ViewController.currentView.viewIdentifier == index;
	}

	// a screen that failed (reported) is dropped, so that the next one starts clean
	static void _Reset()
	{
		ViewController vc = (ViewController)UnityEngine.Object.FindObjectOfType(typeof(ViewController));
		vc.UnsetBasicComponents();   // the shared title bar and buttons are kept, as the controller parks them
		if (ViewController.currentView != null) UnityEngine.Object.Destroy(ViewController.currentView.gameObject);
		if (vc.nextView != null) UnityEngine.Object.Destroy(vc.nextView.gameObject);
		ViewController.currentView = null;
		vc.nextView = null;
		typeof(ViewController).GetField("_switchFlowStep", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(vc, ViewController.SwitchFlowStep.STAND_BY);
		ViewController.block = false;
		EngineHost.Step(0.02f);
	}
}
