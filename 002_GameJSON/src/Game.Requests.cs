using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Requests the views call on Game that no piece declares: reward lists, user sync, budo battle
/// and single-player PVE rewards, lucky draw, stamina, monster refine/charge, inventory moves,
/// account binding/registration, floor clear/fail, and local helpers around them (wave
/// progress, sub names, merge bonuses, clipboard, floor tips). Each sends its request through
/// API.Request, applies the reply's user envelope (SetUser) and calls back on success.
/// </summary>
public partial class Game
{
	#region Plumbing

	/// <summary>
	/// path with param; on success the user envelope is applied, then apply(json) and onSuccess;
	/// any other code calls onFail.
	/// </summary>
	static void _Request<T>(string path, Dictionary<string, object> param, Action<T> apply, Action onSuccess, Action onFail, API.Mode mode = API.Mode.NORMAL) where T : GameJSON.BaseJson
	{
		API.Request(path, param ?? new Dictionary<string, object>(), (URLRequest request) => {
			RespondChecker.Validate<T>(request, (int respondCode, T json) => {
				if (respondCode != ResponseCode.OK || json == null)
				{
					RunAction(onFail);
					return;
				}
				SetUser(json);
				if (apply != null) apply(json);
				RunAction(onSuccess);
			});
		}, mode);
	}

	#endregion

	#region Rewards

	static List<Reward> _RewardsOf(GameJSON.UserRewardList json)
	{
		return json.data == null || json.data.rewards == null ? new List<Reward>() : json.data.rewards.Select(r => new Reward(r)).ToList();
	}

	/// <summary>
	/// The reward box's pages: normal, time-limited and mission rewards, each its own list.
	/// </summary>
	public static void GetNormalRewardList(Action onSuccess)
	{
		_Request<GameJSON.UserRewardList>("user/reward/list", new Dictionary<string, object>() { { "category", "normal" } },
			json => { runtimeData.normalRewards = _RewardsOf(json); SetRewards(json.data == null ? null : json.data.rewards); }, onSuccess, null);
	}

	public static void GetTimeLimitedRewardList(Action onSuccess)
	{
		_Request<GameJSON.UserRewardList>("user/reward/list", new Dictionary<string, object>() { { "category", "timeLimited" } },
			json => { runtimeData.timeLimitedRewards = _RewardsOf(json); }, onSuccess, null);
	}

	public static void GetMissionRewardList(Action onSuccess)
	{
		_Request<GameJSON.UserRewardList>("user/reward/list", new Dictionary<string, object>() { { "category", "mission" } },
			json => { runtimeData.missionRewards = _RewardsOf(json); }, onSuccess, null);
	}

	#endregion

	#region User

	/// <summary>
	/// Fetches the user's current state; silent (no waiting screen) unless showLoading.
	/// </summary>
	public static void SyncUserInfo(Action onSuccess, bool showLoading = true)
	{
		_Request<GameJSON.BaseJson>("user/info", null, null, onSuccess, null, showLoading ? API.Mode.NORMAL : API.Mode.SLIENT);
	}

	/// <summary>
	/// Refills stamina for diamonds; short of diamonds, onInsufficentDiamond runs and nothing is
	/// sent.
	/// </summary>
	public static void RecoverStamina(Action onSuccess, Action onInsufficentDiamond)
	{
		if (CheckUserOutOfDiamond())
		{
			RunAction(onInsufficentDiamond);
			return;
		}
		_Request<GameJSON.BaseJson>("user/diamond/restore_stamina", null, null, () => { UserInfoUpdated(); RunAction(onSuccess); }, null);
	}

	/// <summary>
	/// Sub names (titles) gained since the player last looked (the newest seen time is kept on
	/// the device).
	/// </summary>
	public static int GetNewSubNameCount()
	{
		int lastSeen = IMPlayerPrefManager.GetInt("SUBNAME_LAST_SEEN", 0);
		return runtimeData.userSubNames.Count(s => s.created > lastSeen);
	}

	public static GameJSON.UserSubname GetUserSubNameInfo(int subNameId)
	{
		return runtimeData.userSubNames.FirstOrDefault(s => s.id == subNameId);
	}

	#endregion

	#region Budo battle and single-player PVE

	public static void GetBudoRewardList(Action onSuccess, Action onFail = null)
	{
		_Request<GameJSON.BudoRewardInfo>("floor/budobattle/reward/list", null, json => {
			BudoBattleManager manager = BudoBattleManager.GetInstance();
			manager.rewardAvailable = json.data == null || json.data.rewardList == null ? new BudoRewardItem[0]
				: json.data.rewardList.Select(r => new BudoRewardItem(r)).ToArray();
			if (json.data != null) manager.totalBudoPVEScore = json.data.currentScore;
		}, onSuccess, onFail);
	}

