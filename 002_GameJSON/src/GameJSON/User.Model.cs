using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The rest of the signed-in user: level experience and stamina (from database.userLevelSettings),
/// multiplay stamina and record, the helpers (cards and runes A/B), the badges of new things, the
/// limited-time bonuses, the gallery (monsters and runes seen), conditions met on floors, skins owned,
/// and the user as a Helper for records.
/// </summary>
public partial class User {
	/// <summary>
	/// The conditions of a condition floor as the user met them: per condition 1 (met), 0 (not yet)
	/// or -1 (hidden).
	/// </summary>
	public class ConditionFloorDetail {
		public int floorId;
		public List<int> conditionList = new List<int>();

		public ConditionFloorDetail() {
		}
	}

	/// <summary>
	/// The user's multiplay scores and wins.
	/// </summary>
	public class MultiplayRecordData {
		public int scores;
		public int wins;
		public int currentStreak;
	}

	// Total experience the user has.
	public int accumulativeLevelExp;
	// Hours from UTC of the user's time zone.
	public int timeZone;
	public int currentMultiplayStamina;
	public int maxMultiplayStamina = 5;
	public int currentStreak {
		get {
			return multiplayRecordData.currentStreak;
		}
		set {
			multiplayRecordData.currentStreak = value;
		}
	}
	// The battle point the user's team fights with (arena floors set it from floorBpMin).
	public int battlePoint;
	public MultiplayRecordData multiplayRecordData = new MultiplayRecordData();
	// The invite code shown to the user and sent with the offline record.
	public string authCode = string.Empty;
	public int drawToken;
	// Monsters got by token exchange so far, by monster id.
	public Dictionary<int, int> tokenExchangedInfo = new Dictionary<int, int>();
	public Dictionary<int, ConditionFloorDetail> conditionFloorStatus = new Dictionary<int, ConditionFloorDetail>();
	public GuildMission currentGuildMission;
	// When a stamina point was last added (UTC).
	public DateTime lastStaminaRecharge = DateTime.UtcNow;
	// Badges: counts of things new since the user last looked.
	public int newCard;
	public int newRune;
	public int newEssence;
	public int newMail;
	public int newFriendRequest;
	public int newLuckyDraw;
	public int newReward;
	public bool newSlot;
	public int unlimitedBadge;
	// End times (timestamps) of limited-time bonuses.
	public int limitedExpBonusEndTime;
	public int limitedCoinBonusEndTime;
	public int limitedMergeBonusEndTime;
	// UserSuspendType as the server numbers it.
	public int userSuspend;
	public int[] ownedSkinId = new int[0];
	// Monsters and runes the user has seen (the gallery); the monsters are the login's list (Game.SetAppearedMonster).
	public List<int> appearedMonsterIds { get { return Game.runtimeData.appearedMonsterIds; } }
	public List<int> appearedRuneIds = new List<int>();
	public GameJSON.WorldmapSlotMachineInfo worldmapSlotMachineData = new GameJSON.WorldmapSlotMachineInfo() { completeMissionId = new int[0] };

	// ---- level and experience ----

	User.LevelSetting SettingOf(int lv) {
		User.LevelSetting s;
		Dictionary<int, User.LevelSetting> table = Game.database.userLevelSettings;
		return table != null && table.TryGetValue(lv, out s) ? s : null;
	}

	// Experience gained since the current level was reached, and needed for the next.
	public int currentLevelExp {
		get {
			User.LevelSetting now = SettingOf(level);
			return Math.Max(0, accumulativeLevelExp - (now != null ? now.exp : 0));
		}
	}

	public int currentLevelMaxExp {
		get {
			User.LevelSetting now = SettingOf(level);
			User.LevelSetting next = SettingOf(level + 1);
			if (next == null) {
				return 0;
			}
			return next.exp - (now != null ? now.exp : 0);
		}
	}

	public int maxStamina {
		get {
			User.LevelSetting s = SettingOf(level);
			return s != null ? s.stamina : 0;
		}
	}

	// The team cost the user's level allows.
	public int teamSize {
		get {
			User.LevelSetting s = SettingOf(level);
			return s != null ? s.teamSize : 0;
		}
	}

	// ---- stamina ----

	int _currentStamina;

	// The stamina now: a point is added every runtimeData.staminaRechargeSpan seconds since the last one, up to
	// maxStamina (the server's stand-in recovers it by the same rule).
	public int currentStamina {
		get {
			int span = Game.runtimeData.staminaRechargeSpan;
			while (_currentStamina < maxStamina && (DateTime.UtcNow - lastStaminaRecharge).TotalSeconds >= span) {
				_currentStamina++;
				lastStaminaRecharge = lastStaminaRecharge.AddSeconds(span);
			}
			return _currentStamina;
		}
		set {
			_currentStamina = value;
		}
	}

	public bool isStaminaFull {
		get {
			return currentStamina >= maxStamina;
		}
	}

	// Time until the next stamina point (one every runtimeData.staminaRechargeSpan seconds).
	public TimeSpan timeBetweenNextRecharge {
		get {
			if (isStaminaFull) {
				return TimeSpan.Zero;
			}
			double span = Game.runtimeData.staminaRechargeSpan;
			double passed = (DateTime.UtcNow - lastStaminaRecharge).TotalSeconds;
			double left = span - (passed % span);
			return TimeSpan.FromSeconds(Math.Max(0, left));
		}
	}

	// ---- helpers ----

	public Card helperCardA {
		get {
			return inventory.GetCard(helperCardIdA);
		}
	}

	public Card helperCardB {
		get {
			return inventory.GetCard(helperCardIdB);
		}
	}

	public Rune helperRune {
		get {
			return runesInventory.GetRune(helperCraftId);
		}
	}

	public Rune helperRuneA {
		get {
			return runesInventory.GetRune(helperCraftIdA);
		}
	}

	public Rune helperRuneB {
		get {
			return runesInventory.GetRune(helperCraftIdB);
		}
	}

	// ---- gallery ----

	// Monsters seen, less the dummy entries and the special ones above 50000 (as database.CountMonstersLessDummy).
	public int CountAppearedMonstersLessDummy() {
		int n = 0;
		foreach (int id in appearedMonsterIds) {
			if (id == 0 || id == Monster.DUMMYID || id > 50000) {
				continue;
			}
			n++;
		}
		return n;
	}

	/// <summary>
	/// The user as another player sees them (records, rankings): the player fields and the helper card.
	/// </summary>
	public Helper ToHelper() {
		Helper helper = new Helper();
		helper.uid = uid;
		helper.name = name;
		helper.locale = locale;
		helper.level = level;
		helper.attribute = attribute;
		helper.lastlogin = lastlogin;
		helper.totalFriends = totalFriends;
		helper.friendsCapacity = friendsCapacity;
		helper.guild = guild;
		helper.helperCardId = helperCardId;
		helper.helperCraftId = helperCraftId;
		helper.helperCard = helperCard;
		helper.helperRune = helperRune;
		helper.isSelf = true;
		return helper;
	}
}

namespace GameJSON {
	public partial class User {
		// "challengeId|claimed..." entries of the challenges whose rewards the user claimed.
		public string[] userChallengeReward;
	}
}
