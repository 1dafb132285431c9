using System;
using System.Collections.Generic;

/// <summary>
/// The rest of a card: the values it takes from its monster (name, rarity, picture, skills,
/// evolution, sale, arena), its stats and experience at its level, refine and soul, the
/// awakening (refine levels above 4) and soul skills, the flags the inventory shows (new, bookmark,
/// sticky), and the 4-byte form used in a multiplayer room's team.
///
/// Stats: a stat grows in a straight line from the monster's minCard value at level 1 to its
/// maxCard value at its highest level; the card's bonus (bonus, in percent) adds to that, and the
/// monster's hpBonus / atkBonus / recoverBonus add on top once level and skill level are at their
/// maximum (the dual-max bonus).
/// Experience: the experience to reach a level grows with the square of the levels passed, scaled
/// by the monster's expType (the server's exp table is not in the code): ExpForLevel(level) =
/// expType * (level - 1)^2.
/// </summary>
public partial class Card {
	// Card.Type.NONE: a slot's card with no race (an empty or dummy card).
	public static class Type {
		public const Monster.RacialType NONE = Monster.RacialType.NONE;
	}

	// A blank card (no monster): a placeholder for an empty slot.
	public Card() {
	}

	// A card of the monster at level 1, skill level 1 (e.g. to show what a monster is).
	public Card(int monsterId) : this(monsterId, 1, 1) {
	}

	// What the card did as a sacrifice in the last merge (the server's flag).
	public Monster.Flag flags;
	// Shown in the gallery (no user's card).
	public bool isGalleryCard;
	public bool isStoryAvailable;
	// The inventory shows its bookmark / sticky marks.
	public bool showBookmark;
	public bool showSticky;
	// Kept in place (not sold or used up) by the user: in the user's sticky set.
	public bool sticky {
		get {
			return Game.runtimeData.userStickyCards.Contains(cardId);
		}
	}
	// The card's notes (where it comes from), when it has any.
	public string reference = string.Empty;

	public bool haveReference {
		get {
			return !string.IsNullOrEmpty(reference);
		}
	}
	// Set when the card is in the user's guild as its helper.
	public bool isGuildHelper;
	// How the card will evolve in the evolve screen (set with runtimeData.monsterEvolveTarget).
	public Monster.EvolveType evolveType = Monster.EvolveType.None;
	public Monster.TransfigurationStatus transfigurationStatus = Monster.TransfigurationStatus.None;
	// The card as it was before a transfiguration (null when not transfigured).
	public Card cardBeforeTransfiguration;
	// Experience the card gives as a sacrifice when the server has not said (before the merge).
	public int predictedMergeExp {
		get {
			return mergeExp;
		}
	}

	// A leader skill put in place of the monster's (by a skin or transfiguration); null: the monster's.
	public int? leaderSkillIdOverride;
	// Active skills put in place of the monster's, by index.
	public Dictionary<int, int> normalSkillIdOverride = new Dictionary<int, int>();

	// ---- from the monster ----

	Monster monsterOrNull {
		get {
			Monster m;
			return Game.database != null && Game.database.monsters != null && Game.database.monsters.TryGetValue(monsterId, out m) ? m : null;
		}
	}

	public string name {
		get {
			return monster.name;
		}
	}

	public string monsterIdName {
		get {
			return monster.monsterIdName;
		}
	}

	public Monster.RareType rare {
		get {
			return monster.rare;
		}
	}

	public string typeName {
		get {
			return Common.Race2Name(type);
		}
	}

	public int maxLevel {
		get {
			return monster.maxLevel;
		}
	}

	public int maxRefineLevel {
		get {
			return monster.maxRefineLevel;
		}
	}

	// The star of the last form the monster evolves into.
	public int maxStar {
		get {
			Monster m = monster;
			HashSet<int> seen = new HashSet<int>();
			while (m.evolveMonsterId > 0 && seen.Add(m.monsterId) && Game.database.monsters.ContainsKey(m.evolveMonsterId)) {
				m = Game.database.monsters[m.evolveMonsterId];
			}
			return m.star;
		}
	}