	public static void ClaimBudoReward(BudoRewardItem item, string rewardId, Action onSuccess, Action onFail, int quantity = 1)
	{
		_Request<GameJSON.BudoRewardInfo>("floor/budobattle/reward/claim", new Dictionary<string, object>() {
			{ "rewardId", rewardId }, { "quantity", quantity } },
			json => { if (json.data != null && json.data.stackableMonsterIds != null) UpdateIsNewStackableMonsters(json.data.stackableMonsterIds); },
			onSuccess, onFail);
	}

	public static void ResetBudoBattle(Action onSuccess, Action onFail)
	{
		_Request<GameJSON.BaseJson>("floor/budobattle/reset", null, null, onSuccess, onFail);
	}

	/// <summary>
	/// The name of the user's own bracket slot; the reply is the tournament with it, which the bracket reopened shows.
	/// </summary>
	public static void SetBudoBattleName(string name, Action onSuccess, Action onFail)
	{
		_Request<GameJSON.BuDoBattleData>("floor/budobattle/name", new Dictionary<string, object>() { { "name", name ?? string.Empty } },
			json => BudoBattleManager.GetInstance().SetBudoBattleInfo(json), onSuccess, onFail);
	}

	/// <summary>
	/// The helpers offered for a budo battle floor.
	/// </summary>
	public static void GetBudoHelperList(int floorId, Action<List<Helper>> onSuccess, Action onFail)
	{
		API.Request("floor/budobattle/helpers", new Dictionary<string, object>() { { "floorId", floorId } }, (URLRequest request) => {
			RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
				if (respondCode != ResponseCode.OK)
				{
					RunAction(onFail);
					return;
				}
				List<Helper> helpers = GetHelperList(json.data == null ? null : json.data.alluserList);
				BudoBattleManager.GetInstance().helpers = helpers;
				RunAction(onSuccess, helpers);
			});
		});
	}

	public static List<SinglePlayerPVERewardItem> singlePlayerPVERewards = new List<SinglePlayerPVERewardItem>();
	public static int singlePlayerPVEScore;

	public static void GetSinglePlayerPVERewardList(Action onSuccess, Action onFail, Action onExpired)
	{
		API.Request("singlepve/reward/list", (URLRequest request) => {
			RespondChecker.Validate<GameJSON.SinglePlayerPVERewardList>(request, (int respondCode, GameJSON.SinglePlayerPVERewardList json) => {
				switch (respondCode)
				{
					case ResponseCode.OK:
						SetUser(json);
						singlePlayerPVERewards = json.data == null || json.data.rewardList == null ? new List<SinglePlayerPVERewardItem>()
							: json.data.rewardList.Select(r => new SinglePlayerPVERewardItem(r)).ToList();
						singlePlayerPVEScore = json.data == null ? 0 : json.data.currentScore;
						RunAction(onSuccess);
						break;
					case ApiResult.ExpiredSession:
						RunAction(onExpired);
						break;
					default:
						RunAction(onFail);
						break;
				}
			});
		});
	}

	public static void PurchaseSinglePlayerPVEReward(SinglePlayerPVERewardItem item, Action onSuccess, Action onFail, string rewardId, int quantity = 1)
	{
		_Request<GameJSON.BaseJson>("singlepve/reward/claim", new Dictionary<string, object>() {
			{ "rewardId", rewardId }, { "quantity", quantity } }, null, onSuccess, onFail);
	}

	#endregion

	#region Lucky draw

	/// <summary>
	/// One draw on the option's machine; onSuccess gets the cards and stackable monsters gained
	/// (and the extra ones), onInsufficient runs when the user cannot pay.
	/// </summary>
	public static void LuckyDraw(LuckydrawOption option, Action<List<int>, int, List<int>, int> onSuccess, Action onInsufficient)
	{
		API.Request("user/luckydraw", new Dictionary<string, object>() {
			{ "luckyDrawId", option.id }, { "type", (int)option.type } }, (URLRequest request) => {
			RespondChecker.Validate<GameJSON.LuckyDraw>(request, (int respondCode, GameJSON.LuckyDraw json) => {
				if (respondCode != ResponseCode.OK)
				{
					RunAction(onInsufficient);
					return;
				}
				SetUser(json);
				int[] cardIds = json.data == null || json.data.cardIds == null ? new int[0] : json.data.cardIds;
				int[] stackable = json.data == null || json.data.stackableMonsterIds == null ? new int[0] : json.data.stackableMonsterIds;
				UpdateIsNewCard(cardIds);
				UpdateIsNewStackableMonsters(stackable);
				if (json.data != null) runtimeData.drawMachineEffectType = json.data.machineEffectType;
				RunAction(onSuccess, cardIds.ToList(), json.data == null ? 0 : json.data.extraCardId, stackable.ToList(), json.data == null ? 0 : json.data.extraStackableMonsterId);
			});
		});
	}

	#endregion

	#region Monsters and inventory

	/// <summary>
	/// Clears the picked materials of the monster upgrade.
	/// </summary>
	public static void ResetMonsterUpgradeChildren()
	{
		runtimeData.monsterUpgradeCurrentIndex = -1;
		runtimeData.monsterUpgradeCurrentSelectedCard = null;
		runtimeData.monsterUpgradeBonus = 0;
	}

	/// <summary>
	/// Refines card; onSuccess gets the refine floor's data the reply carries.
	/// </summary>
	public static void RefineMonster(Card card, Action<GameJSON.CardRefine.Data> onSuccess)
	{
		_Request<GameJSON.CardRefine>("card/refine", new Dictionary<string, object>() { { "targetCardId", card.cardId } },
			json => RunAction(onSuccess, json.data), null, null);
	}

	public static void ChargeMonster(Card card, Action onSuccess)
	{
		_Request<GameJSON.BaseJson>("card/charge", new Dictionary<string, object>() { { "targetCardId", card.cardId } }, null, onSuccess, null);
	}

	/// <summary>
	/// Moves the picked cards into the ingredient inventory.
	/// </summary>
	public static void MoveInventoryItem(List<int> cardIds, Action onSuccess, Action onFail)
	{
		_Request<GameJSON.BaseJson>("card/inventoryMove", new Dictionary<string, object>() {
			{ "targetCardIds", string.Join(",", (cardIds ?? new List<int>()).Select(i => i.ToString()).ToArray()) } },
			null, onSuccess, onFail);
	}

	#endregion

	#region Material merge bonus

	public static List<int> GetMaterialMergeBonusList(List<int> materialMonsterIds)
	{
		if (materialMonsterIds == null) return new List<int>();
		return materialMonsterIds.Where(IsInMergeBonusList).Distinct().ToList();
	}

	public static bool IsInMergeBonusList(int monsterId)
	{
		return runtimeData.specificMaterialMergeLists.Any(m => m.monsterId == monsterId);
	}

	/// <summary>
	/// The extra experience the listed materials give the target card.
	/// </summary>
	public static int GetMaterialMergeBonus(List<int> materialMonsterIds, Card target)
	{
		if (materialMonsterIds == null) return 0;
		int bonus = 0;
		foreach (int monsterId in materialMonsterIds)
		{
			SpecificMaterialMergeInfo info = runtimeData.specificMaterialMergeLists.FirstOrDefault(m => m.monsterId == monsterId);
			if (info != null && (info.targetMonsterIds == null || info.targetMonsterIds.Length == 0 || (target != null && info.targetMonsterIds.Contains(target.monsterId))))
			{
				bonus += info.bonusExp;
			}
		}
		return bonus;
	}

	/// <summary>
	/// The experience a material gives the target in place of its usual merge experience; 0 when
	/// no override applies.
	/// </summary>
	public static int GetMaterialMergeOverride(int materialMonsterId, Card target)
	{
		SpecificMaterialMergeOverrideInfo info = runtimeData.specificMaterialMergeOverrideLists.FirstOrDefault(m =>
			m.monsterId == materialMonsterId && (m.targetMonsterId == 0 || (target != null && m.targetMonsterId == target.monsterId)));
		return info == null ? 0 : info.exp;
	}

	#endregion

	#region Account

	/// <summary>
	/// Asks the server for the key that binds this account to a social/e-mail sign-in.
	/// </summary>
	public static void RequestBindingKey(string type, Action<string> onSuccess, Action onFail, Action onError, string uid, string token, string secret)
	{
		API.Request("user/binding/key", new Dictionary<string, object>() {
			{ "type", type ?? string.Empty }, { "socialUid", uid ?? string.Empty }, { "token", token ?? string.Empty }, { "secret", secret ?? string.Empty } },
			(URLRequest request) => {
				RespondChecker.Validate<GameJSON.Binding>(request, (int respondCode, GameJSON.Binding json) => {
					if (respondCode == ResponseCode.OK && json.data != null) RunAction(onSuccess, json.data.uniqueKey);
					else if (respondCode == ResponseCode.OK) RunAction(onFail);
					else RunAction(onError);
				});
			});
	}

	/// <summary>
	/// Whether an account is bound to uniqueKey already: onExists / onNotExists.
	/// </summary>
	public static void CheckExists(string uniqueKey, Action onExists, Action<object, object> onNotExists, Action onFail, Action onError)
	{
		API.Request("user/binding/exists", new Dictionary<string, object>() { { "uniqueKey", uniqueKey ?? string.Empty } }, (URLRequest request) => {
			RespondChecker.Validate<GameJSON.Verify>(request, (int respondCode, GameJSON.Verify json) => {
				if (respondCode != ResponseCode.OK)
				{
					RunAction(onError);
					return;
				}
				if (json.data == null)
				{
					RunAction(onFail);
				}
				else if (!string.IsNullOrEmpty(json.data.uniqueKey))
				{
					RunAction(onExists);
				}
				else
				{
					RunAction(onNotExists, (object)uniqueKey, (object)json);
				}
			});
		});
	}

	public static void BindLocalAccount(string type, Action onSuccess, Action onFail, string uid, string token, string secret)
	{
		_Request<GameJSON.BaseJson>("user/binding/bind", new Dictionary<string, object>() {
			{ "type", type ?? string.Empty }, { "socialUid", uid ?? string.Empty }, { "token", token ?? string.Empty }, { "secret", secret ?? string.Empty } },
			json => { runtimeData.registrationType = type ?? string.Empty; }, onSuccess, onFail);
	}

	/// <summary>
	/// Creates the account (name, partner attribute, sign-in kind) and logs it in: the data download,
	/// then the reply becomes the runtime user, as in Login.
	/// </summary>
	public static void Register(string name, Element.ID partner, string type, string uid, string token, Action onSuccess, Action onFail)
	{
		API.Request("user/register", new Dictionary<string, object>() {
			{ "deviceKey", deviceKey }, { "name", name ?? string.Empty }, { "attribute", (int)partner },
			{ "type", type ?? string.Empty }, { "socialUid", uid ?? string.Empty }, { "token", token ?? string.Empty } },
			(URLRequest request) => {
				RespondChecker.Validate<GameJSON.Login>(request, (int respondCode, GameJSON.Login json) => {
					if (respondCode != ResponseCode.OK)
					{
						RunAction(onFail);
						return;
					}
					DownloadGameData(() => {
						ApplyLogin(json);   // the user's cards read the tables, as in Login
						TutorialController.currentStepIndex = (int)TutorialController.Step.PHASE1_PLAY_RESULT;   // a new user begins in the tutorial: its first floor's result is phase 1
						GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
						RunAction(onSuccess);
					});
				});
			});
	}

	#endregion

	#region Floors

	/// <summary>
	/// The next floor entered is this stage's floor (refine/evolve floors).
	/// </summary>
	public static void SetOverrideStageFloor(int stageId, int floorId)
	{
		Stage stage = FindStageById(stageId);
		if (stage == null) return;
		SetCurrentStage(stage);
		Floor floor = stage.floors.Values.FirstOrDefault(f => f.floorId == floorId);
		if (floor != null) SetCurrentFloor(floor);
	}

	/// <summary>
	/// Forgets the entered floor's reply and waves.
	/// </summary>
	public static void ResetFloorEnterData()
	{
		runtimeData.currentFloorEnterData = null;
		runtimeData.currentFloorHash = string.Empty;
		GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA", string.Empty);
		if (runtimeData.currentFloor != null) ResetCurrentFloorWaves();
	}

	/// <summary>
	/// Steps to the next wave of the floor; false when the last wave was played.
	/// </summary>
	public bool MoveToNextWave()
	{
		if (runtimeData.currentFloor == null || runtimeData.currentFloor.waves == null) return false;
		int next = runtimeData.currentWaveIndex + 1;
		if (next >= runtimeData.currentFloor.waves.Count) return false;
		SetCurrentWaveIndex(next);
		return true;
	}

	static Dictionary<string, object> _FloorResult(MPGame.MultiplayCompleteOption option)
	{
		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ "floorId", runtimeData.currentFloor == null ? 0 : runtimeData.currentFloor.floorId },
			{ "floorHash", runtimeData.currentFloorHash ?? string.Empty },   // as the retry sends it (Game.FloorEntry.cs); API adds its own "hash"
			{ "aa", runtimeData.currentTeamData },
		};
		foreach (KeyValuePair<string, object> pair in GetACSdata()) data[pair.Key] = pair.Value;
		if (option != null)
		{
			data["gameId"] = option.gameId;
			data["roomName"] = option.roomName;
			data["giveUp"] = option.isGiveUp ? 1 : 0;
			data["playersInformation"] = string.Join(",", option.playerUids.Select(u => u.ToString()).ToArray());
		}
		return data;
	}

	/// <summary>
	/// Reports the floor won; the reply's rewards are kept (runtimeData.clearFloorData).
	/// </summary>
	public static void ClearCurrentFloor(Action onSuccess, bool isMultiplay = false, MPGame.MultiplayCompleteOption option = null)
	{
		// what the result view counts the rewards from: the user, team, stage and floor before them
		User before = new User();
		before.SetInfo(runtimeData.userJson.user);
		runtimeData.dataBeforeGamePlay = new RuntimeData.DataBeforeGamePlay() {
			helper = runtimeData.currentSelectedHelper, user = before, stage = runtimeData.currentStage, floor = runtimeData.currentFloor,
			team = runtimeData.user.currentTeam, collectedMonstersId = new List<int>(runtimeData.user.collectedMonsterIds),
		};
		bool isGuildWarfare = GuildWarfareManager.GetInstance().isGuildWarfareGamePlay;   // the reply's guild warfare part
		_Request<GameJSON.FloorClear>(isMultiplay ? "multiplay/complete" : "floor/complete", _FloorResult(option), json => {
			runtimeData.clearFloorData = json;
			if (json.data != null) BudoBattleManager.GetInstance().SetBudoBattleFloor(json.data.budoFloorInfo);   // a budo bout's bracket after it
			if (isGuildWarfare) GuildWarfareManager.GetInstance().SetFloorComplete(json);
			runtimeData.inGamePlay = false;
			GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
		}, onSuccess, null);
	}

	/// <summary>
	/// Reports the floor lost or given up.
	/// </summary>
	public static void FailCurrentFloor(Action onSuccess, MPGame.MultiplayCompleteOption option = null)
	{
		_Request<GameJSON.BaseJson>(option != null ? "multiplay/fail" : "floor/fail", _FloorResult(option), json => {
			runtimeData.inGamePlay = false;
		}, onSuccess, null);
	}

	/// <summary>
	/// Downloads the floor's tips image (cached as FloorTipsImg/&lt;MD5 of the URL&gt;.png under the
	/// data folder); floorTipsImgTex is set when it arrives.
	/// </summary>
	public static void FloorTipsImage(string url)
	{
		if (string.IsNullOrEmpty(url)) return;
		runtimeData.floorTipsImg = url;
		GameObject holder = new GameObject("[FloorTipsImage]");
		SingleImageDownloader downloader = holder.AddComponent<SingleImageDownloader>();
		downloader.Download(0, url, Crypto.MD5(url), "FloorTipsImg", true, 0, 10f, (Texture2D texture, int index) => {
			if (texture != null && runtimeData.floorTipsImg == url)
			{
				floorTipsImgTex = texture;
			}
			UnityEngine.Object.Destroy(holder);
		});
	}

	#endregion

	#region Device

	/// <summary>
	/// The text the player last asked to copy (the device clipboard's content).
	/// </summary>
	public static string clipboard { get; private set; } = string.Empty;

	public static void SendMessageToClipboard(string message)
	{
		clipboard = message ?? string.Empty;
	}

	/// <summary>
	/// The bug report a player sends: the log, the last message, a screenshot and the object
	/// info.
	/// </summary>
	public static void ReportLog(string watchdogLog, string message, string screenshot, string objectInfo)
	{
		API.Request("user/report/log", new Dictionary<string, object>() {
			{ "logmessage", watchdogLog ?? string.Empty }, { "message", message ?? string.Empty },
			{ "file", screenshot ?? string.Empty }, { "logwarning", objectInfo ?? string.Empty } }, API.Mode.SLIENT);
	}

	/// <summary>
	/// Social sign-in: no social service here, so there is nothing to start or ask.
	/// </summary>
	public static bool socialInitialized { get; private set; }

	public static void InitSocial()
	{
		socialInitialized = true;
	}

	public static void GetFBReadPermission()
	{
		SocialAuthFailed();
	}

	/// <summary>
	/// Opens what a deep link (or, with null, the one the game was started with) points at.
	/// </summary>
	public static string pendingDeepLink;

	public static void CheckDeepLink(string url)
	{
		string link = string.IsNullOrEmpty(url) ? pendingDeepLink : url;
		pendingDeepLink = null;
		if (string.IsNullOrEmpty(link) || !link.StartsWith(Core.Config.deepLinkURLScheme + "://")) return;
		runtimeData.SetLocalParameterCache("DEEP_LINK", link);
	}

	#endregion
}
