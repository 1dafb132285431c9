/*
 * Singleton that keeps the guild war client state: the user, guild and game-setting profiles, the
 * sorted list of active battles and the reward list. Server response objects arrive through the
 * Set and Update methods, which turn mission items into GuildWarBattleInfo entries. Readers get
 * read-only views or copies. Values that must survive a restart, such as the current battle id,
 * the wave and the mode flag, live in player prefs rather than in fields. GetInstance creates the
 * component and calls Init, which must run before any method that touches the profiles or the
 * battle list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameJSON;
using System;
using OBDEZA;

public class GuildWarController : MonoBehaviour, IManager, IMNotificationObserver {
	/// <summary>
	/// Reward entry that carries the server's guild war info text as its message, plus the name of
	/// the battle's owner.
	/// </summary>
	public class GuildWarReward : Reward
	{
		public int monsterIcon;
		public string ownerName;

		public GuildWarReward(GameJSON.Reward json) : base(json)
		{
			message = json.guildWarRewardInfo;
			ownerName = json.guildWarOwnerName;
		}

		public GuildWarReward()
		{
		}
	}

	public enum BattleSortMode
	{
		None = 0,
		EndTimeAscending,
		ProgressDescending,
	}
	
	public enum FloorDifficulty
	{
		Easy = 0,
		Normal,
		Hard,
		COUNT,
	}
	
	public enum FailReason
	{
		Nil = 0,
		NotEnoughMultiplayStamina,
	}

	private static GuildWarController _instance = null;
	private bool _CanUseRedCrystal = false;
	/// <summary>
	/// Backed by player prefs, so each read and write goes to storage and the value persists across
	/// sessions and instances. The properties below work the same way, each with its own key and a
	/// zero, empty or false default.
	/// </summary>
	public bool isGuildWar
	{
		get
		{
			return IMPlayerPrefManager.GetBool("GUILDWAR_MODE", false);
		}
		set
		{
			IMPlayerPrefManager.SetBool("GUILDWAR_MODE", value);
		}
	}

	public bool CanUseRedCrystal {
		get {
			return _CanUseRedCrystal;
		}
		set {
			_CanUseRedCrystal = value;
		}
	}

	private GuildWarGuildProfile _guildProfile;
	private GuildWarUserProfile _userProfile;
	private GuildWarGameSetting _gameSetting;
    public List<Helper> helperList = new List<Helper>();
    public string waveEnemyInfo = string.Empty;
	private List<GuildWarReward> rewards = new List<GuildWarReward>();
	public int currentBattleCreatorUid {
		set {
			IMPlayerPrefManager.SetInt("GUILDWAR_ENTER_CREATOR_UID", value);
		}
		get {
			return IMPlayerPrefManager.GetInt("GUILDWAR_ENTER_CREATOR_UID", 0);
		}
	}
	public string currentBattleId {
		set {
			IMPlayerPrefManager.SetString("GUILDWAR_ENTER_BATTLE_ID", value);
		}
		get {
			return IMPlayerPrefManager.GetString("GUILDWAR_ENTER_BATTLE_ID", string.Empty);
		}
	}
	public int enterBattleWave
	{
		get {
			return IMPlayerPrefManager.GetInt("GUILDWAR_ENTER_BATTLE_WAVE", 0);
		}
		set {
			IMPlayerPrefManager.SetInt("GUILDWAR_ENTER_BATTLE_WAVE", value);
		}
	}
	public int battleWave
	{
		get {
			return IMPlayerPrefManager.GetInt("GUILDWAR_BATTLE_WAVE", 0);
		}
		set {
			IMPlayerPrefManager.SetInt("GUILDWAR_BATTLE_WAVE", value);
		}
	}
	public bool isFirstTime
	{
		get {
			return IMPlayerPrefManager.GetBool("GUILDWAR_FIRST_TIME", false);
		}
		set {
			IMPlayerPrefManager.SetBool("GUILDWAR_FIRST_TIME", value);
		}
	}
	public int bonusCDforJoiner
	{
		get {
			return IMPlayerPrefManager.GetInt("GUILDWAR_CD_BONUS", 0);
		}
		set {
			IMPlayerPrefManager.SetInt("GUILDWAR_CD_BONUS", value);
		}
	}
	public int battleTimeLimitInSecond
	{
		get {
			return IMPlayerPrefManager.GetInt("GUILDWAR_TL", 0);
		}
		set {
			IMPlayerPrefManager.SetInt("GUILDWAR_TL", value);
		}
	}
	private List<GuildWarBattleInfo> _battleList;

	public IList<GuildWarReward> GetRewardList() {
		// Read-only wrapper over the live list, so later UpdateRewardList calls show through it.
		return rewards.AsReadOnly();
	}

	public void UpdateRewardList(GameJSON.Reward[] getReward) {
		// A null array keeps the current rewards. Any other array, even an empty one, replaces
		// them all.
		if (getReward == null)
			return;

		rewards.Clear();
		
		foreach (GameJSON.Reward reward in getReward) {
			GuildWarReward guildWarReward = new GuildWarReward(reward);
			rewards.Add(guildWarReward);
		}
	}

	/// <summary>
	/// Lazily adds the component to MainController's root object, initialises its data and
	/// registers it in the logic list, so all callers share one instance.
	/// </summary>
	public static GuildWarController GetInstance() {
		if (_instance != null) {
			return _instance;
		}
		
		GameObject __root = MainController.GetInstance().GetRoot();
		_instance = __root.AddComponent<GuildWarController>();
		_instance.Init();
		MainController.GetInstance().AddLogic(_instance);
		return _instance;
	}
	
	public static void ReleaseInstance() {
		MNotificationController.Instance().UnregisterObserver(_instance);
		if (_instance != null) {
			UnityEngine.Object.Destroy(_instance);
		}
		_instance = null;
	}
	
	public Type ClassType() {
		return GetType();
	}
	
	public void SaveAllToDisk() {	}
	public void LoadAllFromDisk() {	}
	public void MUpdate(float deltaTime) {	}
	public MainController.Flag GetFlag() {
		return MainController.Flag.kFlag_UpdateLoop;
	}

	private void _TestData()
	{
		// Fixed sample values: recovery 1800 seconds from now, and the war closing 24*60*60 =
		// 86400 seconds from now.
		_userProfile.nextRecoveryTime = Common.getTimeStamp() + 1800;
		_userProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Easy, 3);
		_userProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Normal, 1);
		_userProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Hard, 4);
		_guildProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Easy, 10);
		_guildProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Normal, 15);
		_guildProfile.SetCompletedFloorCountWithDifficulty(FloorDifficulty.Hard, 19);
		_guildProfile.warClosingTimestamp = Common.getTimeStamp() + 24 * 60 * 60;
		_gameSetting.timeLimitInMinute = 10;

	}
	public void SetGuildWarData(GuildWarUserData guildWarData, bool restore = false)
	{
		// Forwards the inner info only when every level of the nested response is present.
		// Otherwise nothing changes.
		if (guildWarData != null)
			if (guildWarData.data != null)
				if (guildWarData.data.guildWarData != null)
				SetGuildWarInfo(guildWarData.data.guildWarData);
	}
	public void SetGuildWarInfo(GuildWarInfoData guildWarData)
	{
		if (guildWarData != null)
        {
			int time = guildWarData.lastMissionStaminaRestore;
			int period = guildWarData.missionStaminaRestorePeriod;
			
			// For example, a last restore at 1000 with a 600-second period gives a next recovery
			// time of 1600.
			_userProfile.nextRecoveryTime = time + period;
			_guildProfile.Message = guildWarData.message;
			_guildProfile.EventMessage = guildWarData.eventMessage;

			if (guildWarData.playerMissionItem != null)
			{
				SetUserBattleInfo(guildWarData.playerMissionItem);
			}
        }
	}

	public void SetUserBattleInfo(GuildWarMissionItem playerMissionItem)
	{
		if (playerMissionItem != null)
		{
			GuildWarBattleInfo info = new GuildWarBattleInfo();

			// Seeding the new info with the old battle's progress makes Setup record that value as
			// the new info's prevProgress.
			if (_userProfile.userBattleInfo != null)
			{
				info.SetProgress(_userProfile.userBattleInfo.GetProgress());
			}

			// The server's remaining time becomes an absolute end timestamp by adding the current
			// time. The string uid and progress values are parsed to ints through MParser.
			info.Setup(
			playerMissionItem.battleId,
			playerMissionItem.title,
			MParser.ParseToInt(ref playerMissionItem.creatorUid, 0),
			playerMissionItem.creatorName,
			playerMissionItem.floorId,
			MParser.ParseToInt(ref playerMissionItem.progress, 0),
			MParser.ParseToInt(ref playerMissionItem.userProgress, 0),
			Common.getTimeStamp() + playerMissionItem.remainingTime,
			playerMissionItem.comments,
			playerMissionItem.difficulty,
			playerMissionItem.floorLimitation,
			playerMissionItem.canEnter,
			playerMissionItem.playerName,
			playerMissionItem.playerUid);

			_userProfile.userBattleInfo = info;
		}
	}

	public void UpdateGuildWarStatus(bool enable)
	{
		this.isGuildWar = enable;
	}

	public void ClearBattleList()
	{
		_battleList.Clear();
	}

	public void UpdateBattleInfo(GuildWarMission missionData)
	{
		
		// The list is emptied first, so the result holds only the items of this response. It also
		// means the progress lookup in UpdateMissionItem only finds items added earlier in the
		// same batch.
		this._battleList.Clear();

		if (missionData != null)
			if (missionData.data != null)
				if (missionData.data.missionItems != null)
				{
					foreach (GuildWarMissionItem item in missionData.data.missionItems)
					{
						UpdateMissionItem(item);
					}
				}
	}

	public void UpdateMissionItem(GuildWarMissionItem missionItem)
	{
		
		if (missionItem != null)
		{
			// progress starts as the listed progress of the same battle, so SetProgress below records that
			// value as prevProgress before setting this item's own progress.
			float currentProgress = MParser.ParseToInt(ref missionItem.progress, 0);
			// If several entries share the battle id, the last one in list order supplies the
			// value.
			foreach (GuildWarBattleInfo existing in _battleList)
			{
				if (existing.GetBattleId() == missionItem.battleId)
					currentProgress = existing.GetProgress();
			}
			
			string battleId = missionItem.battleId;
			int floorId = missionItem.floorId;
			string title = missionItem.title;
			int remainingTime = missionItem.remainingTime;
			int ownerUid = MParser.ParseToInt(ref missionItem.creatorUid, 0);
			string ownerName = missionItem.creatorName;
			int progress = (int)currentProgress;
			int userProgress = MParser.ParseToInt(ref missionItem.userProgress, 0);
			string attemptMessage = missionItem.comments;
			int difficulty = missionItem.difficulty;
			bool canEnter = missionItem.canEnter;
			string playerName = missionItem.playerName;
			int playerUid = missionItem.playerUid;
			string floorLimitation = missionItem.floorLimitation;
			
			GuildWarBattleInfo battleInfo = new GuildWarBattleInfo();
			battleInfo.Setup(battleId, title, ownerUid, ownerName, floorId, progress, userProgress, Common.getTimeStamp() + remainingTime, attemptMessage, difficulty, floorLimitation, canEnter, playerName, playerUid);
			battleInfo.SetProgress(MParser.ParseToInt(ref missionItem.progress, 0));
			_battleList.Add(battleInfo);
			// Re-sorting after every add keeps the list in CompareTo order at all times.
			_battleList.Sort();
		}
	}

	public void SetupAvailableMissionList(GuildWarMissionList missionData)
	{
		// Passes the mission items to the game setting only when the whole nested path is
		// non-null.
		if (missionData != null)
			if (missionData.data != null)
				if (missionData.data.missionItems != null)
					_gameSetting.UpdateGameSetting(missionData.data.missionItems);
	}

	public void Init() 
	{
		_gameSetting = new GuildWarGameSetting();
		_userProfile = new GuildWarUserProfile();
		_guildProfile = new GuildWarGuildProfile();
		// This is only an initial capacity; the list grows as items are added.
		_battleList = new List<GuildWarBattleInfo>(2);
	}
	
	void Start() {
	}

	public GuildWarUserProfile GetUserProfile()
	{
		return _userProfile;
	}

	public GuildWarGuildProfile GetGuildProfile()
	{
		return _guildProfile;
	}

	public GuildWarGameSetting GetGameSetting()
	{
		return _gameSetting;
	}

	public bool IsGuildWarEnabled()
	{
		// True only while the war has started and at least one of missions or rewards is enabled.
		return Game.runtimeData.isGuildWarStarted && (Game.runtimeData.isGuildWarMissionEnable || Game.runtimeData.isGuildWarRewardEnable);
	}

	/** 
	 * Get specific BattleInfo list, which contains GuildWarBattleInfo info.
	 */
	public IList<GuildWarBattleInfo> GetBattleInfoList(BattleSortMode sortMode) {	
		// Read-only view of the live list, which UpdateMissionItem keeps in CompareTo order.
		return _battleList.AsReadOnly();
	}
	
	/** 
	 * Get the GuildWarBattleInfo info with specific creator's uid.
	 * @param uid - uid of the creator of the guild war battle
	 */
	public GuildWarBattleInfo GetBattleInfoWithUid(int uid) {
		foreach (GuildWarBattleInfo info in _battleList)
		{
			// Returns a copy of the first match in sorted order, so edits made by the caller do
			// not reach the stored list.
			if (info.GetOwnerUid() == uid)
				return info.GetAsCopy();
		}
		return null;
	}
	
	/** 
	 * Get the GuildWarBattleInfo info with specific battle ID.
	 * @param battleId - information of this particular guild war battle
	 */
	public GuildWarBattleInfo GetBattleInfoWithBattleId(string battleId) {
		foreach (GuildWarBattleInfo info in _battleList)
		{
			// Matches when the stored id contains the given text, not only when the two are equal.
			// The first such entry in sorted order is copied.
			if (info.GetBattleId().Contains(battleId))
				return info.GetAsCopy();
		}
		return null;
	}

	public bool CreateBattle(FloorDifficulty difficulty) {
		return false;
	}
	
	public void JoinBattle(string battleId, Action onSuccess, Action onFail) {
	}
	
	public bool CanCreateBattle()
	{
		return true;
	}

	public bool CanJoinBattle(out FailReason failReason)
	{
		failReason = FailReason.Nil;
		return true;
	}

	public void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null) {
	}
}