	public int maxSkillLevel {
		get {
			NormalSkill skill;
			return Game.database.normalSkills.TryGetValue(monster.normalSkillId, out skill) ? skill.maxLevel : 1;
		}
	}

	public float width {
		get {
			return monster.width;
		}
	}

	public float height {
		get {
			return monster.height;
		}
	}

	public int shadowOffsetX {
		get {
			return monster.shadowOffsetX;
		}
	}

	public int shadowOffsetY {
		get {
			return monster.shadowOffsetY;
		}
	}

	public int shadowType {
		get {
			return monster.shadowType;
		}
	}

	// The picture drawn for the card: its skin's when it wears one, else its monster's.
	public int skinTextureId {
		get {
			return skinId > 0 ? skinId : monsterId;
		}
	}

	// The icon shown for the card (the second skin's when set, else as skinTextureId).
	public int skinIconId {
		get {
			return skinId2 > 0 ? skinId2 : skinTextureId;
		}
	}

	public TOS.BgmId monsterBgmId {
		get {
			return (TOS.BgmId)monster.monsterBgmId;
		}
	}

	// Coins a merge costs per sacrifice, for this card as the target: its sell value.
	public int mergeCoin {
		get {
			return sellCoin;
		}
	}

	// The upgrade result of the card has been shared already (offered once).
	public bool alreadyShared;

	public int normalSkillCount() {
		return monster.GetNormalSkillCount();
	}

	public int findNormalSkillIndexBySkillID(int skillId) {
		return monster.findNormalSkillIndexBySkillID(skillId);
	}

	// The music of the card's scene (NONE: none); the gallery plays it and compares it with what plays.
	public TOS.BgmId bgmId {
		get {
			return (TOS.BgmId)monster.sceneBGMId;
		}
	}

	public bool isMultiSkillOption {
		get {
			return monster.isMultiSkillOption;
		}
	}

	public int isArenaAttackTeam {
		get {
			return monster.isArenaAttackTeam;
		}
	}

	public int isArenaDefenseTeam {
		get {
			return monster.isArenaDefenseTeam;
		}
	}

	public int arenaSkillId {
		get {
			return monster.arenaSkillId;
		}
	}

	// The kind of boss skill the card brings to an arena defence team (its arena skill).
	public int arenaBossSkillType {
		get {
			return monster.arenaSkillId;
		}
	}

	public int enableTokenRedeem {
		get {
			return monster.enableTokenRedeem;
		}
	}

	public int supremeEvolveRate {
		get {
			return monster.supremeEvolveRate;
		}
	}

	public int[] supremeEvolveSwitch {
		get {
			return monster.supremeEvolveSwitch;
		}
	}

	public int extractableSoul {
		get {
			return monster.extractableSoul;
		}
	}

	public int sellCoin {
		get {
			return monster.SellCoinAtLevel(level);
		}
	}

	public bool isMPSystem {
		get {
			return monster.mp > 0;
		}
	}

	public int hpBonus {
		get {
			return monster.hpBonus;
		}
	}

	public int atkBonus {
		get {
			return monster.atkBonus;
		}
	}

	public int recoverBonus {
		get {
			return monster.recoverBonus;
		}
	}

	// ---- skills ----

	public LeaderSkill leaderSkill {
		get {
			return new LeaderSkill(leaderSkillIdOverride ?? monster.leaderSkillId);
		}
	}

	public bool HasLeaderSkillChanged() {
		return leaderSkillIdOverride.HasValue && leaderSkillIdOverride.Value != monster.leaderSkillId;
	}

	/// <summary>
	/// The card's active skill at that index (0: the first) at the card's skill level.
	/// </summary>
	public NormalSkill normalSkillWithIndex(int index) {
		int skillId;
		if (!normalSkillIdOverride.TryGetValue(index, out skillId)) {
			skillId = monster.GetNormalSkillIDAtIndex(index);
		}
		NormalSkill skill = new NormalSkill(skillId);
		skill.level = Math.Max(1, Math.Min(skillLevel, skill.maxLevel));
		return skill;
	}

