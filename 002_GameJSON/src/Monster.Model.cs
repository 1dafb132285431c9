using System;
using System.Collections.Generic;

/// <summary>
/// The rest of a monster's fixed data (rarity, size on screen, growth, skills, evolution, sale and
/// arena values) as the server sends it in GameJSON.Monster, and the names and kinds that go with it.
/// </summary>
public partial class Monster {
	/// <summary>
	/// The monster's rarity / card frame as the server numbers it in rare: the metal grades, then one
	/// frame per collaboration or event series (the order of the series is the order they came in).
	/// </summary>
	public enum RareType {
		NORMAL = 0,
		BRONZE = 1,
		SILVER = 2,
		GOLD = 3,
		PLATINUM = 4,
		BLACK = 5,
		DISNEY,
		XYSWORD,
		PALADIN,
		PINBALL,
		MONOPOLY,
		ZENTATIX,
		HxH,
		YUYUHAKUSHO,
		YUYUHAKUSHO_V2,
		MUSICNOTEA,
		MUSICNOTEB,
		MUSICNOTEC,
		MUSICNOTED,
		KONOSUBA,
		FAIRYTAIL,
		FAIRYTAIL_NONDIAMOND,
		FALLEN,
		THREEKINGDOM,
		DAIWA,
		ROUNDTABLEKNIGHT,
		SENGOKU,
		PILI,
		ZODIAC_2017,
		KOF,
		FLOWERSPIRIT,
		CTHULHU,
		THREEKINGDOMVOL2,
		EIGHTIMMORTALS,
		CRASHFEVER,
		INDIA,
		THERIANTHROPY,
		ANCIENTCELEBRITY,
	}

	/// <summary>
	/// How a card of the monster evolves: not at all, by the plain evolve, or by the apex evolve.
	/// </summary>
	public enum EvolveType {
		None,
		Evolve,
		ApexEvolve,
	}

	/// <summary>
	/// Whether a card has been transfigured (turned into another monster, keeping the card it was):
	/// once, or the first or second form of a double transfiguration.
	/// </summary>
	public enum TransfigurationStatus {
		None,
		HasBeenTransfiguration,
		FirstDoubleTransfiguration,
		SecondDoubleTransfiguration,
	}

	/// <summary>
	/// What a sacrifice did in a merge (the server's flags on each merged card).
	/// </summary>
	public enum Flag {
		NONE = 0,
		LEVEL_UP = 1,
		SKILL_LEVEL_UP = 2,
		PERFECT_MERGE = 3,
		BONUS_INC_1 = 4,
		BONUS_INC_2 = 5,
		BONUS_INC_3 = 6,
	}

	public RareType rare;
	// Size of the monster's picture, as shares of the card's picture area (a skin may set others).
	public float width;
	public float height;
	public float displaySize;
	public int levelType;
	public int expType;
	public int leaderSkillId;
	// The active skills after the first (normalSkillId), for monsters with more than one.
	public int[] normalSkillId2 = new int[0];
	public int baseSellCoin;
	public int incSellCoin;
	// As an enemy: stats and coins dropped at level 1, and their increase per level.
	public int attackDuration;
	public int minEnemyHP, incEnemyHP;
	public int minEnemyAttack, incEnemyAttack;
	public int minEnemyDefense, incEnemyDefense;
	public int baseKillCoin, incKillCoin;
	// The monster's own music (the server's BGM_ID as a number; 0: none).
	public int monsterBgmId;
	public int evolveCoin;
	public int minCardHP, maxCardHP;
	public int minCardAttack, maxCardAttack;
	public int minCardRecover, maxCardRecover;
	public int evolveMonsterId;
	// The monsters an evolve uses up (0: none in that slot).
	public int[] evolveMaterialMonsterIds = new int[5];
	public int shadowOffsetX, shadowOffsetY;
	public int shadowType = 1;
	public int groupId;
	public int flags;
	public bool isUltimateEvolvable;
	public int sceneBGMId;
	public bool isMultiSkillOption;
	public int supremeEvolveId;
	public int[] supremeEvolveSwitch = new int[0];
	public int supremeEvolveRate;
	// Stats a card gains when level and skill level are at their maximum.
	public int hpBonus, atkBonus, recoverBonus;
	public int mp;
	public int mpChargeType;
	public int arenaSkillId;
	public int isArenaAttackTeam;
	public int isArenaDefenseTeam;
	public int extractableSoul;
	public int bonus;
	public int enableTokenRedeem;
	public int frameType;
	public string monsterLabel = string.Empty;
	// "monsterId,monsterId,...;..." one list of sacrifices per way of supreme-evolving.
	public string supremeEvolveMaterials = string.Empty;
	// SoulSkillPropertyController ids of the monster's soul skills, one per refine level (filled
	// where the soul skills are loaded).
	public int[] soulSkillPropertyIds = new int[0];

