/*
 * Extends the master Fever data with per-player rune state. A rune is filled from the master table
 * by fever id and, for crafted runes sent by the server, from its own rarity, limits, charge type
 * and installed essences. Deck, bookmark and sticky membership are read from shared
 * Game.runtimeData collections and cached once per frame; the setters write those collections back
 * and notify Game. Team-building helpers score how well a rune suits a card, and the embed region
 * derives the skill count from filled essence slots, which feeds both that score and the charge
 * ranking.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameJSON;

public partial class Rune : Fever {
  public int uid;
  /// <summary>
  /// True when runeId is among the current team's rune ids. The lookup runs at most once per frame
  /// and later reads in that frame return the cached answer, so a team change shows only from the
  /// next frame.
  /// </summary>
  public bool inDeck {
    get {
      if (Time.frameCount != _inDeckFrameCountCache) {
        _inDeckFrameCountCache = Time.frameCount;
        _inDeckCache = Game.runtimeData.teamRuneIds.Contains(runeId);
      }
      return _inDeckCache;
    }
  }
  bool _inDeckCache;
  int _inDeckFrameCountCache;
  /// <summary>
  /// Compares against the player's own helper rune. Returns false when there is no user or no
  /// helper rune set.
  /// </summary>
  public bool isHelper {
    get {
      if (Game.runtimeData.user == null) {
        return false;
      }
      if (Game.runtimeData.user.helperRune == null) {
        return false;
      }
      return runeId == Game.runtimeData.user.helperRune.runeId;
    }
  }
  /// <summary>
  /// Same check against the guild's helper rune. Returns false if the user, the guild or the guild
  /// helper rune is missing.
  /// </summary>
  public bool isGuildHelper {
    get {
      if (Game.runtimeData.user == null) {
        return false;
      }
      if (Game.runtimeData.user.guild == null) {
        return false;
      }
      if (Game.runtimeData.user.guild.helperRune == null) {
        return false;
      }
      return runeId == Game.runtimeData.user.guild.helperRune.runeId;
    }
  }
  public bool inUse {
    get {
      return inDeck || isHelper || isGuildHelper;
    }
  }
  /// <summary>
  /// Toggles through the setter, then resets the frame stamp to 0 so the next bookmark read
  /// refetches from the shared collection instead of returning the value cached earlier this frame.
  /// </summary>
  public void ChangeBookmarkFlag() {
    bookmark = !bookmark;
    _bookmarkFrameCountCache = 0;
  }
  /// <summary>
  /// Cached per frame like inDeck. The setter only updates userBookmarkRunes and calls
  /// Game.SetStar_Rune, leaving the cache untouched, which is why ChangeBookmarkFlag clears the
  /// stamp.
  /// </summary>
  public bool bookmark {
    get {
      if (Time.frameCount != _bookmarkFrameCountCache) {
        _bookmarkFrameCountCache = Time.frameCount;
        _bookmarkCache = Game.runtimeData.userBookmarkRunes.Contains(runeId);
      }
      return _bookmarkCache;
    }
    set {
      if (value) {
        Game.runtimeData.userBookmarkRunes.Add(runeId);
      } else {
        Game.runtimeData.userBookmarkRunes.Remove(runeId);
      }
      Game.SetStar_Rune();
    }
  }
  bool _bookmarkCache;
  int _bookmarkFrameCountCache;
  /// <summary>
  /// Same toggle-and-invalidate pattern as ChangeBookmarkFlag, over userStickyRunes and
  /// Game.SetSticky_Rune.
  /// </summary>
  public void ChangeStickyFlag() {
    sticky = !sticky;
    _stickyFrameCountCache = 0;
  }
  public bool sticky {
    get {
      if (Time.frameCount != _stickyFrameCountCache) {
        _stickyFrameCountCache = Time.frameCount;
        _stickyCache = Game.runtimeData.userStickyRunes.Contains(runeId);
      }
      return _stickyCache;
    }
    set {
      if (value) {
        Game.runtimeData.userStickyRunes.Add(runeId);
      } else {
        Game.runtimeData.userStickyRunes.Remove(runeId);
      }
      Game.SetSticky_Rune();
    }
  }
  bool _stickyCache;
  int _stickyFrameCountCache;
  public int created;
  public List<RuneEssence> listOfRuneEssence;
  public int craftType;
  public int rare;
  public int raceLimit;
  public int attributeLimit;
  public int feverType;
  public int feverSubType;
  public int chargeType;
  public int chargeValue;
  public int bonusType;

  /// <summary>
  /// Checks every restriction, and any failure makes the result false. The restrictions are
  /// material runes, a fixed element or race the card lacks, a minimum level or star, a required
  /// series, and a list of allowed monster ids. Zero or None for a limit means no restriction, and
  /// a null card is never usable.
  /// </summary>
  public bool usable(Card card) {
    if (card == null) {
      return false;
    }
    bool result = true;
    if (specialCraftType == SpecialCraftType.Material) {
      result = false;
    }
    if (element != MasterAttribute.None && card.element != element) {
      result = false;
    }
    if (raceType != MasterRace.None && card.type != raceType) {
      result = false;
    }
    if (limitations.levelType > 0 && card.level < limitations.levelType) {
      result = false;
    }
    if (limitations.starType > 0 && card.star < limitations.starType) {
      result = false;
    }
    if (limitations.seriesType > 0 && !limitations.seriesType.Equals(card.seriesId)) {
      result = false;
    }
    if (limitations.monsterIds.Length > 0 && !limitations.monsterIds.Contains(card.monsterId)) {
      result = false;
    }
    return result;
  }
  /// <summary>
  /// Returns -1 when the card cannot use the rune and 0 when it has no available skills. Otherwise
  /// it scores 2 for the card's element (plus 10 on pure-element team types), 1 for the leader
  /// rune's element, the same 2 (+10 on pure-race types) and 1 for race, and 2 per available skill.
  /// For example, element and race matches on PURE_ELEMENT_PURE_RACE with both leader matches and 3
  /// skills give 2+10+1+2+10+1+6 = 32. leaderRune is read without a null check.
  /// </summary>
  public int howUsable(Card card, Rune leaderRune, Team.TeamType teamType) {
    if (!usable(card)) {
      return -1;
    }
    if (AvailableSkillCount <= 0) {
      return 0;
    }
    int result = 0;
    if (card.element == element) {
      result += 2;
      if (teamType == Team.TeamType.PURE_ELEMENT_MULTI_RACE || teamType == Team.TeamType.PURE_ELEMENT_PURE_RACE) {
        result += 10;
      }
    }
    if (leaderRune.element == element) {
      result += 1;
    }
    if (card.type == raceType) {
      result += 2;
      if (teamType == Team.TeamType.MULTI_ELEMENT_PURE_RACE || teamType == Team.TeamType.PURE_ELEMENT_PURE_RACE) {
        result += 10;
      }
    }
    if (leaderRune.raceType == raceType) {
      result += 1;
    }
    result += AvailableSkillCount * 2;
    return result;
  }
  /// <summary>
  /// Rune instance id, kept in an OBDEZA.MIntParam and exposed as a plain int.
  /// </summary>
  private OBDEZA.MIntParam _runeId = new OBDEZA.MIntParam(1);
  public int runeId {
    get {
      return this._runeId.Value;
    }
    set {
      this._runeId.Value = value;
    }
  }
  
  /// <summary>
  /// Sale price by star from Core.Config. Stars outside 1 to 3 sell for 0.
  /// </summary>
  public int sellCoin {
    get {
      int value = 0;
      switch(star) {
      case 1: value = Core.Config.SELL_COIN_RUNE_STAR1; break;
      case 2: value = Core.Config.SELL_COIN_RUNE_STAR2; break;
      case 3: value = Core.Config.SELL_COIN_RUNE_STAR3; break;
      }
      return value;
    }
  }

  /// <summary>
  /// The rune is new while created plus CARD_IS_NEW_PERIOD has not passed the current timestamp, so
  /// created and Common.getTimeStamp must use the same unit.
  /// </summary>
  public bool isNew {
    get {
      return created + Core.Config.CARD_IS_NEW_PERIOD >= Common.getTimeStamp();
    }
  }
  public int exp {
    get {
      return 0;
    }
  }
  public bool isEasiestCharge() {
    if (chargingType == ChargingType.ELEMENT_All)
      return true;
    return false;
  }

  int MAX_STAR = 10;
  /// <summary>
  /// Ranks how easily the rune charges: AvailableSkillCount times MAX_STAR, plus 40 for
  /// ELEMENT_All, 20 for a single element, 10 for hearts, and nothing otherwise. A rune with 3
  /// skills and ELEMENT_FIRE scores 30 + 20 = 50.
  /// </summary>
  public int easyChargability() {
    int defaultChargeability = this.AvailableSkillCount * MAX_STAR;
    if (chargingType == ChargingType.ELEMENT_All)
      return defaultChargeability + MAX_STAR * 4;
    if (chargingType == ChargingType.ELEMENT_Dark ||
      chargingType == ChargingType.ELEMENT_FIRE ||
      chargingType == ChargingType.ELEMENT_GRASS ||
      chargingType == ChargingType.ELEMENT_Light ||
      chargingType == ChargingType.ELEMENT_WATER)
      return defaultChargeability + MAX_STAR * 2;
    if (chargingType == ChargingType.ELEMENT_HEART)
      return defaultChargeability + MAX_STAR;
    return defaultChargeability;
  }
  public bool readyForUpgrade {
    get {
      return true;
    }
  }

  /// <summary>
  /// The setter caps values above charingmaxLevel at that maximum. Lower values, including
  /// negatives, are stored as given.
  /// </summary>
  private OBDEZA.MIntParam _charinglevel = new OBDEZA.MIntParam(0);
  public int charinglevel {
    get {
      return _charinglevel.Value;
    }
    set {
      _charinglevel.Value = (value > charingmaxLevel) ? charingmaxLevel : value;
    }
  }

  // 共闘用　使用ルーンの情報をstringにして返す
  public string ToStringData() {
    // Craft types 0, 2 and 3 send runeId and feverId. Any other craft type sends the 999|999 pair,
    // which keeps the two-field layout that StringDataLength reports.
    if (craftType != 0 && craftType != 2 &&
      craftType != 3) {
      return "999" + "|" + "999";
    }
    return runeId.ToString() + "|" + feverId.ToString();
  }

  // 共闘用　ヘルパーにセットしていない場合
  public static string DummyStringData() {
    return "-1" + "|" + "-1";
  }

  /// <summary>
  /// Number of '|'-separated fields produced by ToStringData and DummyStringData.
  /// </summary>
  public static int StringDataLength() {
    return 2;
  }

  /// <summary>
  /// Appends to any essences already in the list rather than replacing them, and creates the list
  /// on first use. Each id serves both as the genus id for the master lookup and as the essence id.
  /// </summary>
  public void setRuneEssenceInstalled(int[] runeEssenceIdList) {
    if (this.listOfRuneEssence == null) {
      listOfRuneEssence = new List<RuneEssence>();
    }

    for (int i = 0; i < runeEssenceIdList.Length; i++) {
      RuneEssenceGenus runeEssenceGenus = getRuneEssenceInfoFromDB(runeEssenceIdList[i]);
      if (runeEssenceGenus != null) {
        RuneEssence runeEssence = new RuneEssence(runeEssenceIdList[i], runeEssenceIdList[i]);
        listOfRuneEssence.Add(runeEssence);
      }
    }
  }

  RuneEssence getRuneEssenceInfoFromDB(int runeEssenceId) {
    RuneEssence essenceTemp = new RuneEssence(runeEssenceId);
    if (essenceTemp != null) {
      return essenceTemp;
    }
    return null;
  }

  /// <summary>
  /// Replaces the skill array by reference. The Rune(RuneItem) constructor passes the very array it
  /// has just assigned.
  /// </summary>
  public void SetSkillList(FeverSkillObject[] udpatedList) {
    this.feverSkills = udpatedList;
  }

  /// <summary>
  /// Localized name for embed runes. The key includes the subtype only when runeSubType is above 0,
  /// so runeType 4 with subtype 2 reads EMBED_FEVER_NAME_4_2, and the star-based subname is
  /// appended after it.
  /// </summary>
  string _embedName {
    get {
      string runeName = string.Empty;
      if (runeSubType > 0) {
        runeName = Locale.t("EMBED_FEVER_NAME_" + (int)this.runeType + "_" + runeSubType);
      } else {
        runeName = Locale.t("EMBED_FEVER_NAME_" + (int)this.runeType);
      }
      return runeName + Locale.t("EMBED_FEVER_SUBNAME_" + star);
    }
  }
  /// <summary>
  /// Hides rather than overrides the base name, so code holding the object as a Fever gets the base
  /// name even for embed runes.
  /// </summary>
  public new string name {
    get {
      if (isEmbedRune) {
        return _embedName;
      }
      return base.name;
    }
  }

  public Rune(int feverId, string detail) {
  }
  /// <summary>
  /// Fills fields from master data only. An unknown or non-positive feverId leaves every field at
  /// its default.
  /// </summary>
  public Rune(int feverId) {
    GetInfoInDB(feverId);
  }
  public Rune(int feverId, int runeId) {
    GrandRuneInit(feverId, runeId, new List<RuneEssence>());
  }
  public Rune(int feverId, int runeId, List<RuneEssence> runeEssence) {
    GrandRuneInit(feverId, runeId, runeEssence);
  }
  /// <summary>
  /// Loads master data first, then takes the owner uid from the logged-in user, or 0 if there is
  /// none. For server craft types that are nonzero and below 2, it overrides rarity, limits, rune
  /// and charge types, skills and slot types with the rune's own values.
  /// </summary>
  public Rune(GameJSON.RuneItem runeData) {
    GetInfoInDB(runeData.feverId);
    if (Game.runtimeData.user != null) {
      uid = Game.runtimeData.user.uid;
    } else {
      uid = 0;
    }
    runeId = runeData.runeId;
    created = runeData.created;
    List<FeverSkillObject> skillList = new List<FeverSkillObject>();
    if (runeData.craftType != 0 && runeData.craftType < 2) {
      craftType = runeData.craftType;
      rare = runeData.rare;
      raceLimit = runeData.raceLimit;
      attributeLimit = runeData.attributeLimit;
      limitations.raceType = (Monster.RacialType)runeData.raceLimit;
      limitations.elementType = runeData.attributeLimit;
      feverType = runeData.feverType;
      runeType = (Fever.RuneType)runeData.feverType;
      star = runeData.rare;
      feverSubType = runeData.feverSubType;
      chargeType = runeData.chargeType;
      chargingType = (Fever.ChargingType)runeData.chargeType;
      bonusType = runeData.bonusType;
      // Charge trigger levels by essence position, the same values getChargeTriggerLevel gives for
      // rare 1 to 3. A fourth or later essence gets 99999.
      List<int> triggerLevels = new List<int> {
        2000,
        4500,
        7000,
      };
      listOfRuneEssence = new List<RuneEssence>();
      for (int i = 0; i < runeData.runeEssenceIds.Count; i++) {
        RuneEssence runeEssence = new RuneEssence(runeData.runeEssenceIds[i], runeData.runeEssenceIds[i]);
        listOfRuneEssence.Add(runeEssence);
        if (runeEssence.skill != null) {
          skillList.Add(new FeverSkillObject(runeEssence.skill.skillType, runeEssence.skill.skillValue, i < triggerLevels.Count ? triggerLevels[i] : 99999));
        } else {
          // Essences without a skill still get a placeholder entry, so feverSkills keeps one entry
          // per essence and its positions line up with listOfRuneEssence.
          skillList.Add(new FeverSkillObject(0, string.Empty, 99999));
        }
      }
      feverSkills = skillList.ToArray();
      SetSkillList(feverSkills);
      // The rune's own slots: GetInfoInDB assigned the master Fever's list by reference.
      essenceSlotTypes = new List<Fever.SlotType>();
      for (int i = 0; i < runeData.typeOfRuneEssenceSlots.Count; i++) {
        essenceSlotTypes.Add((Fever.SlotType)runeData.typeOfRuneEssenceSlots[i]);
      }
    }
  }
  /// <summary>
  /// GetInfoInDB runs after the ids are set, so a master entry that is found overwrites feverId
  /// with its own value. The essence list is stored as passed, not copied.
  /// </summary>
  public void GrandRuneInit(int feverId, int runeId, List<RuneEssence> runeEssence) {
    this.feverId = feverId;
    this.runeId = runeId;

    GetInfoInDB(feverId);

    listOfRuneEssence = runeEssence;
  }

  /// <summary>
  /// Copies display, limit, charge and skill data from the master Fever and changes nothing when
  /// feverId is missing from the table. feverSkills and essenceSlotTypes are assigned by reference,
  /// so they stay shared with the master entry until replaced.
  /// </summary>
  private void GetInfoInDB(int feverId) {
    // feverId をベースにマスターデータから探索する
    if (Game.database.fevers.Count > 0 && feverId > 0 && Game.database.fevers.ContainsKey(feverId)) {
      Fever masterFever = Game.database.fevers[feverId];

      if (masterFever != null) {
        this.feverId = masterFever.feverId;
        this.star = masterFever.star;
        this.maxLevel = masterFever.maxLevel;

        this.limitations.elementType = masterFever.limitations.elementType;
        this.limitations.levelType = masterFever.limitations.levelType;
        this.limitations.raceType = masterFever.limitations.raceType;
        this.limitations.seriesType = masterFever.limitations.seriesType;
        this.limitations.starType = masterFever.limitations.starType;
        this.runeType = masterFever.runeType;
        this.runeSubType = masterFever.runeSubType;
        this.chargingType = masterFever.chargingType;
        this.feverSkills = masterFever.feverSkills;
        this.size = masterFever.size;
        this.width = masterFever.width;
        this.height = masterFever.height;
        this.displaySize = masterFever.displaySize;
        this.shadowOffsetX = masterFever.shadowOffsetX;
        this.shadowOffsetY = masterFever.shadowOffsetY;
        this.shadowType = masterFever.shadowType;
        this.genus = masterFever.genus;
        this.essenceSlotTypes = masterFever.essenceSlotTypes;
        this.limitations.monsterIds = masterFever.limitations.monsterIds;
        this.specialCraftType = masterFever.specialCraftType;
        this.extraAttackUpOnEquippedMonster = masterFever.extraAttackUpOnEquippedMonster;
        this.extraRecoverUpOnEquippedMonster = masterFever.extraRecoverUpOnEquippedMonster;
        this.extraHpUpOnEquippedMonster = masterFever.extraHpUpOnEquippedMonster;
      }
    }
  }

  /// <summary>
  /// A rune without a positive feverId reports NONE here (and 0 from GetChargeTypeInt), whatever
  /// chargingType holds.
  /// </summary>
  public Fever.ChargingType GetChargeType() {
    if (this.feverId > 0) {
      return chargingType;
    } else {
      return Fever.ChargingType.NONE;
    }
  }
  public int GetChargeTypeInt() {
    if (this.feverId > 0) {
      return (int)chargingType;
    } else {
      return 0;
    }
  }
  /// <summary>
  /// Returns one entry per element of feverSkills, in order, so feverSkills must already be set.
  /// </summary>
  public List<int> GetSkillTypeList() {
    List<int> skillTypes = new List<int>();
    foreach (FeverSkillObject skill in feverSkills) {
      skillTypes.Add(skill.skillType);
    }

    return skillTypes;
  }
  public List<string> GetSkillValueList() {
    List<string> skillValues = new List<string>();
    foreach (FeverSkillObject skill in feverSkills) {
      skillValues.Add(skill.skillValue);
    }

    return skillValues;
  }
  /// <summary>
  /// Always returns five entries from the base skill description fields, however many skills the
  /// rune has.
  /// </summary>
  public List<string> GetSkillDescList() {
    return new List<string> {
      skillType1Dec,
      skillType2Dec,
      skillType3Dec,
      skillType4Dec,
      skillType5Dec,
    };
  }
  public List<int> GetSkillList() {
    return new List<int>();
  }

  #region embed
  /// <summary>
  /// Also true for runes whose server craftType is 1, even when the base Fever does not mark them
  /// as embedded.
  /// </summary>
  public bool isEmbedRune {
    get {
      if (base.isEmbedRune) {
        return true;
      }
      return craftType == 1;
    }
  }
  /// <summary>
  /// Sort key is 0 for normal runes and 1 plus the number of filled essence slots for embed runes.
  /// An embed rune with two essences whose craftId is above 0 sorts at 3.
  /// </summary>
  public int RuneTypeSortIndex {
    get {
      int index = 0;
      if (!isEmbedRune) {
        index = 0;
      } else if (this.listOfRuneEssence != null) {
        int filledSlotCount = 0;
        for (int i = 0; i < listOfRuneEssence.Count; i++) {
          if (listOfRuneEssence[i] != null && listOfRuneEssence[i].craftId > 0) {
            filledSlotCount++;
          }
        }
        index = 1 + filledSlotCount;
      } else {
        index = 1;
      }

      return index;
    }
  }
  /// <summary>
  /// Normal runes have one skill per star. Embed runes have one per filled essence slot, counting
  /// only non-null entries with craftId above 0, and 0 when no list exists.
  /// </summary>
  public int AvailableSkillCount {
    get {
      if (!isEmbedRune) {
        return star;
      }

      if (listOfRuneEssence != null) {
        int filledSlotCount = 0;
        for (int i = 0; i < listOfRuneEssence.Count; i++) {
          if (listOfRuneEssence[i] != null && listOfRuneEssence[i].craftId > 0) {
            filledSlotCount++;
          }
        }
        return filledSlotCount;
      } else {
        return 0;
      }
    }
  }
  #endregion
}