	// The skill is not one of the monster's own (a merge, skin or transfiguration put it there).
	public bool HasNormalSkillChanged(NormalSkill skill) {
		if (skill == null) {
			return false;
		}
		for (int i = 0; i < monster.GetNormalSkillCount(); i++) {
			if (monster.GetNormalSkillIDAtIndex(i) == skill.skillId) {
				return false;
			}
		}
		return true;
	}

	// ---- stats ----

	// The card's bonus as a share (bonus is in percent).
	public float bonusPercentage {
		get {
			return bonus / 100f;
		}
	}

	float growth {
		get {
			int max = monster.maxLevel;
			return max > 1 ? Math.Min(1f, Math.Max(0f, (level - 1) / (float)(max - 1))) : 1f;
		}
	}

	static int Grow(int min, int max, float t) {
		return (int)Math.Round(min + (max - min) * t);
	}

	public int baseHP {
		get {
			return Grow(monster.minCardHP, monster.maxCardHP, growth);
		}
	}

	public int baseAttack {
		get {
			return Grow(monster.minCardAttack, monster.maxCardAttack, growth);
		}
	}

	public int baseRecover {
		get {
			return Grow(monster.minCardRecover, monster.maxCardRecover, growth);
		}
	}

	public int noDualMaxBonusHP {
		get {
			return (int)Math.Round(baseHP * (1f + bonusPercentage));
		}
	}

	public int noDualMaxBonusAttack {
		get {
			return (int)Math.Round(baseAttack * (1f + bonusPercentage));
		}
	}

	public int noDualMaxBonusRecover {
		get {
			return (int)Math.Round(baseRecover * (1f + bonusPercentage));
		}
	}

	// Level and skill level at their maximum, and the monster gives stats for it.
	public bool isDualMaxBonusActive {
		get {
			return max != Max.NONE && (hpBonus != 0 || atkBonus != 0 || recoverBonus != 0);
		}
	}

	public int HP {
		get {
			return noDualMaxBonusHP + (isDualMaxBonusActive ? hpBonus : 0);
		}
	}

	public int attack {
		get {
			return noDualMaxBonusAttack + (isDualMaxBonusActive ? atkBonus : 0);
		}
	}

	public int recover {
		get {
			return noDualMaxBonusRecover + (isDualMaxBonusActive ? recoverBonus : 0);
		}
	}

	// ---- experience ----

	// Total experience to reach the level.
	public int ExpForLevel(int lv) {
		long e = (long)monster.expType * (lv - 1) * (lv - 1);
		return e > int.MaxValue ? int.MaxValue : (int)Math.Max(0, e);
	}

	// The level a card of this monster has with that much experience (at most its highest level).
	public int ExpToLevel(int totalExp) {
		int lv = 1;
		int max = Math.Max(1, monster.maxLevel);
		while (lv < max && ExpForLevel(lv + 1) <= totalExp) {
			lv++;
		}
		return lv;
	}

	public bool isLevelMax {
		get {
			return level >= monster.maxLevel;
		}
	}

	public bool isSkillLevelMax {
		get {
			return skillLevel >= maxSkillLevel;
		}
	}

	// Experience gained since the current level was reached, and needed for the next (0 at the top).
	public int currentLevelExp {
		get {
			return isLevelMax ? 0 : Math.Max(0, exp - ExpForLevel(level));
		}
	}

	public int currentLevelMaxExp {
		get {
			return isLevelMax ? 0 : ExpForLevel(level + 1) - ExpForLevel(level);
		}
	}

	// Total experience of the highest level.
	public int maxLevelMaxExp {
		get {
			return ExpForLevel(monster.maxLevel);
		}
	}

	// Total experience the card has, and the total to reach its next level (its highest at the top).
	public int accumulativeLevelExp {
		get {
			return exp;
		}
	}

	public int accumulativeLevelMaxExp {
		get {
			return isLevelMax ? maxLevelMaxExp : ExpForLevel(level + 1);
		}
	}

