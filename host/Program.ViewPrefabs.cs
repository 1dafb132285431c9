// Every screen opens: the prefab of each ViewController._viewDictionary path, holding
// the View class that screen is (the table below; a path whose class is in no file holds a plain View numbered with
// its index), and the widget prefabs PrefabLoader.Load<T> copies ("Prefabs/<ID>"), each holding the type its
// callers ask of it. Art is blank (Placeholders).
using System;
using System.Collections.Generic;
using System.Reflection;
using ResourcesManager;
using UnityEngine;

public static class ViewPrefabs
{
	// The View class of each screen that has one in the tree, matched by the prefab path's or the ViewIndex's name.
	public static readonly Dictionary<ViewIndex, Type> CLASSES = new Dictionary<ViewIndex, Type>
	{
		{ ViewIndex.OVERLAY_GAMEPLAY_DIAMOND_MENU, typeof(Overlay_GamePlay_DiamondMenu_View) },
		{ ViewIndex.OVERLAY_GAMEPLAY_MAINMENU, typeof(Overlay_GamePlay_MainMenu_View) },
		{ ViewIndex.OVERLAY_GAMEPLAY_REWARDS, typeof(Overlay_GamePlay_Reward_View) },
		{ ViewIndex.OVERLAY_GAMEPLAY_SETTING, typeof(Overlay_GamePlay_Setting_View) },
		{ ViewIndex.GENERAL_DOWNLOADCONTENT, typeof(General_DownloadContent_View) },
		{ ViewIndex.OVERLAY_GAMEPLAY_VIDEORECORD, typeof(Overlay_GamePlay_VideoRecording_View) },
		{ ViewIndex.INVENTORY_HELPERSELECTION, typeof(Inventory_HelperSelection_View) },
		{ ViewIndex.INVENTORY_EVOLVE_ANIM, typeof(EvolveAnimation_View) },
		{ ViewIndex.INVENTORY_TAB_LIST, typeof(Inventory_Inventory_View) },
		{ ViewIndex.INVENTORY_SELL, typeof(Inventory_Sell_View) },
		{ ViewIndex.INVENTORY_UPGRADE_RESULT, typeof(Inventory_Upgrade_ResultV2) },
		{ ViewIndex.INVENTORY_UPGRADE_ANIM, typeof(UpgradeAnimation_View) },
		{ ViewIndex.INVENTORY_TAB_INGREDIENT_LIST, typeof(Inventory_EvolveAndMonster_List_View) },
		{ ViewIndex.INVENTORY_SELL_INGREDIENT, typeof(Inventory_Sell_Ingredients_View) },
		{ ViewIndex.INVENTORY_CONVERT_INGREDIENT, typeof(Inventory_Convert_Ingredients_View) },
		{ ViewIndex.PREFERENCES_CHANGE_NAME, typeof(Preferences_ChangeName_View) },
		{ ViewIndex.PREFERENCES_CREDITS, typeof(Preferences_Credits_View) },
		{ ViewIndex.PREFERENCES_GALLERY, typeof(Preferences_Gallery_View) },
		{ ViewIndex.PREFERENCES_GAME_MANUAL, typeof(Preferences_GameManual_View) },
		{ ViewIndex.PREFERENCES_GAME_MANUAL_SUB, typeof(Preferences_GameManual_Sub_View) },
		{ ViewIndex.PREFERENCES_GAME_MANUAL_CONTENT, typeof(Preferences_GameManualContent_View) },
		{ ViewIndex.PREFERENCES_PRIVACY_POLICY, typeof(Preferences_PrivacyPolicy_View) },
		{ ViewIndex.PREFERENCES_SETTING, typeof(Preferences_Setting_View) },
		{ ViewIndex.PREFERENCES_CONTACT, typeof(Preferences_Contact_View) },
		{ ViewIndex.PREFERENCES_CONTACT_CONTENT, typeof(Preferences_ContactContent_View) },
		{ ViewIndex.PREFERENCES_EMAIL_BINDING, typeof(Preferences_EMailBinding_View) },
		{ ViewIndex.PREFERENCES_GENERIC_MENU, typeof(Preferences_GenericMenu_View) },
		{ ViewIndex.PREFERENCES_BGMSELECTION_MENU, typeof(BGMSelection_Menu_View) },
		{ ViewIndex.PREFERENCES_PERSONAL_PROFILE, typeof(PersonalProfile_View) },
		{ ViewIndex.REGISTER_NAMEINPUT, typeof(Register_NameInput_View) },
		{ ViewIndex.REGISTER_PARTNERSELECTION, typeof(Register_PartnerSelection_View) },
		{ ViewIndex.REGISTER_PARTNERCONFIRM, typeof(Register_PartnerConfirm_View) },
		{ ViewIndex.REGISTER_EMAIL, typeof(Register_EMailLogin_View) },
		{ ViewIndex.DRAWCARD_FRIEND_DRAW, typeof(DrawCard_FriendDraw_View) },
		{ ViewIndex.SHOP_DRAWCARDS_RESULT, typeof(Shop_DrawCardsResult_View) },
		{ ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE, typeof(Shop_Merchant_Multi_Purchase_View) },
		{ ViewIndex.SHOP_SOUL_MENU, typeof(Shop_Merchant_Soul_Exchange_View) },
		{ ViewIndex.SHOP_GACHA_COLLECTION, typeof(Shop_Gacha_Collection_View) },
		{ ViewIndex.TOKEN_SELECT_MONSTER, typeof(DrawCard_OptionPart_TokenSelectMonster) },
		{ ViewIndex.SOCIAL_FRIENDLIST, typeof(Social_FriendList_View) },
		{ ViewIndex.SOCIAL_FRIENDCONFIRM, typeof(Social_FriendConfirm_View) },
		{ ViewIndex.SOCIAL_ID, typeof(Social_ID_View) },
		{ ViewIndex.SOCIAL_FRIENDMENU, typeof(Social_FriendMenu_View) },
		{ ViewIndex.SOCIAL_FRIENDSELECTOR, typeof(Social_FriendSelector_View) },
		{ ViewIndex.SOCIAL_MAILBOX_LIST, typeof(Social_MailBoxList_View) },
		{ ViewIndex.SOCIAL_DAILYCHECKIN_V13, typeof(Social_DailyCheckinV13_View) },
		{ ViewIndex.SOCIAL_REWARD_HISTORY, typeof(Social_Reward_History_View) },
		{ ViewIndex.TEAM_SELECTION_MULTI, typeof(Team_SetTeam_View) },
		{ ViewIndex.TEAM_SELECTION_SINGLE, typeof(Team_SetMember_View) },
		{ ViewIndex.WORLDMAP_FLOOR, typeof(WorldMap_Floor_View) },
		{ ViewIndex.WORLDMAP_PLAY_CONFIRM, typeof(WorldMap_PlayConfirm_View) },
		{ ViewIndex.WORLDMAP_HELPER_SELECTION, typeof(WorldMap_HelperSelection_View) },
		{ ViewIndex.WORLDMAP_WORLD_MAP, typeof(WorldMap_WorldMap_View) },
		{ ViewIndex.WORLDMAP_STORYLIST, typeof(WorldMap_StoryList_View) },
		{ ViewIndex.WORLDMAP_AVG, typeof(WorldMap_AVG_View) },
		{ ViewIndex.WORLDMAP_ROOM, typeof(WorldMap_Room_View) },
		{ ViewIndex.WORLDMAP_SEAL8_SEALPANEL, typeof(WorldMap_Seal8_SealPanel) },
		{ ViewIndex.WORLDMAP_FLOOR_RECORD, typeof(WorldMap_Floor_Record_View) },
		{ ViewIndex.WORLDMAP_PLAYER_MISSION_PROGRESS, typeof(WorldMap_PlayerMissionProgress_View) },
		{ ViewIndex.WORLDMAP_SLOTMACHINE, typeof(WorldMap_SlotMachine_View) },
		{ ViewIndex.WORLDMAP_BLACKHOLE, typeof(WorldMap_BlackHole_View) },
		{ ViewIndex.GUILD_MAIN, typeof(Guild_Main_View) },
		{ ViewIndex.GUILD_CREATE_NAMEINPUT, typeof(Guild_GuildName_View) },
		{ ViewIndex.GUILD_CREATE_UPLOADAVATAR, typeof(Guild_Create_SelectEmblem_View) },
		{ ViewIndex.GUILD_EDIT_ANNOUNCEMENT, typeof(Guild_EditAnnouncement_View) },
		{ ViewIndex.GUILD_QUIT, typeof(Guild_Leave_View) },
		{ ViewIndex.GUILD_MEMBER_LIST, typeof(Guild_MemberList_View) },
		{ ViewIndex.GUILD_LIST, typeof(Guild_List_View) },
		{ ViewIndex.GUILD_MISSION_SELECTCARD, typeof(Inventory_Mission_Selection_Single_View) },
		{ ViewIndex.GUILD_MISSION_INGREDIENT_SELECTCARD, typeof(Inventory_Mission_Ingredient_Selection_Single_View) },
		{ ViewIndex.GUILD_GOLDSTORE_STAGE, typeof(Guild_GoldStore_Stage_View) },
		{ ViewIndex.GUILD_GOLDSTORE_HELPER, typeof(Guild_GoldStore_Helper_View) },
		{ ViewIndex.GUILD_WARFARE_INFO, typeof(GuildWarfare_Info_View) },
		{ ViewIndex.GUILD_WARFARE_SELECT_SINGLE_ATTACK_TEAMMATE, typeof(GuildWarfare_SelectSingleAttackTeammate_View) },
		{ ViewIndex.GUILD_WARFARE_SELECT_TEAM, typeof(GuildWarfare_SelectTeam_View) },
		{ ViewIndex.GUILD_WARFARE_SELECT_HELPER, typeof(GuildWarfare_SelectHelper_View) },
		{ ViewIndex.GUILD_WARFARE_MAP, typeof(GuildWarfare_Map_View) },
		{ ViewIndex.GUILD_WARFARE_FLOOR, typeof(GuildWarfare_Floor_View) },
		{ ViewIndex.GUILD_MEMBER_REDREWARD_LIST, typeof(Guild_MemberRedRewardList_View) },
		{ ViewIndex.PARTY_MODE_MAIN, typeof(PartyMode_Main_View) },
		{ ViewIndex.PARTY_MODE_FLOOR_SELECT, typeof(PartyMode_Floor_View) },
		{ ViewIndex.PARTY_MODE_SELECT_SINGLE_ATTACK_TEAMMATE, typeof(PartyMode_SelectSingleAttackTeammate_View) },
		{ ViewIndex.PARTY_MODE_SELECT_TEAM, typeof(PartyMode_SelectTeam_View) },
		{ ViewIndex.PARTY_MODE_SELECT_HELPER, typeof(PartyMode_SelectHelper_View) },
		{ ViewIndex.BUDO_BATTLE_MAIN, typeof(BuDoBattle_Main_View) },
		{ ViewIndex.BUDO_BATTLE_REWARD_LIST, typeof(BuDoBattle_Reward_List_View) },
		{ ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET, typeof(BuDoBattle_Tournament_Bracket_View) },
		{ ViewIndex.BUDO_BATTLE_SELECT_TEAM, typeof(BuDoBattle_SelectTeam_View) },
		{ ViewIndex.BUDO_BATTLE_SELECT_HELPER, typeof(BuDoBattle_SelectHelper_View) },
		{ ViewIndex.BUDO_BATTLE_SELECT_SINGLE_ATTACK_TEAMMATE, typeof(BuDoBattle_SelectSingleAttackTeammate_View) },
		{ ViewIndex.GUILD_SEARCH_SETTING, typeof(Guild_SearchSetting_View) },
		{ ViewIndex.GUILD_CHANGE_NAME, typeof(ChangeGuildName_View) },
		{ ViewIndex.GUILD_EDIT_DESCRIPTION, typeof(Guild_EditDescription_View) },
		{ ViewIndex.MULTIPLAY_LOBBY, typeof(MultiPlay_Lobby_View) },
		{ ViewIndex.MULTIPLAY_FLOORLIST, typeof(MultiPlay_FloorList_View) },
		{ ViewIndex.MULTIPLAY_SEARCHROOM, typeof(MultiPlay_SearchRoom_View) },
		{ ViewIndex.COOPPLAY_LOBBY, typeof(CoopPlay_Lobby_View) },
		{ ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE, typeof(Team_SetCoopMember_View) },
		{ ViewIndex.COOPPLAY_FLOORGROUPLIST, typeof(CoopPlay_FloorGroupList_View) },
		{ ViewIndex.COOPPLAY_FLOORLIST, typeof(CoopPlay_FloorList_View) },
		{ ViewIndex.COOPPLAY_ROOMSETTING, typeof(CoopPlay_RoomSetting_View) },
		{ ViewIndex.COOPPLAY_NORMALMENU, typeof(CoopPlay_NormalMenu_View) },
		{ ViewIndex.COOPPLAY_SEARCHROOM, typeof(CoopPlay_SearchRoom_View) },
		{ ViewIndex.COOPPLAY_RANKINGGROUPEDSTAGE, typeof(CoopPlay_RankingGroupedStage_View) },
		{ ViewIndex.COOPPLAY_RANKINGFLOOR, typeof(CoopPlay_RankingFloor_View) },
		{ ViewIndex.COOPPLAY_RANKINGLIST, typeof(CoopPlay_RankingList_View) },
		{ ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI, typeof(Team_SetCoopTeam_View) },
		{ ViewIndex.COOPPLAY_EMOJI_SETTING, typeof(CoopPlay_Emoji_Setting_View) },
		{ ViewIndex.STAGESELLING_LOBBY_15_0, typeof(StageSelling_NormalMenu_15_0_View) },
		{ ViewIndex.RUNES_SELL, typeof(Runes_Sell_View) },
		{ ViewIndex.RUNES_UPGRADE_SELECTION_MULTI_VIEW, typeof(Runes_Upgrade_Selection_Multi_View) },
		{ ViewIndex.RUNES_SELECTION_MULTI, typeof(Runes_SetTeam_View) },
		{ ViewIndex.RUNES_SELECTION_SINGLE, typeof(Runes_SetMember_View) },
		{ ViewIndex.RUNES_HELPERSELECTION, typeof(Runes_HelperSelection_View) },
		{ ViewIndex.RUNES_GALLERY, typeof(Runes_Gallery_View) },
		{ ViewIndex.RUNES_ESSENCE_SELL, typeof(RunesEssence_Sell_View) },
		{ ViewIndex.RUNES_ESSENCE_UPGRADE_SELECTION_MULTI_VIEW, typeof(RunesEssence_Upgrade_Selection_Multi_View) },
		{ ViewIndex.RUNE_EMBED, typeof(Rune_Embed_View) },
		{ ViewIndex.RUNE_EMBED_SELECTION, typeof(Rune_Embed_Selection_View) },
		{ ViewIndex.RUNE_FURNACE_NEW, typeof(Runes_Furnace_New_View) },
		{ ViewIndex.RUNES_EQUIPMENT_FURNACE, typeof(RunesEquipment_Furnace_View) },
		{ ViewIndex.RUNES_EQUIPMENT_UPGRADE_SELECTION_MULTI_VIEW, typeof(RunesEquipment_Upgrade_Selection_Multi_View) },
		{ ViewIndex.GUILD_PVE_NEW_MSSIONS, typeof(GuildPVE_NewMission_View) },
		{ ViewIndex.GUILD_PVE_MISSION_DETAIL, typeof(GuildPVE_MissionDetail_View) },
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL, typeof(Arena_SelfDefenseTeamDetail_View) },
		{ ViewIndex.ARENA_FACILITY_DETAIL, typeof(Arena_FacilityDetail_View) },
		{ ViewIndex.ARENA_MENU, typeof(Arena_Menu_View) },
		{ ViewIndex.ARENA_FACILITY_LIST, typeof(Arena_FacilityList_View) },
		{ ViewIndex.ARENA_SELF_DEFENSE_TEAM_SETTING, typeof(Arena_SelfDefenseTeamSetting_View) },
		{ ViewIndex.ARENA_SETTING, typeof(Arena_Setting_View) },
		{ ViewIndex.ARENA_SELECT_HELPER, typeof(Arena_SelectHelper_View) },
		{ ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE, typeof(Arena_SelectSingleDefenseTeammate_View) },
		{ ViewIndex.ARENA_DEFENSE_FACILITY_LIST, typeof(Arena_DefenseFacilityList_View) },
		{ ViewIndex.ARENA_PAST_RECORD, typeof(Arena_PastRecord_View) },
		{ ViewIndex.ARENA_CURRENT_RECORD, typeof(Arena_CurrentRecord_View) },
		{ ViewIndex.ARENA_LAST_SEASON, typeof(Arena_LastSeason_View) },
		{ ViewIndex.ARENA_CURRENT_SEASON, typeof(Arena_CurrentSeason_View) },
		{ ViewIndex.ARENA_COMBAT_REWARD, typeof(Arena_CombatReward_View) },
		{ ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE, typeof(Arena_SelectMultiDefenseTeammate_View) },
		{ ViewIndex.ARENA_PAST_RECORD_DETAIL, typeof(Arena_PastRecordDetail_View) },
		{ ViewIndex.ARENA_CURRENT_RECORD_DETAIL, typeof(Arena_CurrentRecordDetail_View) },
		{ ViewIndex.ARENA_DEFAULT_DEFENSE_TEAM_SETTING, typeof(Arena_DefaultTeamSetting_View) },
		{ ViewIndex.ARENA_BUFF_INFORMATION, typeof(Arena_BuffInformation_View) },
		{ ViewIndex.ARENA_AVAILABLE_DEFENSE_CARD, typeof(Arena_AvailableDefenseCard_View) },
		{ ViewIndex.ARENA_SELECT_SINGLE_ATTACK_TEAMMATE, typeof(Arena_SelectSingleAttackTeammate_View) },
		{ ViewIndex.ARENA_DAN_FACILITY_LIST, typeof(Arena_DanFacilityList_View) },
		{ ViewIndex.PATCHER, typeof(Patcher_MiniGame_View) },
		{ ViewIndex.PHOTO_GALLERY, typeof(Photo_Gallery_View) },
		{ ViewIndex.OFFLINE_MODE_MAIN, typeof(OfflineMode_Main_View) },
		{ ViewIndex.OFFLINE_MODE_FLOOR_LIST, typeof(OfflineMode_Floor_View) },
		{ ViewIndex.OFFLINE_MODE_PW_INPUT, typeof(OfflineMode_PWInput_View) },
		{ ViewIndex.OFFLINE_MODE_REDEEM_LIST, typeof(OfflineMode_Redeem_View) },
		{ ViewIndex.OFFLINE_MODE_FLOOR_RECORD, typeof(OfflineMode_Floor_Record_View) },
		{ ViewIndex.OFFLINE_MODE_FLOOR_RECORD_LIST, typeof(OfflineMode_Floor_Record_List_View) },
		{ ViewIndex.SOCIAL_REWARD_V17_LIST, typeof(Social_Reawrd_V17_View) },
	};

	// The type each widget prefab's callers ask of it (PrefabLoader.Load<T>(ID...)).
	static readonly Dictionary<PrefabLoader.ID, Type> WIDGETS = new Dictionary<PrefabLoader.ID, Type>
	{
		{ PrefabLoader.ID.Arena_ChallengeTimesCrystal_Prefab, typeof(EnergyCrystal) },
		{ PrefabLoader.ID.Arena_DanBadge_Prefab, typeof(Arena_DanBadge) },
		{ PrefabLoader.ID.Arena_DanFacility_Prefab, typeof(Arena_DanFacility) },
		{ PrefabLoader.ID.Arena_DanListDialog_Prefab, typeof(Arena_DanListDialog) },
		{ PrefabLoader.ID.Arena_DefenseTeamDetailDialog_Prefab, typeof(Arena_DefenseTeamDetailDialog) },
		{ PrefabLoader.ID.Arena_DefenseTeamDetail_Prefab, typeof(Arena_DefenseTeamDetail) },
		{ PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab, typeof(Arena_EnemyAttributeDescriptionDialog) },
		{ PrefabLoader.ID.Arena_Facility_Prefab, typeof(Arena_Facility) },
		{ PrefabLoader.ID.Arena_PlayerDataPanel_Prefab, typeof(Arena_PlayerDataPanel) },
		{ PrefabLoader.ID.Arena_RecordDetailDialog_Prefab, typeof(Arena_RecordDetailDialog) },
		{ PrefabLoader.ID.Arena_RecordDetailPanel_Prefab, typeof(Arena_RecordDetailPanel) },
		{ PrefabLoader.ID.Arena_Stamina_Prefab, typeof(Arena_Stamina) },
		{ PrefabLoader.ID.Arena_TeamDataPanel_Prefab, typeof(Arena_TeamDataPanel) },
		{ PrefabLoader.ID.Arena_TeamFullTeamPanel_Prefab, typeof(Arena_TeamFullTeamPanel) },
		{ PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, typeof(Arena_MultiButtonTopMenuBar) },
		{ PrefabLoader.ID.Arena_TwoButtonTopMenuBar_Prefab, typeof(Arena_MultiButtonTopMenuBar) },
		{ PrefabLoader.ID.AudioList_Prefab, typeof(AudioList) },
		{ PrefabLoader.ID.Badge_Prefab, typeof(Badge) },
		{ PrefabLoader.ID.BlackHoleWorld_Transition_Prefab, typeof(BlackHoleWorld_Transition) },
		{ PrefabLoader.ID.CardChangedAnimation_Prefab, typeof(CardView_CardChangedAnimation) },
		{ PrefabLoader.ID.CardGetAnimation_Prefab, typeof(CardView_CardGetAnimation) },
		{ PrefabLoader.ID.CA_MonsterPurchase_Prefab, typeof(CutsceneAnimationObject) },   // a purchase's cut scene (no class of its own)
		{ PrefabLoader.ID.CardIcon_Prefab, typeof(CardIcon) },
		{ PrefabLoader.ID.CardOption_Prefab, typeof(ScrollMenuOptionCardOption) },
		{ PrefabLoader.ID.CardSkinOption_Prefab, typeof(CardSkinOption) },
		{ PrefabLoader.ID.CardViewBase_Prefab, typeof(tk2dSprite) },
		{ PrefabLoader.ID.CardViewNewGetRuneEssence_Prefab, typeof(CardView_NewRuneEssenceObject) },
		{ PrefabLoader.ID.CardViewObject_Prefab, typeof(CardView_CardObject) },
		{ PrefabLoader.ID.CardViewRareStar_Prefab, typeof(RareStarIcon) },
		{ PrefabLoader.ID.CardViewRune_Prefab, typeof(CardView_NewRuneObject) },
		{ PrefabLoader.ID.CardView_Prefab, typeof(CardView) },
		{ PrefabLoader.ID.CardView_RuneEssenceObject_Prefab, typeof(CardView_RuneEssenceObject) },
		{ PrefabLoader.ID.CardView_RuneEssence_Prefab, typeof(CardView_RuneEssence) },
		{ PrefabLoader.ID.CardView_RuneObject_Prefab, typeof(CardView_RuneObject) },
		{ PrefabLoader.ID.CardView_Rune_Prefab, typeof(CardView_Rune) },
		{ PrefabLoader.ID.ChatBubbleController_Prefab, typeof(ChatBubbleController) },
		{ PrefabLoader.ID.ChatCam_Prefab, typeof(ChatCamera) },
		{ PrefabLoader.ID.ChatFilterButton_Prefab, typeof(ChatFilterButton) },
		{ PrefabLoader.ID.ChatUIController_Prefab, typeof(ChatUIController) },
		{ PrefabLoader.ID.CheckInDateIcon_Prefab, typeof(CheckInDateIcon) },
		{ PrefabLoader.ID.ConvertIngredientsDialog_Prefab, typeof(ConvertIngredientsDialog) },
		{ PrefabLoader.ID.ConvertIngredientsInfo_Prefab, typeof(ConvertIngredientsInfo) },
		{ PrefabLoader.ID.CoopPlayRoomSetting_Prefab, typeof(CoopPlayRoomSetting_Prefab) },
		{ PrefabLoader.ID.DailyCheckInRewardUIGroup_Prefab, typeof(DailyCheckInRewardUIGroup) },
		{ PrefabLoader.ID.DailyCheckInV13RewardIcon_Prefab, typeof(DailyCheckInV13RewardIcon) },
		{ PrefabLoader.ID.DailyCheckInV13RewardUIGroup_Prefab, typeof(DailyCheckInV13RewardUIGroup) },
		{ PrefabLoader.ID.DailyCheckinV13_Prefab, typeof(DailyCheckinV13_Prefab) },
		{ PrefabLoader.ID.DailyUpdateAdsSlidePanel_Prefab, typeof(DailyUpdateAdsSlidePanel) },
		{ PrefabLoader.ID.DailyUpdateBoard_Prefab, typeof(DailyUpdateBoard) },
		{ PrefabLoader.ID.DailyUpdateList_Prefab, typeof(DailyUpdateListPrefab) },
		{ PrefabLoader.ID.DesignatedTeamSkillUIGroup, typeof(DesignatedTeamSkillConditionUIGroup) },
		{ PrefabLoader.ID.DialogButton_Prefab, typeof(DialogButton) },
		{ PrefabLoader.ID.DialogCardIconTen_Prefab, typeof(DialogCardIcon) },
		{ PrefabLoader.ID.DialogSelectionButton_Prefab, typeof(DialogSelectionButton) },
		{ PrefabLoader.ID.EmblemIcon_Prefab, typeof(EmblemIcon) },
		{ PrefabLoader.ID.EmojiCamera_Prefab, typeof(EmojiCamera) },
		{ PrefabLoader.ID.EmojiController_Prefab, typeof(EmojiController) },
		{ PrefabLoader.ID.EmojiIcon_Prefab, typeof(EmojiIcon) },
		{ PrefabLoader.ID.EnergyCrystal_Prefab, typeof(EnergyCrystal) },
		{ PrefabLoader.ID.EssenceEmbedSlot_Prefab, typeof(EssenceEmbedSlot) },
		{ PrefabLoader.ID.EssenceIcon_Prefab, typeof(EssenceIcon) },
		{ PrefabLoader.ID.EvolutionAnimation_Prefab, typeof(CardView_EvoAnimation) },
		{ PrefabLoader.ID.ExhibitExtra_Easter_2018_Item_Prefab, typeof(ExhibitExtra_Easter2018_Item) },
		{ PrefabLoader.ID.ExhibitExtra_Halloween_2017_Item_Prefab, typeof(ExhibitExtra_Halloween_2017_Item) },
		{ PrefabLoader.ID.ExhibitExtra_Robot_Item_Prefab, typeof(ExhibitExtra_Robot_Item) },
		{ PrefabLoader.ID.ExhibitExtra_Summer_2017_Item_Prefab, typeof(ExhibitExtra_Summer2017_Item) },
		{ PrefabLoader.ID.ExhibitExtra_Summer_2018_Item_Prefab, typeof(ExhibitExtra_Summer2018_Item) },
		{ PrefabLoader.ID.ExhibitExtra_XMas_2017_Item_Prefab, typeof(ExhibitExtra_XMas_2017_Item) },
		{ PrefabLoader.ID.ExhibitExtra_XMas_2018_Item_Prefab, typeof(ExhibitExtra_XMas_2018_Item) },
		{ PrefabLoader.ID.ExhibitExtra_YumCha_Item_Prefab, typeof(ExhibitExtra_YumCha_Item) },
		{ PrefabLoader.ID.ExhibitExtra_Zodiac_2017_Item_Prefab, typeof(ExhibitExtra_Zodiac_2017_Item) },
		{ PrefabLoader.ID.FloorDiamonds_Prefab, typeof(FloorDiamonds) },
		{ PrefabLoader.ID.FloorStars_Prefab, typeof(FloorStars) },
		{ PrefabLoader.ID.FloorTips_Prefab, typeof(FloorTips) },
		{ PrefabLoader.ID.FooterPanel_CoopPlay, typeof(PlayConfirm_FooterPanel_CoopPlay) },
		{ PrefabLoader.ID.FriendChat_Prefab, typeof(FriendChatUIController) },
		{ PrefabLoader.ID.GameplayMonsterIcon_Prefab, typeof(GameplayMonsterIcon) },
		{ PrefabLoader.ID.GridPrefabWithMovingTitle, typeof(GridPrefabWithMovingTitle) },
		{ PrefabLoader.ID.GridPrefabWithMovingTitle_Section, typeof(GridPrefabWithMovingTitle_Section) },
		{ PrefabLoader.ID.GridPrefabWithTitle_Title, typeof(GridPrefabWithTitle_Title) },
		{ PrefabLoader.ID.GridViewDataCardIcon_Prefab, typeof(GridViewDataCardIcon) },
		{ PrefabLoader.ID.Grid_Prefab, typeof(GridPrefab) },
		{ PrefabLoader.ID.GuildMainButton_Prefab, typeof(GuildMainButton) },
		{ PrefabLoader.ID.GuildMission_SubmitCardExpTips_Prefab, typeof(iMonoBehaviour) },
		{ PrefabLoader.ID.GuildOptionPanel_Prefab, typeof(GuildOptionPanel) },
		{ PrefabLoader.ID.GuildPostIcon_Prefab, typeof(GuildPostIcon) },
		{ PrefabLoader.ID.GuildRedRewardPopUpDialog_Prefab, typeof(GuildRedRewardPopUpDialog) },
		{ PrefabLoader.ID.CA_GuildCanSendReward_Prefab, typeof(CA_Basic) },   // the leader's red rewards to send: no class of its own
		{ PrefabLoader.ID.GuildWarfare_PlayConfirmFooterPanel_Prefab, typeof(GuildWarfare_PlayConfirmFooterPanel) },
		{ PrefabLoader.ID.GuildWarfare_UseStaminaOption_Prefab, typeof(GuildWarfare_UseStamina_Option) },
		{ PrefabLoader.ID.GuildWarfare_Floor_Prefab, typeof(GuildWarfare_Floor_Option) },
		{ PrefabLoader.ID.IMIcon_Prefab, typeof(IMIcon) },
		{ PrefabLoader.ID.Icon_Prefab, typeof(Icon) },
		{ PrefabLoader.ID.InventoryFilter_Prefab, typeof(FilterObject) },
		{ PrefabLoader.ID.Inventory_SwitchButton_Prefab, typeof(Inventory_SwitchButton) },
		{ PrefabLoader.ID.List_Prefab, typeof(ListPrefab) },
		{ PrefabLoader.ID.LittleButton_Prefab, typeof(LittleButton) },
		{ PrefabLoader.ID.LoadingDialogImage_Prefab, typeof(LoadingDialogPrefab) },
		{ PrefabLoader.ID.LuckyDrawFriendOption_Prefab, typeof(LuckyDrawFriendOption) },
		{ PrefabLoader.ID.MarkSix_Dialog_Prefab, typeof(MarkSixDialog) },
		{ PrefabLoader.ID.MenuIcon_Prefab, typeof(MenuIcon) },
		{ PrefabLoader.ID.MenuTitleBarSize2Col_Prefab, typeof(MenuTitleBarSize2Col) },
		{ PrefabLoader.ID.MenuTitleBarSize2_Prefab, typeof(MenuTitleBarSize) },
		{ PrefabLoader.ID.MenuTitleBarSize_Prefab, typeof(MenuTitleBarSize) },
		{ PrefabLoader.ID.MerchandiseGiftPackDialogItem_Prefab, typeof(MerchandiseGiftPackDialogItem) },
		{ PrefabLoader.ID.MerchandiseGiftPackDialog_Prefab, typeof(MerchandiseGiftPackDialog) },
		{ PrefabLoader.ID.MessageBox_Prefab, typeof(MessageBox_Base) },
		{ PrefabLoader.ID.MessageBox_Friend, typeof(MessageBox_Base) },   // a friend's mail line (FriendChatList)
		{ PrefabLoader.ID.MiniPlayerInfoPanel, typeof(MiniPlayerInfoPanel) },
		{ PrefabLoader.ID.MultiPlay_RankIcon, typeof(MultiPlay_RankIcon) },
		{ PrefabLoader.ID.OptionDialog_Prefab, typeof(OptionDialog_Prefab) },
		{ PrefabLoader.ID.PartyModeAdsSlidePanel_Prefab, typeof(PartyModeAdsSlidePanel) },
		{ PrefabLoader.ID.PersonalProfile_Prefab, typeof(PersonalProfile) },
		{ PrefabLoader.ID.Pinned_Mission_Prefab, typeof(PinnedMission) },
		{ PrefabLoader.ID.PlayConfirm_FooterPanel, typeof(PlayConfirm_FooterPanel) },
		{ PrefabLoader.ID.PushChat_Prefab, typeof(PushChat) },
		{ PrefabLoader.ID.RadioButton_Prefab, typeof(RadioButton) },
		{ PrefabLoader.ID.RankingDetail_CoopPlay_Prefab, typeof(CoopPlay_RankingDetail) },
		{ PrefabLoader.ID.RankingPopUpPanel_CoopPlay_Prefab, typeof(RankingPopUpPanel_CoopPlay) },
		{ PrefabLoader.ID.RankingPopUpPanel_Prefab, typeof(RankingPopUpPanel) },
		{ PrefabLoader.ID.Reawrd_ThreeButtonMenu_Prefab, typeof(Reward_MultiButtonTopMenuBar) },
		{ PrefabLoader.ID.RewardHistory_SwitchButton_Prefab, typeof(Inventory_SwitchButton) },
		{ PrefabLoader.ID.RotateMaskedShaderGlobal_Prefab, typeof(RotateMaskedShaderGlobal) },
		{ PrefabLoader.ID.RuneEssenceGetAnimation_Prefab, typeof(CardView_RuneEssenceGetAnimation) },
		{ PrefabLoader.ID.RuneFullTeamPanel_Prefab, typeof(RuneViewFullTeamPanel) },
		{ PrefabLoader.ID.RuneFurnaceAdsSlidePanel_Prefab, typeof(RuneFurnaceAdsSlidePanel) },
		{ PrefabLoader.ID.RuneGetAnimation_Prefab, typeof(CardView_RuneGetAnimation) },
		{ PrefabLoader.ID.RuneIcon_Prefab, typeof(RuneIcon) },
		{ PrefabLoader.ID.ScrollMenuChooseOneLuckyDrawReward_Prefab, typeof(ScrollMenuChooseOneLuckyDrawReward) },
		{ PrefabLoader.ID.ScrollMenuChooseOneReward_Prefab, typeof(ScrollMenuChooseOneReward) },
		{ PrefabLoader.ID.ScrollMenuOptionArenaDanFacilityOwner_Prefab, typeof(ScrollMenuOptionArenaDanFacilityOwner) },   // loaded as a MonoBehaviour, the row's class got from it
		{ PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab, typeof(ScrollMenuOptionArenaFacilityOwner) },
		{ PrefabLoader.ID.ScrollMenuOptionBuDoBattleReward_Prefab, typeof(ScrollMenuOptionBuDoBattleReward) },
		{ PrefabLoader.ID.ScrollMenuOptionFloor_Prefab, typeof(ScrollMenuOptionFloor) },
		{ PrefabLoader.ID.ScrollMenuOptionFriend_Prefab, typeof(ScrollMenuOptionFriend) },
		{ PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab, typeof(ScrollMenuOptionGuildMember) },
		{ PrefabLoader.ID.ScrollMenuOptionGuild_Prefab, typeof(ScrollMenuOptionGuild) },
		{ PrefabLoader.ID.ScrollMenuOptionMPRanking_Prefab, typeof(MonoBehaviour) },
		{ PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab, typeof(ScrollMenuOptionMerchandise) },
		{ PrefabLoader.ID.ScrollMenuOptionPanel, typeof(ScrollMenuOptionPanel) },
		{ PrefabLoader.ID.ScrollMenuOptionRequest_Prefab, typeof(ScrollMenuOptionRequest) },
		{ PrefabLoader.ID.ScrollMenuOptionReward_Prefab, typeof(ScrollMenuOptionReward) },
		{ PrefabLoader.ID.ScrollMenuOptionStage_Prefab, typeof(ScrollMenuOptionStage) },
		{ PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, typeof(ScrollMenuOptionWithIcon) },
		{ PrefabLoader.ID.ScrollMenuOption_FreeTextBox_Prefab, typeof(ScrollMenuOption_FreeTextBox) },
		{ PrefabLoader.ID.ScrollMessage_Big_Prefab, typeof(ScrollMessage) },
		{ PrefabLoader.ID.ScrollMessage_Bot_Prefab, typeof(ScrollMessage) },
		{ PrefabLoader.ID.ScrollMessage_Prefab, typeof(ScrollMessage) },
		{ PrefabLoader.ID.ScrollMessage_Small_Prefab, typeof(ScrollMessage) },
		{ PrefabLoader.ID.ScrollMessage_extraSmall_Prefab, typeof(ScrollMessage) },
		{ PrefabLoader.ID.SelectElementRacePreReward_Prefab, typeof(SelectElementRacePreReward) },
		{ PrefabLoader.ID.ShopBanner_Prefab, typeof(ShopBanner) },
		{ PrefabLoader.ID.SingleButton_Prefab, typeof(SingleButton) },
		{ PrefabLoader.ID.SlotMachineFAController_Prefab, typeof(SlotMachineFAController) },
		{ PrefabLoader.ID.SlotMachineIcon_Prefab, typeof(tk2dSprite) },
		{ PrefabLoader.ID.SortingOptionButton_Prefab, typeof(SortingOptionButton) },
		{ PrefabLoader.ID.SoulPurchasePopUpDialog_Prefab, typeof(SoulPurchasePopUpDialog) },
		{ PrefabLoader.ID.StageScrollMenuBanner_Prefab, typeof(StageScrollMenuBanner) },
		{ PrefabLoader.ID.StaminaBar_Prefab, typeof(StaminaBar_Prefab) },
		{ PrefabLoader.ID.StoryItem_Animation_Prefab, typeof(StoryItem_Animation) },
		{ PrefabLoader.ID.StoryPanel_Prefab, typeof(StoryPanel) },
		{ PrefabLoader.ID.SubStoryInfo_Prefab, typeof(SubStoryInfo_Prefab) },
		{ PrefabLoader.ID.SupremeEvolveMonsterSwitchingDialogSubview_Prefab, typeof(SupremeEvolveMonsterSwitchingDialogSubview) },
		{ PrefabLoader.ID.TeamDataPanel_Prefab, typeof(TeamViewDataPanel) },
		{ PrefabLoader.ID.TeamFullTeamPanel_Prefab, typeof(TeamViewFullTeamPanel) },
		{ PrefabLoader.ID.TeamPanel_Prefab, typeof(TeamViewTeamPanel) },
		{ PrefabLoader.ID.TeamSelectionOption_Prefab, typeof(TeamViewSelectionOption) },
		{ PrefabLoader.ID.TeamSelectionPanel_Prefab, typeof(TeamViewSelectionPanel) },
		{ PrefabLoader.ID.TemplateMessage_Prefab, typeof(TemplateMessage_Prefab) },
		{ PrefabLoader.ID.Tutorial_Arrow_Prefab, typeof(Arrow) },
		{ PrefabLoader.ID.Tutorial_Finger_Prefab, typeof(Button) },
		{ PrefabLoader.ID.UI_Owl_Prefab, typeof(Owl) },
		{ PrefabLoader.ID.Unlimit_RankIcon, typeof(Unlimit_RankIcon) },
		{ PrefabLoader.ID.UserDataPanel_CoopPlay_Prefab, typeof(UserDataPanel_CoopPlay) },
		{ PrefabLoader.ID.UserReturnRewardCheckinDetailTemplate_Prefab, typeof(UserReturnRewardCheckinDetailPanel) },
		{ PrefabLoader.ID.WorldMap_MusicStation_Prefab, typeof(WorldMap_MusicStation_Popup) },
		{ PrefabLoader.ID.WorldMap_SlotMachineItems_Animation_Prefab, typeof(WorldMap_SlotMachineItems_Animation) },
		{ PrefabLoader.ID.WorldMap_SlotMachine_Icon_Prefab, typeof(tk2dSprite) },
		{ PrefabLoader.ID.WorldMap_SlotMachine_Prefab, typeof(WorldMap_SlotMachineController) },
		{ PrefabLoader.ID.WorldMap_TOSExpress_Prefab, typeof(WorldMap_TOSExpress) },
		{ PrefabLoader.ID.ZeroRetryAnim_Prefab, typeof(ZeroRetryAnimation) },
	};

	// Each screen's prefab path (ViewController._viewDictionary), as the view controller finds it.
	public static Dictionary<ViewIndex, string> paths;

	// Placeholders that hold more than their field's type: what the code gets from them (a prefab a view copies, a
	// game object read for its renderer), by the class holding the field and the field's path.
	static readonly Dictionary<Type, Dictionary<string, Type[]>> SHAPES = new Dictionary<Type, Dictionary<string, Type[]>>
	{
		{ typeof(Register_PartnerSelection_View), new Dictionary<string, Type[]> {
			{ "p_Selection", new[] { typeof(Register_ParnterSelection_Prefab), typeof(ContainerObject) } },
			{ "p_Button", new[] { typeof(SingleButton) } } } },
		{ typeof(CardOptions_View), new Dictionary<string, Type[]> {   // its panels are laid out by their colliders' heights
			{ "userInfoContainer_GO", new[] { typeof(BoxCollider) } }, { "cardInfoContainer_GO", new[] { typeof(BoxCollider) } },
			{ "helperInformation_GO", new[] { typeof(BoxCollider), typeof(Overlay_Helper_Information) } } } },   // a helper's (a member's, a friend's)
		{ typeof(GuildOptionPanel), new Dictionary<string, Type[]> {   // the guild's options, laid out as the card options
			{ "userInfoContainer_GO", new[] { typeof(BoxCollider) } }, { "cardInfoContainer_GO", new[] { typeof(BoxCollider) } } } },
		{ typeof(Shop_Gacha_Collection_View), new Dictionary<string, Type[]> { { "pagePrefab", new[] { typeof(Shop_Gacha_Collection_Page) } } } },
		{ typeof(Overlay_GamePlay_MainMenu_View), new Dictionary<string, Type[]> { { "attributeRestraint_GO", new[] { typeof(BoxCollider) } },
			{ "cardInfoContainer_GO", new[] { typeof(BoxCollider) } } } },   // measured by their colliders
		{ typeof(PartyMode_Main_View), new Dictionary<string, Type[]> { { "eventMessagePanel_GO", new[] { typeof(tk2dSlicedSprite) } } } },   // the event message's panel
		{ typeof(DrawCardEffect2), new Dictionary<string, Type[]> { { "Effect_GO", new[] { typeof(Animation) } } } },   // the draw machine's animation
		{ typeof(UpgradeAnimation_View), new Dictionary<string, Type[]> { { "upgradeEffect", new[] { typeof(Animation) } } } },   // the power-up's animation
		{ typeof(UpgradeResult_Prefab), new Dictionary<string, Type[]> { { "expBar_Prefab", new[] { typeof(ProgressBar) } } } },   // the exp bar it copies
		// a card's frame: the skill panel's middle is laid out by its sprite, the skill text's area by its collider
		{ typeof(CardView_CardFrame), new Dictionary<string, Type[]> { { "skill_Midpoint", new[] { typeof(tk2dSprite) } },
			{ "frameComponents.skillDescription_TC", new[] { typeof(BoxCollider) } }, { "frameComponents.leaderSkillDescription_TC", new[] { typeof(BoxCollider) } } } },
		// the arena's health bars, copied from a bar prefab (a building's, a building owner's row, the dan list's, the defense detail's)
		{ typeof(Arena_Facility), new Dictionary<string, Type[]> { { "BarPrefab", new[] { typeof(ProgressBar) } } } },
		{ typeof(Arena_DanFacilityList_View), new Dictionary<string, Type[]> { { "BarPrefab", new[] { typeof(ProgressBar) } } } },
		{ typeof(ScrollMenuOptionArenaFacilityOwner), new Dictionary<string, Type[]> { { "progressBar_Prefab", new[] { typeof(ProgressBar) } } } },
		{ typeof(Arena_SelfDefenseTeamDetail_View), new Dictionary<string, Type[]> { { "progressBar_Prefab", new[] { typeof(ProgressBar) } } } },
	};

	// Inspector arrays the code indexes, with the length the prefab gives them.
	static readonly Dictionary<Type, Dictionary<string, int>> ARRAYS = new Dictionary<Type, Dictionary<string, int>>
	{
		{ typeof(Inventory_SwitchButton), new Dictionary<string, int> { { "buttons", 2 }, { "buttons_Sprite", 2 }, { "title_TC", 2 } } },   // two tabs, two title slots
		{ typeof(WorldMap_TOSExpress), new Dictionary<string, int> { { "tabs", 4 }, { "tabNames", 4 }, { "newTabs", 4 }, { "tabsButton", 4 } } },   // its four tabs
		{ typeof(Arena_Menu_View), new Dictionary<string, int> { { "MenuBtns", 6 } } },   // the six arena menu buttons
		{ typeof(WorldMap_Seal8_SealPanel), new Dictionary<string, int> { { "item_Sprites", 5 } } },   // the five relic slots
		// the three material slots, the orbits' start angles of two and three materials
		{ typeof(Runes_Furnace_New_View), new Dictionary<string, int> { { "materialSlot_Icon_Containers", 3 },
			{ "twoMaterialInitialLocalAngularPosition", 2 }, { "threeMaterialInitialLocalAngularPosition", 3 },
			// its report's rows: a rune's three types and the rest, an essence's six skills
			{ "runePatternIcon", 4 }, { "runePatternLbl", 4 }, { "runePatternTxt", 4 },
			{ "essenceSkillIcon", 6 }, { "essenceSkillLbl", 6 }, { "essenceSkillTxt", 6 } } },
		{ typeof(RunesEquipment_Furnace_View), new Dictionary<string, int> { { "materialSlot_Icon_Containers", 2 },   // its two material slots
			{ "twoMaterialInitialLocalAngularPosition", 2 } } },
		{ typeof(Rune_Embed_View), new Dictionary<string, int> { { "essenceEmbedSlots", 3 } } },   // a rune's three essence slots
		// the co-op waiting room: a warning and an overlay per team slot (six), the players' button places for two and three
		{ typeof(CoopPlay_Lobby_View), new Dictionary<string, int> { { "warning_PS", 6 }, { "overlay", 6 }, { "twoPlayerButtonPos", 2 },
			{ "threePlayerButtonPos", 3 }, { "bgs", 1 } } },
		// the co-op team selection's footer: five card and rune places
		{ typeof(Inventory_MultiSelection_FooterPanel), new Dictionary<string, int> { { "cardIcons_T", 5 }, { "runeIcons_T", 5 }, { "warningGrow_PS", 5 } } },
		{ typeof(MerchandiseGridOption), new Dictionary<string, int> { { "specialFlare", 2 } } },   // a good's two turning flares
		{ typeof(DailyCheckinV13_Prefab), new Dictionary<string, int> { { "oneDayIcons", 7 } } },   // a week's days (dailyCheckinV13Max)
		// the party event's main screen: a score and a battle count for each of the three groups (PartyModeManager.Team)
		{ typeof(PartyMode_Main_View), new Dictionary<string, int> { { "teamScores_TC", 3 }, { "teamRemainingBattle_TC", 3 } } },
		{ typeof(StoryPanel), new Dictionary<string, int> { { "panel_Sprites", 13 } } },   // a story's cover and its zone's stage items
		// the arena's building lists: five building places; a defense team's five slots (its detail, the picker's footer)
		{ typeof(Arena_FacilityList_View), new Dictionary<string, int> { { "facilities", 5 } } },
		{ typeof(Arena_DefenseFacilityList_View), new Dictionary<string, int> { { "facilities", 5 } } },
		{ typeof(Arena_DanFacilityList_View), new Dictionary<string, int> { { "facilities", 5 } } },
		{ typeof(Arena_MultiButtonTopMenuBar), new Dictionary<string, int> { { "buttons", 3 }, { "buttons_Sprite", 3 }, { "buttons_TC", 3 } } },   // the records' tabs
		{ typeof(Arena_DefenseTeamDetail), new Dictionary<string, int> { { "slotContainer", 5 }, { "cardIconContainer", 5 }, { "eaIconContainer", 5 },
			{ "monsterDetailContainer", 5 }, { "hp_TC", 5 }, { "attack_TC", 5 } } },
		{ typeof(Arena_DefenseTeamMultiSelection_FooterPanel), new Dictionary<string, int> { { "cardIcons_T", 5 }, { "menuIconsContainer_T", 5 }, { "warningGrow_PS", 5 } } },
		{ typeof(GuildWarfare_Map_View), new Dictionary<string, int> { { "_floorsLocation", 25 } } },   // the war map's 25 floor places
		{ typeof(GuildWarfare_Map_TopBar), new Dictionary<string, int> { { "showingTime_TS", 4 }, { "pendingTime_TS", 4 } } },   // its timer's four digits
		{ typeof(PowerUpEffect), new Dictionary<string, int> { { "food_GO", 5 }, { "food_GORend", 5 } } },   // the power-up's five material slots
		// a card's frame: its five element sprites, its five refine level marks
		{ typeof(CardView_CardFrame), new Dictionary<string, int> { { "element_SpriteNames", 5 }, { "frameComponents.refineLevelSprite", 5 } } },
		{ typeof(EvoluteEffect2), new Dictionary<string, int> { { "food_GOs", 5 } } },   // the evolve's five material slots
		// the slot machine's three columns and three attempt digits; its result's three icons and their particles' colours
		{ typeof(WorldMap_SlotMachineController), new Dictionary<string, int> { { "iconColumns", 3 }, { "digits", 3 } } },
		{ typeof(WorldMap_SlotMachineItems_Animation), new Dictionary<string, int> { { "iconsContainer", 3 }, { "psForColorize", 3 } } },
		// the budo bracket: sixteen participants (their paths: BudoBracket.Paths), the entered team's five places
		{ typeof(BuDoBattle_Tournament_Bracket_View), new Dictionary<string, int> { { "participants", 16 }, { "teamPosition", 5 } } },
		// the reward box's three tabs (mission, time-limited, normal)
		{ typeof(Reward_MultiButtonTopMenuBar), new Dictionary<string, int> { { "buttons", 3 }, { "buttons_Sprite", 3 }, { "buttons_TC", 3 } } },
		{ typeof(RuneViewFullTeamPanel), new Dictionary<string, int> { { "slotContainers_T", 6 } } },   // a team's rune panel: its six slots
	};

	// The views whose code uses the shared right button without turning it on: their prefabs have it on.
	static readonly Type[] RIGHT_BUTTON = { typeof(Shop_DrawCardsResult_View), typeof(WorldMap_BlackHole_View),
		typeof(Inventory_Sell_Ingredients_View), typeof(Shop_Merchant_Multi_Purchase_View), typeof(Arena_SelectMultiDefenseTeammate_View),
		typeof(Inventory_Inventory_View), typeof(RunesEssence_Sell_View), typeof(Runes_Sell_View), typeof(Inventory_Sell_View),
		typeof(Inventory_Convert_Ingredients_View), typeof(CoopPlay_Emoji_Setting_View), typeof(Social_Reward_History_View),
		typeof(Social_Reawrd_V17_View), typeof(Inventory_Upgrade_ResultV2), typeof(PersonalProfile_View),
		typeof(Guild_EditAnnouncement_View),   // the guild's texts saved by the right button
		typeof(Guild_EditDescription_View),
		// the galleries' sides, the furnaces' material selections' OK, the contact form's send
		typeof(Preferences_Gallery_View), typeof(Runes_Gallery_View), typeof(Photo_Gallery_View),
		typeof(Runes_Upgrade_Selection_Multi_View), typeof(RunesEssence_Upgrade_Selection_Multi_View),
		typeof(RunesEquipment_Upgrade_Selection_Multi_View), typeof(Preferences_ContactContent_View),
		};
	// The views whose code uses the shared left button without turning it on (the profile's background button).
	static readonly Type[] LEFT_BUTTON = { typeof(PersonalProfile_View),
		typeof(Preferences_Gallery_View), typeof(Runes_Gallery_View), typeof(Photo_Gallery_View),   // the galleries' sides
		};

	static void Shape(Component component)
	{
		Arrays(component);
		Dictionary<string, Type[]> shapes;
		if (!SHAPES.TryGetValue(component.GetType(), out shapes)) return;
		foreach (KeyValuePair<string, Type[]> shape in shapes)
		{
			object value = component;
			foreach (string name in shape.Key.Split('.')) value = value.GetType().GetField(name).GetValue(value);
			foreach (Type type in shape.Value) Placeholders.Add(value as GameObject ?? ((Component)value).gameObject, type);
		}
	}

	// The inspector arrays of a component (a screen, a widget or a part of theirs) that its code indexes, once.
	// The arrays and widgets made in cells of their own (Placeholders.Aside), so the screens' points stay where they were.
	static readonly HashSet<Type> ASIDE_ARRAYS = new HashSet<Type> { typeof(Reward_MultiButtonTopMenuBar), typeof(Runes_Furnace_New_View),
		typeof(RunesEquipment_Furnace_View), typeof(RuneViewFullTeamPanel) };
	static readonly HashSet<PrefabLoader.ID> ASIDE_WIDGETS = new HashSet<PrefabLoader.ID> { PrefabLoader.ID.CA_MonsterPurchase_Prefab,
		PrefabLoader.ID.CA_GuildCanSendReward_Prefab, PrefabLoader.ID.MessageBox_Friend };

	public static void Arrays(Component component)
	{
		Dictionary<string, int> arrays;
		if (ARRAYS.TryGetValue(component.GetType(), out arrays))
			foreach (KeyValuePair<string, int> array in arrays)
			{
				object target = component;   // a field of the component, or of a part it holds ("part.field")
				string[] path = array.Key.Split('.');
				for (int i = 0; i < path.Length - 1; i++) target = target.GetType().GetField(path[i]).GetValue(target);
				System.Collections.ICollection value = (System.Collections.ICollection)target.GetType().GetField(path[path.Length - 1]).GetValue(target);
				if (value != null && value.Count > 0) continue;
				if (ASIDE_ARRAYS.Contains(component.GetType())) Placeholders.Aside(() => Placeholders.FillArray(target, path[path.Length - 1], array.Value, component.transform));
				else Placeholders.FillArray(target, path[path.Length - 1], array.Value, component.transform);
			}
	}

	// What a screen's prefab holds beside its View: the game-play result's actions and panels (WorldMap/Result_VP).
	static readonly Dictionary<ViewIndex, Type> BESIDE = new Dictionary<ViewIndex, Type>
	{
		{ ViewIndex.WORLDMAP_GAME_PLAY_RESULT, typeof(WorldMap_GamePlayResult_Actions) },
	};

	public static void Build(ViewController viewController)
	{
		paths = (Dictionary<ViewIndex, string>)typeof(ViewController)
			.GetField("_viewDictionary", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewController);
		foreach (KeyValuePair<ViewIndex, string> entry in paths)
		{
			GameObject prefab = (GameObject)Resources.Load(entry.Value, typeof(GameObject));
			if (prefab.GetComponent<View>() != null) continue;   // the first view's, built with its flags
			Type type;
			View view = (View)prefab.AddComponent(CLASSES.TryGetValue(entry.Key, out type) ? type : typeof(View));
			view.viewIdentifier = entry.Key;
			Placeholders.Fill(view, prefab.transform);
			if (BESIDE.TryGetValue(entry.Key, out type)) Placeholders.Fill(prefab.AddComponent(type), prefab.transform);
			view.titleBar.gameObject.SetActive(false);   // its placeholder would stand over the shared one's buttons
			view.titleBar = null;   // left empty in the prefabs: the view controller's shared ones serve (View.Setup)
			view.backBtn = null;
			view.infoBtn = null;
			view.menuBtn_R = null;
			view.menuBtn_L = null;
			view.haveRightButton = Array.Exists(RIGHT_BUTTON, type => type.IsInstanceOfType(view));
			view.haveLeftButton = Array.Exists(LEFT_BUTTON, type => type.IsInstanceOfType(view));
			foreach (Component component in prefab.GetComponentsInChildren<Component>(true)) Shape(component);   // the view and the widgets it holds
			view.haveInfoButton = entry.Key == ViewIndex.WORLDMAP_FLOOR || entry.Key == ViewIndex.WORLDMAP_SLOTMACHINE;   // the two whose Setup wires it
			// the play-confirm's team strip, across the screen at y 180 from the top (behind the placeholders' buttons): a
			// finger on it picks a team
			if (view is WorldMap_PlayConfirm_View) ((WorldMap_PlayConfirm_View)view).selectionPanelContainer_T.localPosition = new Vector3(0f, -180f, 10f);
			if (view is Guild_Main_View) view.viewType = View.ViewType.GUILD;   // a guild screen (its title bar's warfare button works there only)
			ArenaPrefabs.Shape(view);   // the arena's buttons placed and named (host/Program.Arena.cs)
		}
		BudoBracket.Paths();
		SharedObjects();
	}

	// The widget prefabs (those the prefab library's builder made keep theirs).
	public static void Widgets()
	{
		foreach (KeyValuePair<PrefabLoader.ID, Type> widget in WIDGETS)
		{
			GameObject prefab = (GameObject)Resources.Load("Prefabs/" + widget.Key);
			Action make = () => { foreach (Component part in Placeholders.Add(prefab, widget.Value).GetComponentsInChildren<Component>(true)) Shape(part); };   // the widget and its parts
			if (!widget.Value.IsAbstract && prefab.GetComponent(widget.Value) == null)
				if (ASIDE_WIDGETS.Contains(widget.Key)) Placeholders.Aside(make);
				else make();
			if (prefab.GetComponent<Collider>() == null) prefab.AddComponent<BoxCollider>();   // a widget is touched (and laid out) by its collider
		}
		Placeholders.Aside(GuildWatch.RedRewardPopUpButtons);
		// the list rows ListPrefab copies by ID (ScrollMenuOptionFloor_Prefab ...): each holds the class of its name
		foreach (PrefabLoader.ID id in Enum.GetValues(typeof(PrefabLoader.ID)))
		{
			Type row = typeof(BootLoader).Assembly.GetType(id.ToString().Replace("_Prefab", ""));
			GameObject prefab = (GameObject)Resources.Load("Prefabs/" + id);
			if (WIDGETS.ContainsKey(id) || row == null || !typeof(MonoBehaviour).IsAssignableFrom(row) || row.IsAbstract || prefab.GetComponent(row) != null) continue;
			Placeholders.Add(prefab, row);
			if (prefab.GetComponent<Collider>() == null) prefab.AddComponent<BoxCollider>();
		}
		// the team strip's slider: its own collider, over the strip's slots (x 50..650; the slot under the cursor at 290..350)
		TeamViewSelectionCursor slider = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.TeamSelectionPanel_Prefab)).GetComponent<TeamViewSelectionPanel>().sliderButton;
		slider.BoxCollider = slider.GetComponent<BoxCollider>();
		slider.BoxCollider.size = new Vector3(600f, 60f, 1f);
		slider.transform.localPosition = new Vector3(350f, 0f, 0f);
		// the express's stage row: its proceed button is a button of its own beside the row's text, in front of the row
		GameObject proceed = new GameObject("proceedBtn");
		proceed.transform.parent = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.ScrollMenuOptionExpressStage_Prefab)).transform;
		proceed.transform.localPosition = new Vector3(200f, 0f, -1f);
		proceed.transform.parent.GetComponent<ScrollMenuOptionExpressStage>().proceedBtn = (Button)Placeholders.Add(proceed, typeof(Button));
		proceed.transform.parent.GetComponent<BoxCollider>().size = new Vector3(600f, 150f, 1f);   // a row's height: the list lays its rows out by it
		// the soul shop's purchase popup (itself a button): its close, plus, minus and confirm buttons are buttons of their
		// own, side by side in front of it (filled, each would be the popup, hidden with the plus and minus)
		SoulPurchasePopUpDialog soulPurchase = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.SoulPurchasePopUpDialog_Prefab)).GetComponent<SoulPurchasePopUpDialog>();
		string[] soulButtons = { "closeBtn", "plusBtn", "minusBtn", "confirmBtn" };
		Placeholders.Aside(() => {
			for (int i = 0; i < soulButtons.Length; i++)
			{
				GameObject soulButton = new GameObject(soulButtons[i]);
				soulButton.transform.parent = soulPurchase.transform;
				soulButton.transform.localPosition = new Vector3(-240f + 160f * i, -200f, -1f);
				typeof(SoulPurchasePopUpDialog).GetField(soulButtons[i]).SetValue(soulPurchase, Placeholders.Add(soulButton, typeof(Button)));
			}
		});
		// the list's drag layer lets a finger through to the row behind it (the row is tapped, the list scrolls)
		// (a list's, a grid's)
		((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.List_Prefab)).GetComponent<ListPrefab>().dragDetectionLayer.GetComponent<Button>().passThrough = true;
		((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.Grid_Prefab)).GetComponent<GridPrefab>().dragDetectionLayer.passThrough = true;
		// the play-confirm footer: the party and budo team screens place it by its renderer's bounds
		GameObject footer = (GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.PlayConfirm_FooterPanel);
		if (footer.GetComponent<Renderer>() == null) Placeholders.Add(footer, typeof(MeshRenderer));
		// the sort menu's filter: its result strip copies filter buttons, its sample's and its reset button (both filter
		// buttons in the prefab)
		FilterObject filter = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.InventoryFilter_Prefab)).GetComponent<FilterObject>();
		Placeholders.Add(filter.resultSample, typeof(InventoryFilterButton));
		GameObject reset = filter.reset_Button.gameObject;
		UnityEngine.Object.DestroyImmediate(filter.reset_Button);
		filter.reset_Button = (Button)Placeholders.Add(reset, typeof(InventoryFilterButton));
		// the sort menu's choice: its label on its button
		SortingOptionButton sortChoice = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.SortingOptionButton_Prefab)).GetComponent<SortingOptionButton>();
		sortChoice.button_TC.transform.parent = sortChoice.button.transform;
		// a guild member's row, 122 high (Guild_MemberList_View places its rows so), as the list steps its rows by the row's collider
		((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.ScrollMenuOptionGuildMember_Prefab)).GetComponent<BoxCollider>().size = new Vector3(600f, 122f, 1f);
		// the slot machine's icons, one above the other in a column, as high as its prefab sets them apart
		((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.WorldMap_SlotMachine_Prefab)).GetComponent<WorldMap_SlotMachineController>().iconSizeY = 100f;
		GameObject chatCamera = (GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.ChatCam_Prefab);
		if (chatCamera.GetComponent<Camera>() == null) chatCamera.AddComponent<Camera>();   // the chat's own camera
		// the built-in sounds, one slot per SfxId, as AudioLoader indexes them (a blank clip each)
		AudioList sounds = ((GameObject)Resources.Load("Prefabs/" + PrefabLoader.ID.AudioList_Prefab)).GetComponent<AudioList>();
		sounds.audio_AudC = Array.ConvertAll((TOS.SfxId[])Enum.GetValues(typeof(TOS.SfxId)), id => (AudioClip)Resources.Load("Sounds/" + id, typeof(AudioClip)));
	}

	// The scene's card options (the host prints the options it shows).
	public static CardOptions_View cardOptions;

	// The BootLoader scene's objects that views find there: each sets its instance as it starts (the shared materials:
	// a card view's monster shadow, CardView_CardMonster).
	static void SharedObjects()
	{
		foreach (Type type in new[] { typeof(CardOptions_View), typeof(SortingOptions), typeof(MaterialLib) })
		{
			GameObject go = new GameObject(type.Name);
			go.SetActive(false);
			Component shared = go.AddComponent(type);
			Placeholders.Fill(shared, go.transform);
			Shape(shared);
			go.SetActive(true);
			if (!(shared is CardOptions_View)) continue;
			cardOptions = (CardOptions_View)shared;
			go.transform.SetParent(((MenuLayer)UnityEngine.Object.FindObjectOfType(typeof(MenuLayer)))._menuContainer_T, false);   // a pop-up panel
		}
		// the card options' extra buttons stand in a row: the lock's beside the bookmark's
		cardOptions.extraOptionL2_T.localPosition = cardOptions.extraOptionL1_T.localPosition + new Vector3(140f, 0f, 0f);
		EngineHost.SetResource("GameplayAssetBundleResources/gameplay_texture_T512_RGBA4_R", new Texture2D(2, 2));   // the shadows' sheet (blank)
		// the sound effects the menus play too (the slot machine's coin): blank clips, as the battle's scene has them
		foreach (Sound1.Sound1AudioClip clip in Enum.GetValues(typeof(Sound1.Sound1AudioClip)))
			EngineHost.SetResource("PreloadedSound1/" + clip, Resources.Load<AudioClip>("PreloadedSound1/" + clip));
		GameObject sound = new GameObject("Sound1");
		Placeholders.Fill(sound.AddComponent<Sound1>(), sound.transform);
	}
}
