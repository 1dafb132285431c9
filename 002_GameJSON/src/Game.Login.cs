using System;
using System.Collections.Generic;
using System.Linq;
using Native;

/// <summary>
/// Login and the data download after it, and logout. Login sends "user/login" with the device's
/// key; on a good reply each game-data table is downloaded in turn ("&lt;server&gt;/tosapi/&lt;table&gt;",
/// GameJSON.GameData) and handed to its setter, then the reply (GameJSON.Login) becomes the runtime
/// user (SetUser, with the session) and its data (SetData and the progress lists): the user's cards
/// and progress read the tables (monsters, floors), as GameStateManager restores the tables before
/// the user; finally the
/// state is committed to the cache, so that a floor entered later (which sets floorDataReady) can
/// be resumed from it after a restart (GameStateManager.Restore). The login itself leaves the
/// resume flag as it is: with no floor in play there is nothing to resume.
/// </summary>
public partial class Game
{
	public partial class RuntimeData
	{
		/// <summary>
		/// The day (server time, in days since 1970) of the last daily update of this runtime data;
		/// none at the start (and after a logout), so the first view on the daily-update list logs in.
		/// </summary>
		public int dailyUpdateDay = -1;
	}

	const string DEVICE_KEY_PREF = "GAME_DEVICE_KEY";
	const string LOCAL_USER_PREF = "GAME_LOCAL_USER";

	/// <summary>
	/// The key this device logs in with: made once and kept in the preferences, so the server
	/// gives back the same user.
	/// </summary>
	public static string deviceKey
	{
		get
		{
			string key = IMPlayerPrefManager.GetString(DEVICE_KEY_PREF, string.Empty);
			if (string.IsNullOrEmpty(key))
			{
				key = Guid.NewGuid().ToString("N");
				IMPlayerPrefManager.SetString(DEVICE_KEY_PREF, key);
			}
			return key;
		}
	}

	/// <summary>
	/// The settings the server gives before login ("config/&lt;platform&gt;", GameJSON.Config, a
	/// reply without the usual envelope), asked as the landing is tapped: kept with SetConfig;
	/// onDone runs either way, a failed or unreadable reply leaving the current settings.
	/// </summary>
	public static void RequestConfig(Action onDone)
	{
		API.Request("config/" + SystemInformation.Platform.ToLower(), (URLRequest request) => {
			GameJSON.Config config = null;
			try
			{
				config = JsonFx.Json.JsonReader.Deserialize<GameJSON.Config>(request.RespondText);
			}
			catch (Exception e)
			{
				Watchdog.LogError("[Game] config reply unreadable: " + e.Message);
			}
			SetConfig(config);
			RunAction(onDone);
		}, (URLRequest request) => {
			RunAction(onDone);
		}, API.Mode.SLIENT);
	}

	public static void Login(Action onSuccess)
	{
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{ "deviceKey", deviceKey },
			{ "loginType", (int)LoginType.Device },
			{ "deviceName", SystemInformation.DeviceModel },
		};