	public string levelString {
		get {
			return isLevelMax ? "MAX" : level.ToString();
		}
	}

	// ---- max states ----

	// Level, skill level and refine level at their maximum.
	public bool isAllMax() {
		return max == Max.ALL;
	}

	// Sets level, skill level and refine level to their maximum (to show a monster at its best).
	public void SetAllMax() {
		Monster m = monster;
		level = m.maxLevel;
		exp = ExpForLevel(m.maxLevel);
		skillLevel = maxSkillLevel;
		refineLevel = m.maxRefineLevel;
	}

	// ---- refine, soul, awakening ----

	// Soul to fill before the next refine level (database.refineSoulCapacits by that level).
	public int soulCapacity {
		get {
			int capacity;
			Dictionary<int, int> table = Game.database.refineSoulCapacits;
			return table != null && table.TryGetValue(refineLevel + 1, out capacity) ? capacity : 0;
		}
	}

	public bool isRefineAvailable {
		get {
			return monster.maxRefineLevel > 0;
		}
	}

	// Soul can still go into the card before its next refine.
	public bool canChargeSoul {
		get {
			return refineLevel < monster.maxRefineLevel && soul < soulCapacity;
		}
	}

	// Soul a charge would move from the user into the card now: what is missing, as far as the user has.
	public int soulGoingToCharge {
		get {
			if (!canChargeSoul || Game.runtimeData.user == null) {
				return 0;
			}
			return Math.Max(0, Math.Min(Game.runtimeData.user.soul, soulCapacity - soul));
		}
	}

	// Refine levels above 4 are awakenings.
	public const int AWAKENING_FROM_REFINE_LEVEL = 4;

	public bool hasAwakeningLevel {
		get {
			return monster.maxRefineLevel > AWAKENING_FROM_REFINE_LEVEL;
		}
	}

	public int awakenedLevel {
		get {
			return Math.Max(0, refineLevel - AWAKENING_FROM_REFINE_LEVEL);
		}
	}

	// Dual max, refined to 4, and an awakening still to come.
	public bool awakeningAvailable {
		get {
			return hasAwakeningLevel && isDualMaxAndRefineLv4() && refineLevel < monster.maxRefineLevel;
		}
	}

	// One soul skill per refine level.
	public int SoulSkillCount() {
		return monster.maxRefineLevel;
	}

	public SoulSkillProperty GetSoulSkillPropertyByIndex(int index) {
		int[] ids = monster.soulSkillPropertyIds;
		if (index < 0 || index >= ids.Length) {
			return null;
		}
		return SoulSkillPropertyController.GetInstance().GetSoulPropertyByID(ids[index]);
	}

	public bool IsSoulSkillUnlocked(int index) {
		return index >= 0 && index < refineLevel;
	}

	// ---- inventory flags ----

	// Came in within the last Core.Config.CARD_IS_NEW_PERIOD seconds (as RuneEssence.isNew).
	public bool isNew {
		get {
			return created + Core.Config.CARD_IS_NEW_PERIOD >= Common.getTimeStamp();
		}
	}

	public void ChangeBookmarkFlag() {
		List<int> marks = Game.runtimeData.userBookmarkCards;
		if (!marks.Remove(cardId)) {
			marks.Add(cardId);
		}
		Game.SetStar();
	}

	public void ChangeStickyFlag() {
		List<int> marks = Game.runtimeData.userStickyCards;
		if (!marks.Remove(cardId)) {
			marks.Add(cardId);
		}
		Game.SetSticky();
	}

	// The card is the user's own (in the signed-in user's inventory).
	public bool isUserCard {
		get {
			return cardId != 0 && Game.runtimeData.user != null && Game.runtimeData.user.inventory.cards.ContainsKey(cardId);
		}
	}

	// Another card of the same group (series) is in the same team (a team bonus).
	public bool isSameGroupBonus {
		get {
			if (Game.runtimeData.user == null || Game.runtimeData.user.currentTeam == null || monster.groupId == 0) {
				return false;
			}
			foreach (Card c in Game.runtimeData.user.currentTeam.cards.Values) {
				if (c != null && c != this && c.cardId != cardId && c.monsterOrNull != null && c.monster.groupId == monster.groupId) {
					return true;
				}
			}
			return false;
		}
	}

