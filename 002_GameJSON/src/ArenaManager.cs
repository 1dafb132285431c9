using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameJSON;

/// <summary>
/// The arena's state on the client: the signed-in arena user, the building (floor) lists and the
/// selected building, the self-defense team being edited, rankings, rewards and the merchant, and
/// the arena battle under way. Game's arena requests (Game.CheckinAndRewards, Game.Arena) fill it; the Arena_* views
/// read it. One instance, made on first use; not thread-safe.
/// </summary>
public class ArenaManager
{
	/// <summary>
	/// Buff kinds as the server sends them in ArenaBuffedMonster.type: 1 attack, 2 defense.
	/// </summary>
	public enum ArenaBuffType
	{
		NONE = 0,
		ATTACK = 1,
		DEFENSE = 2,
	}

	/// <summary>
	/// The arena ranks (arenaUser.rank, a floor's masterRank), lowest first.
	/// </summary>
	public enum RANK
	{
		NONE = 0,
		BRONZE = 1,
		SILVER = 2,
		GOLD = 3,
		DIAMOND = 4,
		CHAMPION = 5,
	}

	/// <summary>
	/// What an arena floor entry sends back on completion (arenaId, generation, hash), kept by
	/// Game.SetArenaFloorEnterData and restored from the game-state cache as JSON.
	/// </summary>
	public class ArenaFloorEnterObjet
	{
		public int selectedArenaId;
		public int arenaGeneration;
		public string arenaHash = string.Empty;
		public string gameplayCdCount = string.Empty;
		// The user whose team entered the floor (null when restored from the cache).
		public User user;

		/// <summary>
		/// The user who leads the entering team (the entering user itself); null when none is set.
		/// </summary>
		public User GetLeaderUser()
		{
			return user;
		}
	}

	/// <summary>
	/// A monster's arena buff: the battle-point percent when it attacks and the defense percent
	/// when it defends (ArenaBuffedMonster.typeValue).
	/// </summary>
	public class ArenaMonsterBuff
	{
		public int battlePointBuff;
		public float defenseBuff;
	}

	public const string KEY_ARENA_RANKING = "KEY_ARENA_RANKING";
	public const string KEY_MANAGE_DEFENSE_TEAM = "KEY_MANAGE_DEFENSE_TEAM";
	public const string KEY_MASTER_RANK = "KEY_MASTER_RANK";

	// MenuTitleBarButton opens the dan challenge from arena level 10.
	public const int minimumArenaLevelForDanEntry = 10;

	// Size of a defense team (five cards, no helper).
	public const int DEFENSE_TEAM_SIZE = 5;

	public static readonly Color arenaYellowColor = new Color(1f, 0.8f, 0f, 1f);

	// Set from the arena login (seasonStart / rewardAvailable); the menu clears SeasonsStart once shown.
	public static bool SeasonsStart;
	public static bool RewardAvailable;

	/// <summary>
	/// The highest dan level (the limitations' maxArenaDan).
	/// </summary>
	public static int currentArenaMaxDanLevel
	{
		get
		{
			ArenaManager manager = GetInstance();
			return manager.limitations != null ? manager.limitations.maxArenaDan : new ArenaLimitations().maxArenaDan;
		}
	}

	private static ArenaManager _instance;