		API.Request("user/login", param, (URLRequest request) => {
			RespondChecker.Validate<GameJSON.Login>(request, (int respondCode, GameJSON.Login json) => {
				if (respondCode != ResponseCode.OK)
				{
					return;
				}
				DownloadGameData(() => {
					ApplyLogin(json);
					TutorialController.currentStepIndex = (int)TutorialController.Step.PHASE_OVER;   // a known user is past the tutorial
					GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
					RunAction(onSuccess);
				});
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// A new runtime user from the login reply: the envelope (with the session), the login data
	/// and the progress lists it carries.
	/// </summary>
	public static void ApplyLogin(GameJSON.Login json)
	{
		runtimeData.user = new User();
		runtimeData.userJson = new GameJSON.BaseJson() { respond = 1, errorMessage = string.Empty };
		SetUser(json);
		IMPlayerPrefManager.SetInt(LOCAL_USER_PREF, runtimeData.user.uid);

		GameJSON.Login.Data data = json.data ?? new GameJSON.Login.Data();
		SetData(data);
		SetLimitations(data.limitations);
		if (data.completedStageIds != null) SetCompletedStage(data.completedStageIds);
		if (data.unlockedStageIds != null) SetUnlockedStage(data.unlockedStageIds);
		if (data.completedFloorIds != null) SetCompletedFloor(data.completedFloorIds);
		if (data.playedFloorIds != null) SetPlayedFloor(data.playedFloorIds);
		if (data.lockedFloorIds != null) SetLockedFloor(data.lockedFloorIds);
		if (data.collectedMonsterIds != null) SetCollectedMonster(data.collectedMonsterIds);
		if (data.appearedMonsterIds != null) SetAppearedMonster(data.appearedMonsterIds);
		if (data.guildMembers != null) SetUserGuildMembers(data.guildMembers);
		if (!string.IsNullOrEmpty(data.dailyMessage)) runtimeData.dailyMessage = data.dailyMessage;
		// the co-op emoji chosen on this device (CoopPlay_Emoji_Setting_View.SaveSettings), else the preset nine
		runtimeData.selectedEmoji = GameStateManager.StringToIntArray(IMPlayerPrefManager.GetString("RUNTIME_EMOJI_SETTING", Emoji.defaultEmojiSetting));
		Core.MarkDailyUpdated();
		if (Config.chatOn) ChatManager.InstantConnect();   // the chat on: a signed-in member joins its guild's chat, as the setting's switch does
	}

	/// <summary>
	/// The game-data tables in download order (stages before floors, which are filed under them)
	/// and the setter each reply goes to.
	/// </summary>
	public static readonly KeyValuePair<string, Action<GameJSON.GameData.Data>>[] gameDataTables = new KeyValuePair<string, Action<GameJSON.GameData.Data>>[] {
		_Table("normalSkills", d => SetNormalSkillsData(d.normalSkills)),
		_Table("monsters", d => SetMonstersData(d.monsters)),
		_Table("refineSkills", d => SetRefineLevelData(d.refineSkills)),
		_Table("combineSkills", d => SetCombineNormalSkillsData(d.combineSkills)),
		_Table("teamSkills", d => SetTeamSkillData(d.teamSkills)),
		_Table("specialEventSkills", d => SetSpecialEventStageData(d.specialEventSkills)),
		_Table("stories", d => SetStoriesData(d.stories)),
		_Table("zones", d => SetZonesData(d.zones)),
		_Table("stages", d => SetStagesData(d.stages)),
		_Table("floors", d => SetFloorsData(d.floors)),
		_Table("worlds", d => SetWorldsData(d.worlds)),
		_Table("multiplayRankFloors", d => SetMultiplayRankFloor(d.multiplayRankFloors)),
		_Table("dragonList", d => SetFeverData(d.dragonList)),
		_Table("monsterSkins", d => SetMonsterSkinData(d.monsterSkins)),
		_Table("runeEssenceGenus", d => SetRuneEssenceGenusData(d.runeEssenceGenus)),
		_Table("guildLevels", d => SetGuildLevelData(d.guildLevels)),
		_Table("inventoryMove", d => SetGameData(new GameJSON.GameData() { respond = 1, data = d })),
	};

	static KeyValuePair<string, Action<GameJSON.GameData.Data>> _Table(string name, Action<GameJSON.GameData.Data> apply)
	{
		return new KeyValuePair<string, Action<GameJSON.GameData.Data>>(name, apply);
	}

	/// <summary>
	/// Downloads every table in turn; onDone runs after the last one was applied. A failed
	/// table stops the chain (RespondChecker has shown the error).
	/// </summary>
	public static void DownloadGameData(Action onDone)
	{
		_DownloadTable(0, onDone);
	}

	static void _DownloadTable(int index, Action onDone)
	{
		if (index >= gameDataTables.Length)
		{
			RunAction(onDone);
			return;
		}
		KeyValuePair<string, Action<GameJSON.GameData.Data>> table = gameDataTables[index];
		API.DataRequest(table.Key, (URLRequest request) => {
			RespondChecker.Validate<GameJSON.GameData>(request, (int respondCode, GameJSON.GameData json) => {
				if (respondCode != ResponseCode.OK) return;
				table.Value(json.data ?? new GameJSON.GameData.Data());
				_DownloadTable(index + 1, onDone);
			});
		});
	}

	/// <summary>
	/// Forgets the signed-in user: the cached state is cleared, nothing is restored on resume,
	/// and the runtime data starts empty (the next start logs in again).
	/// </summary>
	public static void Logout()
	{
		GameStateManager.RemoveAllCache();
		restoreOnResume = false;
		IMPlayerPrefManager.SetInt(LOCAL_USER_PREF, 0);
		runtimeData = new RuntimeData();
		API.last_request_url = string.Empty;
	}
}