	// Could still grow (level, skill level or refine): the inventory warns before selling it.
	public bool hasPotentialUpgrade {
		get {
			return max != Max.ALL || evolveMonsterOrNull != null;
		}
	}

	// ---- evolution ----

	Monster evolveMonsterOrNull {
		get {
			Monster m;
			return monster.evolveMonsterId > 0 && Game.database.monsters.TryGetValue(monster.evolveMonsterId, out m) ? m : null;
		}
	}

	// The monsters an evolve uses up (null when the monster does not evolve).
	public List<int> evolutionRule {
		get {
			if (monster.evolveMonsterId <= 0) {
				return null;
			}
			List<int> rule = new List<int>();
			foreach (int id in monster.evolveMaterialMonsterIds) {
				if (id > 0) {
					rule.Add(id);
				}
			}
			return rule;
		}
	}

	public bool availableForEvolve {
		get {
			return monster.evolveMonsterId > 0;
		}
	}

	// At its highest level, so the evolve can be done now.
	public bool readyForEvolution {
		get {
			return availableForEvolve && isLevelMax;
		}
	}

	// Can still take experience or skill levels.
	public bool readyForUpgrade {
		get {
			return !isLevelMax || !isSkillLevelMax;
		}
	}

	public bool isUltimateEvolvable {
		get {
			return monster.isUltimateEvolvable;
		}
	}

	// The ingredient an ultimate evolve takes in place of a sacrifice (0: none).
	public int replacementID {
		get {
			return isUltimateEvolvable ? monster.evolveMaterialMonsterIds[0] : 0;
		}
	}

	public bool AvailableForApexEvolve {
		get {
			return evolveType == Monster.EvolveType.ApexEvolve || (availableForEvolve && isAllMax() && evolveMonsterOrNull != null && evolveMonsterOrNull.star > monster.star && monster.star >= 7);
		}
	}

	public int EvolveCoinRequired(int combinationIndex) {
		return monster.evolveCoin;
	}

	public bool isSupremeEvolvable {
		get {
			return monster.supremeEvolveId > 0;
		}
	}

	// The sacrifices of each way to supreme-evolve.
	public List<List<int>> nextSupremeEvolveRequiredSacrifices {
		get {
			return monster.SupremeEvolveMaterialLists();
		}
	}

	public bool availableForSupremeEvolve {
		get {
			return isSupremeEvolvable && isLevelMax;
		}
	}

	public int supremeEvolveCoinRequired(int combinationIndex) {
		return monster.evolveCoin;
	}

	// A supreme-evolved monster that can switch to another form.
	public bool availableForSwappingSupremeEvolveConfig {
		get {
			return supremeEvolveSwitch != null && supremeEvolveSwitch.Length > 0;
		}
	}

	// ---- the 4-byte form in a multiplayer room's team ----

	// Bytes: monster id (2, little end first), level (1), skill level (1).
	public const int BYTE_SIZE = 4;

	public void ToByteArray(ref byte[] bytes, int index) {
		int at = index * BYTE_SIZE;
		bytes[at] = (byte)(monsterId & 0xFF);
		bytes[at + 1] = (byte)((monsterId >> 8) & 0xFF);
		bytes[at + 2] = (byte)Math.Min(255, Math.Max(0, level));
		bytes[at + 3] = (byte)Math.Min(255, Math.Max(0, skillLevel));
	}

	// The card at that slot of a team's bytes (null for an empty slot, monster id 0).
	public static Card ParseCard(byte[] bytes, int index) {
		int at = index * BYTE_SIZE;
		if (bytes == null || at + BYTE_SIZE > bytes.Length) {
			return null;
		}
		int id = bytes[at] | (bytes[at + 1] << 8);
		if (id == 0) {
			return null;
		}
		return new Card(id, bytes[at + 2], bytes[at + 3]);
	}
}