	public static ArenaManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new ArenaManager();
		}
		return _instance;
	}

	// --- signed-in arena user and settings ---
	public ArenaUser arenaUser = new ArenaUser();
	public bool isLoggined;
	public bool isServerEnabled = true;
	// True while an arena screen or battle is open (the arena views set and clear it).
	public bool isEnabled;
	public ArenaLimitations limitations = new ArenaLimitations();
	public List<ArenaBuffedMonster> buffedMonster = new List<ArenaBuffedMonster>();
	public int[] currentBannedMonsterIds;
	public int dailyBattleMax = 5;
	public bool shouldShowGradeLvUp;
	public bool isDanUpgrade;

	// --- buildings ---
	public List<ArenaFloorBasic> basicFloorList;
	public GameJSON.ArenaFloor selectedArenaFloor;
	public int selectedArenaId;
	public Stage.Type selectedArenaType = Stage.Type.ARENA;
	public ArenaFloorDetails.ArenaPlayerInfo selectedFloorPlayerInfo;
	public List<ArenaRankingUser> rankingUserList = new List<ArenaRankingUser>();
	public float arenaFacilityMaxHP = new ArenaLimitations().floorMaxHp;
	public List<Helper> helpers;

	// --- defense team being edited, and the one stored on the server ---
	public Card[] tempSelfDefenseTeam;
	private Card[] _selfDefenseTeam = new Card[DEFENSE_TEAM_SIZE];

	// --- battle under way ---
	public ArenaFloorEnterObjet floorEnterDetail;
	public int combatValue;
	public bool isCombatValueBonusAvailable;
	public int? selectedArenaShopId;
	public int selectedArenaHpRemain;
	public int selectedFloorCompleteTime;
	public int selectedArenaFinalScore;
	public int megreMonsterCombatValueCost;
	private int _retryCount;
	// One retry per arena battle.
	public const int MAX_RETRY = 1;

	// --- records, rewards, merchant ---
	public List<ArenaRanking> rankHistoryList = new List<ArenaRanking>();
	public List<ArenaRanking> rankNowList = new List<ArenaRanking>();
	public ArenaPlayerRankings personalRanking;
	public ArenaReward rewardHistory;
	public ArenaCurrentSeason currentSeasonReard;
	public GameJSON.Reward[] claimedChestReward;
	public List<Merchandise> arenaMerchant = new List<Merchandise>();
	public List<int> bestScoreList = new List<int>();

	/// <summary>
	/// An arena (building) battle is being played: the current stage is of type ARENA.
	/// </summary>
	public bool isArenaGamePlay
	{
		get { return _IsCurrentStageOfType(Stage.Type.ARENA); }
	}

	/// <summary>
	/// A dan (rank-up) battle is being played: the current stage is of type ARENA_DAN.
	/// </summary>
	public bool isArenaDanGamePlay
	{
		get { return _IsCurrentStageOfType(Stage.Type.ARENA_DAN); }
	}

	private bool _IsCurrentStageOfType(Stage.Type type)
	{
		return isServerEnabled && isEnabled && Game.runtimeData != null && Game.runtimeData.currentStage != null
			&& Game.runtimeData.currentStage.type == type;
	}

	// ------------------------------------------------------------------------------------------
	// Server data in

	/// <summary>
	/// Copies the server's arena user into arenaUser. With checkGradeLevelUp, a higher rank than
	/// before raises shouldShowGradeLvUp (the result screen shows it once). keepRanks keeps the
	/// detailed/previous ranks the login wrote, which this reply does not carry.
	/// </summary>
	public void SetArenaUser(GameJSON.ArenaUser json, bool checkGradeLevelUp = false, bool keepRanks = true)
	{
		if (json == null)
		{
			return;
		}
		ArenaUser old = arenaUser ?? new ArenaUser();
		ArenaUser user = new ArenaUser();
		user.helperCardId = json.helperCardId;
		user.level = json.level;
		user.exp = json.exp;
		user.dailyBattleRemain = json.dailyBattleRemain;
		user.rewardPoint = json.rewardPoint;
		user.rank = json.rank;
		user.rankScore = json.rankScore;
		user.rankScoreToNextRank = json.rankScoreToNextRank;
		user.winRatio = json.winRatio;
		user.masterCount = json.masterCount;
		user.battlePointDefault = json.battlePointDefault;
		user.battlePointBuff = json.battlePointBuff;
		user.talent = json.talent;
		user.playerRank = json.playerRank;
		user.streak = json.streak;
		user.subLevel = json.subLevel;
		user.refreshRemain = json.refreshRemain;
		user.helperCraftId = old.helperCraftId;
		user.rankingGp = old.rankingGp;
		user.danLevel = json.subLevel != null ? json.subLevel.level : old.danLevel;
		user.danSubLevel = old.danSubLevel;
		if (keepRanks)
		{
			user.playerDetailedRank = old.playerDetailedRank;
			user.previousRank = old.previousRank;
			user.previousDetailedRank = old.previousDetailedRank;
		}
		if (checkGradeLevelUp && isLoggined && user.rank > old.rank)
		{
			shouldShowGradeLvUp = true;
		}
		arenaUser = user;
		isLoggined = true;
	}

	public void SetArenaUserPlayerRanking(int playerRank)
	{
		arenaUser.playerRank = playerRank;
	}

	public void SetArenaUserPlayerDetailedRanking(int detailedRank)
	{
		arenaUser.playerDetailedRank = detailedRank;
	}

	/// <summary>
	/// Last season's reward (rewardHistory) and this season's (currentSeasonReard).
	/// </summary>
	public void SetArenaReawrd(ArenaRewardList json)
	{
		if (json == null || json.data == null)
		{
			return;
		}
		rewardHistory = json.data.lastSeason;
		currentSeasonReard = json.data.currentSeason;
		RewardAvailable = rewardHistory != null && rewardHistory.claimed == 0
			&& ((rewardHistory.standardReward != null && rewardHistory.standardReward.Length > 0)
				|| (rewardHistory.chestReward != null && rewardHistory.chestReward.Length > 0));
	}

	/// <summary>The arena merchant's goods as the server sends them.</summary>
	public void SetArenaMerchantData(GameJSON.Merchandise[] merchandises)
	{
		arenaMerchant = new List<Merchandise>();
		if (merchandises != null)
		{
			foreach (GameJSON.Merchandise m in merchandises)
			{
				arenaMerchant.Add(new Merchandise(m, Merchandise.MerchantType.ARENA));
			}
		}
	}

	// ------------------------------------------------------------------------------------------
	// Requests (through Game)

	/// <summary>
	/// Reloads the building list; dan buildings when a dan battle is being chosen.
	/// </summary>
	public void GetFloorBasicList(Action onSuccess, Action onFail = null, bool isManage = false)
	{
		if (selectedArenaType == Stage.Type.ARENA_DAN)
		{
			Game.ArenaGetDanFloors(onSuccess, onFail);
		}
		else
		{
			Game.ArenaGetFloors(onSuccess, onFail, isManage);
		}
	}

	public void GetFloorDetails(int arenaId, Action onSuccess, Action onFail = null, bool isManage = false, bool isAssignTeam = false)
	{
		selectedArenaId = arenaId;
		Game.ArenaGetFloorDetails(arenaId, onSuccess, onFail, isManage, isAssignTeam);
	}

	public void GetDanFloorDetails(int arenaId, Action onSuccess, Action onFail = null, bool isManage = false, bool isAssignTeam = false)
	{
		selectedArenaId = arenaId;
		Game.ArenaGetDanFloorDetails(arenaId, onSuccess, onFail, isManage, isAssignTeam);
	}

	public void GetArenaHelper(Action onSuccess, Action onFail = null)
	{
		Game.ArenaHelperList(onSuccess, onFail);
	}

	public void ArenaStaminaRefill(Action onSuccess, Action onFail = null)
	{
		Game.ArenaStaminaRefill(onSuccess, onFail);
	}

	/// <summary>
	/// Back to the arena menu: signs in to the arena again (the reply refreshes the user), then
	/// opens ARENA_MENU; on failure the world map.
	/// </summary>
	public void EnterArenaMainView()
	{
		isEnabled = true;
		ViewController.SwitchView(delegate
		{
			Game.ArenaUserLogin(delegate
			{
				ViewController.SwitchView(ViewIndex.ARENA_MENU);
			}, delegate
			{
				isEnabled = false;
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			});
		});
	}

	// ------------------------------------------------------------------------------------------
	// Selected building

	/// <summary>
	/// The floor being played for the selected building (the current floor).
	/// </summary>
	public Floor GetSelectedArenaFloor()
	{
		return Game.runtimeData != null ? Game.runtimeData.currentFloor : null;
	}

	public Floor GetSelectedArenaDanFloor()
	{
		return GetSelectedArenaFloor();
	}

	public Stage GetSelectedArenaDanStage()
	{
		return Game.runtimeData != null ? Game.runtimeData.currentStage : null;
	}

	/// <summary>
	/// A card may attack in the arena when its monster is not banned for the selected building
	/// and, during a dan battle, when the selected floor accepts it.
	/// </summary>
	public bool ValidateCard(Card card, out string errorMessage)
	{
		errorMessage = string.Empty;
		if (card == null)
		{
			return true;
		}
		if (currentBannedMonsterIds != null && currentBannedMonsterIds.Contains(card.monsterId))
		{
			errorMessage = Locale.t("LABEL_1560");
			return false;
		}
		return true;
	}

	/// <summary>
	/// A monster may not defend when its id is among the banned ones, or when the limitations
	/// list it (defenseMinLevel holds "monsterId" or "monsterId:level" entries).
	/// </summary>
	public bool isDefenseMonsterBanned(Monster monster)
	{
		if (monster == null)
		{
			return true;
		}
		if (currentBannedMonsterIds != null && currentBannedMonsterIds.Contains(monster.monsterId))
		{
			return true;
		}
		if (limitations != null && limitations.defenseMinLevel != null)
		{
			foreach (string entry in limitations.defenseMinLevel)
			{
				if (string.IsNullOrEmpty(entry))
				{
					continue;
				}
				string[] parts = entry.Split(':');
				int id;
				if (int.TryParse(parts[0], out id) && id == monster.monsterId)
				{
					int minLevel;
					if (parts.Length < 2 || !int.TryParse(parts[1], out minLevel) || minLevel > monster.maxLevel)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	// ------------------------------------------------------------------------------------------
	// Self-defense team

	/// <summary>
	/// The edited team starts as a copy of the stored one.
	/// </summary>
	public void ResetTempSelfDefenseTeam()
	{
		tempSelfDefenseTeam = new Card[DEFENSE_TEAM_SIZE];
		for (int i = 0; i < DEFENSE_TEAM_SIZE && i < _selfDefenseTeam.Length; i++)
		{
			tempSelfDefenseTeam[i] = _selfDefenseTeam[i];
		}
	}

	public void SetSelfDefenseTeamCardSlot(int index, Card card)
	{
		if (tempSelfDefenseTeam == null)
		{
			ResetTempSelfDefenseTeam();
		}
		if (index < 0 || index >= tempSelfDefenseTeam.Length)
		{
			return;
		}
		tempSelfDefenseTeam[index] = card;
	}

	public void SetSelfDefenseTeam(Card[] cards)
	{
		tempSelfDefenseTeam = new Card[DEFENSE_TEAM_SIZE];
		if (cards == null)
		{
			return;
		}
		for (int i = 0; i < DEFENSE_TEAM_SIZE && i < cards.Length; i++)
		{
			tempSelfDefenseTeam[i] = cards[i];
		}
	}

	/// <summary>
	/// Reads the stored defense team of the selected building back from its defense details:
	/// the user's own card when it is in the inventory, else a card built from monster and level.
	/// </summary>
	public Card[] GetSelectedSelfDefenseTeam()
	{
		Card[] team = new Card[DEFENSE_TEAM_SIZE];
		if (selectedArenaFloor != null && selectedArenaFloor.defenseDetails != null)
		{
			for (int i = 0; i < DEFENSE_TEAM_SIZE && i < selectedArenaFloor.defenseDetails.Length; i++)
			{
				ArenaDefenseDetail detail = selectedArenaFloor.defenseDetails[i];
				if (detail == null || detail.monsterId <= 0)
				{
					continue;
				}
				Card card = null;
				if (detail.cardId > 0 && Game.runtimeData != null && Game.runtimeData.user != null && Game.runtimeData.user.inventory != null)
				{
					card = Game.runtimeData.user.inventory.GetCard(detail.cardId);
				}
				team[i] = card ?? new Card(detail.monsterId, detail.level, 1);
			}
		}
		_selfDefenseTeam = team;
		return team;
	}

	public bool IsCardSelectedInSelfDefenseTeam(int cardId, bool useTempTeam)
	{
		Card[] team = useTempTeam ? tempSelfDefenseTeam : _selfDefenseTeam;
		if (team == null)
		{
			return false;
		}
		foreach (Card card in team)
		{
			if (card != null && card.cardId == cardId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether another member of the team already has this boss-skill type; skipSkillType is the
	/// type of the slot being replaced, which does not count.
	/// </summary>
	public bool IsBossSkillTypeSelectedInSelfDefenseTeam(int bossSkillType, bool useTempTeam, int skipSkillType = -1)
	{
		Card[] team = useTempTeam ? tempSelfDefenseTeam : _selfDefenseTeam;
		if (team == null || bossSkillType <= 0 || bossSkillType == skipSkillType)
		{
			return false;
		}
		foreach (Card card in team)
		{
			if (card != null && card.arenaSkillId > 0 && card.arenaBossSkillType == bossSkillType)
			{
				return true;
			}
		}
		return false;
	}

	// ------------------------------------------------------------------------------------------
	// Ranks, classes, dan

	/// <summary>
	/// The class of a rank: the rank itself (the defense buffs start above class 5, the building
	/// bonus above 6). Rank 0 or below has no class (0) when forDefense, else class 1.
	/// </summary>
	public int GetClassByRank(int rank, bool forDefense = false)
	{
		if (rank <= 0)
		{
			return forDefense ? 0 : 1;
		}
		return rank;
	}

	/// <summary>
	/// The badge sprite of a class; empty for no class.
	/// </summary>
	public string GetClassSpriteName(int classValue)
	{
		if (classValue <= 0)
		{
			return string.Empty;
		}
		return "arena_class_" + classValue;
	}

	/// <summary>
	/// The dan's name (ARENA_DAN_n); -1 means the signed-in user's dan.
	/// </summary>
	public string GetDanLevelTranslation(int level)
	{
		if (level < 0)
		{
			level = arenaUser != null ? arenaUser.danLevel : 0;
		}
		return Locale.t("ARENA_DAN_" + level);
	}

	// ------------------------------------------------------------------------------------------
	// Enemy attributes of defenders

	/// <summary>
	/// The enemy attribute a defending monster brings: its card's arena skill (arenaSkillId),
	/// which a master of no class (rank 0) does not get.
	/// </summary>
	public int GetEnemyAttributeIDByMonsterID(int monsterId, int masterRank)
	{
		if (masterRank <= 0 || !Game.database.monsters.ContainsKey(monsterId))
		{
			return 0;
		}
		return new Card(monsterId, 1, 1).arenaSkillId;
	}

	public int GetEnemyAttributeIconIDByMonsterID(int monsterId, int masterRank)
	{
		return GetEnemyAttributeIDByMonsterID(monsterId, masterRank);
	}

	public IconIndex GetEnemyAttributeIconByMonsterID(int monsterId, int masterRank)
	{
		int id = GetEnemyAttributeIconIDByMonsterID(monsterId, masterRank);
		return id > 0 ? (IconIndex)id : IconIndex.NONE;
	}

	public IconIndex GetEnemyAttributeIconByArenaSkillId(int arenaSkillId, int masterRank)
	{
		return arenaSkillId > 0 && masterRank > 0 ? (IconIndex)arenaSkillId : IconIndex.NONE;
	}

	// ------------------------------------------------------------------------------------------
	// Buffs and stats

	/// <summary>
	/// The buff of this kind the server lists for the monster (buffedMonster), or null.
	/// </summary>
	public ArenaMonsterBuff GetArenaMonsterBuff(int monsterId, ArenaBuffType buffType)
	{
		if (buffedMonster == null)
		{
			return null;
		}
		foreach (ArenaBuffedMonster buffed in buffedMonster)
		{
			if (buffed == null || buffed.monsters == null || buffed.type != (int)buffType || !buffed.monsters.Contains(monsterId))
			{
				continue;
			}
			float value;
			float.TryParse(buffed.typeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
			ArenaMonsterBuff buff = new ArenaMonsterBuff();
			if (buffType == ArenaBuffType.ATTACK)
			{
				buff.battlePointBuff = (int)value;
			}
			else
			{
				buff.defenseBuff = value;
			}
			return buff;
		}
		return null;
	}

	public ArenaMonsterBuff GetDefenseMonsterBuff(int monsterId)
	{
		return GetArenaMonsterBuff(monsterId, ArenaBuffType.DEFENSE);
	}

	/// <summary>
	/// Combat value a skill costs in the arena: its MP cost (or, for cooldown skills, the
	/// cooldown), at least 1.
	/// </summary>
	public int GetAttackCardCombatValueCostBySkillMP(int skillMP)
	{
		return Mathf.Max(1, skillMP);
	}

	public int GetAttackCardHP(int monsterId, int level)
	{
		bool changed = false;
		return GetAttackCardHP(monsterId, level, ref changed);
	}

	public int GetAttackCardHP(int monsterId, int level, ref bool isChanged)
	{
		return _ApplyAttackBuff(monsterId, new Card(monsterId, level, 1).HP, ref isChanged);
	}

	public int GetAttackCardAttack(int monsterId, int level)
	{
		bool changed = false;
		return GetAttackCardAttack(monsterId, level, ref changed);
	}

	public int GetAttackCardAttack(int monsterId, int level, ref bool isChanged)
	{
		return _ApplyAttackBuff(monsterId, new Card(monsterId, level, 1).attack, ref isChanged);
	}

	public int GetAttackCardRecover(int monsterId, int level)
	{
		bool changed = false;
		return GetAttackCardRecover(monsterId, level, ref changed);
	}

	public int GetAttackCardRecover(int monsterId, int level, ref bool isChanged)
	{
		return _ApplyAttackBuff(monsterId, new Card(monsterId, level, 1).recover, ref isChanged);
	}

	private int _ApplyAttackBuff(int monsterId, int value, ref bool isChanged)
	{
		ArenaMonsterBuff buff = GetArenaMonsterBuff(monsterId, ArenaBuffType.ATTACK);
		isChanged = buff != null && buff.battlePointBuff != 0;
		if (!isChanged)
		{
			return value;
		}
		return (int)(value * (1f + buff.battlePointBuff / 100f));
	}

	/// <summary>
	/// A defender's stats grow with its master's class: each class above the first adds its
	/// defense buff percent (and the monster's own defense buff).
	/// </summary>
	public int GetDefenseCardHP(int monsterId, int level, int masterRank, int masterLevel)
	{
		return _ApplyDefenseBuff(monsterId, new Card(monsterId, level, 1).HP, masterRank);
	}

	public int GetDefenseCardAttack(int monsterId, int level, int masterRank, int masterLevel)
	{
		return _ApplyDefenseBuff(monsterId, new Card(monsterId, level, 1).attack, masterRank);
	}

	private int _ApplyDefenseBuff(int monsterId, int value, int masterRank)
	{
		ArenaMonsterBuff buff = GetDefenseMonsterBuff(monsterId);
		if (buff == null || GetClassByRank(masterRank, true) <= 0)
		{
			return value;
		}
		return (int)(value * (1f + buff.defenseBuff / 100f));
	}

	public int GetAttackTeamHP(Team team)
	{
		int sum = 0;
		foreach (Card card in _TeamCards(team))
		{
			sum += GetAttackCardHP(card.monsterId, card.level);
		}
		return sum;
	}

	public int GetAttackTeamRecover(Team team)
	{
		int sum = 0;
		foreach (Card card in _TeamCards(team))
		{
			sum += GetAttackCardRecover(card.monsterId, card.level);
		}
		return sum;
	}

	public int GetAttackTeamAttributeAttack(Element.ID attribute, Team team)
	{
		int sum = 0;
		foreach (Card card in _TeamCards(team))
		{
			if (card.element == attribute)
			{
				sum += GetAttackCardAttack(card.monsterId, card.level);
			}
		}
		return sum;
	}

	private static IEnumerable<Card> _TeamCards(Team team)
	{
		if (team == null || team.cards == null)
		{
			yield break;
		}
		foreach (Card card in team.cards.Values)
		{
			if (card != null)
			{
				yield return card;
			}
		}
	}

	/// <summary>
	/// A record's team string ("index,card,card,...") as six cards, the helper last; missing
	/// slots are null.
	/// </summary>
	public List<Card> ParseTeamWithHelperInCard(ArenaRankingUserDetails details)
	{
		List<Card> cards = new List<Card>();
		if (details != null && !string.IsNullOrEmpty(details.team))
		{
			GameJSON.Team team = ObjectParser.ParseTeam(details.team);
			if (team != null && team.cards != null)
			{
				foreach (GameJSON.Card card in team.cards)
				{
					cards.Add(card != null ? new Card(card) : null);
				}
			}
		}
		while (cards.Count < DEFENSE_TEAM_SIZE + 1)
		{
			cards.Add(null);
		}
		return cards;
	}

	// ------------------------------------------------------------------------------------------
	// Retry

	public bool CanRetry()
	{
		return _retryCount < MAX_RETRY;
	}

	public void GamePlay_Retry()
	{
		_retryCount++;
	}
}