	// The rest of the server's fields (SetInfo reads the first ones).
	void SetInfoMore(GameJSON.Monster data) {
		this.rare = (RareType)data.rare;
		this.width = data.width;
		this.height = data.height;
		this.displaySize = data.displaySize;
		this.levelType = data.levelType;
		this.expType = data.expType;
		this.leaderSkillId = data.leaderSkillId;
		this.normalSkillId2 = data.normalSkillId2 ?? new int[0];
		this.baseSellCoin = data.baseSellCoin;
		this.incSellCoin = data.incSellCoin;
		this.attackDuration = data.attackDuration;
		this.minEnemyHP = data.minEnemyHP;
		this.incEnemyHP = data.incEnemyHP;
		this.minEnemyAttack = data.minEnemyAttack;
		this.incEnemyAttack = data.incEnemyAttack;
		this.minEnemyDefense = data.minEnemyDefense;
		this.incEnemyDefense = data.incEnemyDefense;
		this.baseKillCoin = data.baseKillCoin;
		this.incKillCoin = data.incKillCoin;
		int.TryParse(data.BGM_ID, out this.monsterBgmId);
		this.evolveCoin = data.evolveCoin;
		this.minCardHP = data.minCardHP;
		this.maxCardHP = data.maxCardHP;
		this.minCardAttack = data.minCardAttack;
		this.maxCardAttack = data.maxCardAttack;
		this.minCardRecover = data.minCardRecover;
		this.maxCardRecover = data.maxCardRecover;
		this.evolveMonsterId = data.evolveMonsterId;
		this.evolveMaterialMonsterIds = new int[] { data.evolveMaterialMonsterId0, data.evolveMaterialMonsterId1, data.evolveMaterialMonsterId2, data.evolveMaterialMonsterId3, data.evolveMaterialMonsterId4 };
		this.shadowOffsetX = data.shadowOffsetX;
		this.shadowOffsetY = data.shadowOffsetY;
		this.shadowType = data.shadowType;
		this.groupId = data.groupId;
		this.flags = data.flags;
		this.isUltimateEvolvable = data.isUltimateEvolvable;
		this.sceneBGMId = data.sceneBGMId;
		this.isMultiSkillOption = data.isMultiSkillOption;
		this.supremeEvolveId = data.supremeEvolveId;
		this.supremeEvolveSwitch = data.supremeEvolveSwitch ?? new int[0];
		this.supremeEvolveRate = data.supremeEvolveRate;
		this.hpBonus = data.hpBonus;
		this.atkBonus = data.atkBonus;
		this.recoverBonus = data.recoverBonus;
		this.mp = data.mp;
		this.mpChargeType = data.mpChargeType;
		this.arenaSkillId = data.arenaSkillId;
		this.isArenaAttackTeam = data.isArenaAttackTeam;
		this.isArenaDefenseTeam = data.isArenaDefenseTeam;
		this.extractableSoul = data.extractableSoul;
		this.bonus = data.bonus;
		this.enableTokenRedeem = data.enableTokenRedeem;
		this.frameType = data.frameType;
		this.monsterLabel = data.monsterLabel ?? string.Empty;
		this.supremeEvolveMaterials = data.supremeEvolveMaterials ?? string.Empty;
	}

	public string name {
		get {
			return Locale.t("MONSTER_" + monsterId);
		}
	}

	// "No.123", the number shown under a monster's picture.
	public string monsterIdName {
		get {
			return "No." + monsterId;
		}
	}

	public RacialType type {
		get {
			return racialType;
		}
	}

	// Which kind of ingredient within its ingredient type (its label's number, 0 when it has none).
	public int IngredientSubTypeId {
		get {
			int id;
			return int.TryParse(monsterLabel, out id) ? id : 0;
		}
	}

	// The index of the skill among the monster's (0 the first), or -1.
	public int findNormalSkillIndexBySkillID(int skillId) {
		for (int i = 0; i < GetNormalSkillCount(); i++) {
			if (GetNormalSkillIDAtIndex(i) == skillId) {
				return i;
			}
		}
		return -1;
	}

	public int GetNormalSkillCount() {
		return 1 + normalSkillId2.Length;
	}

	// 0 is the first skill (normalSkillId), then the others in order; -1 past the last.
	public int GetNormalSkillIDAtIndex(int index) {
		if (index == 0) {
			return normalSkillId;
		}
		if (index > 0 && index - 1 < normalSkillId2.Length) {
			return normalSkillId2[index - 1];
		}
		return -1;
	}

	/// <summary>
	/// The database's skill of that id, if it is one of this monster's skills (else null).
	/// </summary>
	public NormalSkill findNormalSkillBySkillID(int skillId) {
		for (int i = 0; i < GetNormalSkillCount(); i++) {
			if (GetNormalSkillIDAtIndex(i) == skillId) {
				NormalSkill skill;
				Game.database.normalSkills.TryGetValue(skillId, out skill);
				return skill;
			}
		}
		return null;
	}

	// Coins a card of the monster sells for at the given level.
	public int SellCoinAtLevel(int level) {
		return baseSellCoin + incSellCoin * (level - 1);
	}

	/// <summary>
	/// The sacrifices of each way to supreme-evolve (from supremeEvolveMaterials).
	/// </summary>
	public List<List<int>> SupremeEvolveMaterialLists() {
		List<List<int>> lists = new List<List<int>>();
		if (string.IsNullOrEmpty(supremeEvolveMaterials)) {
			return lists;
		}
		foreach (string part in supremeEvolveMaterials.Split(';')) {
			List<int> ids = new List<int>();
			foreach (string id in part.Split(',')) {
				int v;
				if (int.TryParse(id, out v) && v > 0) {
					ids.Add(v);
				}
			}
			lists.Add(ids);
		}
		return lists;
	}
}
