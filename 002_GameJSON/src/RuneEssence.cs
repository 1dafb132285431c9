/*
 * Represents one rune essence the player owns, layered on the master genus data it inherits.
 * Constructors either look up the genus table by id, copying rarity and skill, or take values from
 * JSON records. The genus-item form derives the skill's charge trigger level from rarity. Bookmark
 * and sticky flags live in shared Game.runtimeData collections keyed by runeEssenceId, cached once
 * per frame and written back with a Game notification.
 */
using GameJSON;
using System.Collections.Generic;
using System;

public partial class RuneEssence : RuneEssenceGenus {

  OBDEZA.MIntParam _runeEssenceId = new OBDEZA.MIntParam(0);
  public int runeEssenceId {
    get {
      return _runeEssenceId.Value;
    }
    set {
      _runeEssenceId.Value = value;
    }
  }

  OBDEZA.MIntParam _craftId = new OBDEZA.MIntParam(0);
  public int craftId {
    get {
      return _craftId.Value;
    }
    set {
      _craftId.Value = value;
    }
  }

  public int created;

  private RuneEssenceGenus genus; //typeとdataに分ける前の名残

  public RuneEssence(int genusId) {
    GetRuneEssenceInfoInDB(genusId);
  }
  /// <summary>
  /// Rune calls this with the same value for both arguments, so the essence id equals the genus id
  /// that was looked up.
  /// </summary>
  public RuneEssence(int genusId, int id) {
    GetRuneEssenceInfoInDB(genusId);
    runeEssenceId = id;
  }
  /// <summary>
  /// Sets only the id and creation time. No genus lookup happens, so rarity and skill keep their
  /// defaults.
  /// </summary>
  public RuneEssence(GameJSON.RuneEssenceItem json) {
    runeEssenceId = json.runeEssenceId;
    created = json.created;
  }
  public RuneEssence(GameJSON.RuneEssenceGenusItem json) {
    rare = json.rare;
    created = json.created;
    craftId = json.craftId;
    genusId = json.genusId;
    // rare is assigned before this line because the skill's trigger level is derived from it.
    skill = new FeverSkillObject(json.skillType, json.skillValue, getChargeTriggerLevel(rare));
  }

  /// <summary>
  /// Sale price by rarity from Core.Config. Rarities outside 1 to 3 sell for 0.
  /// </summary>
  public int sellCoin {
    get {
      int value = 0;
      switch (rare) {
        case 1: value = Core.Config.SELL_COIN_ESSENCE_STAR1; break;
        case 2: value = Core.Config.SELL_COIN_ESSENCE_STAR2; break;
        case 3: value = Core.Config.SELL_COIN_ESSENCE_STAR3; break;
      }
      return value;
    }
  }

  public bool isNew {
    get {
      return created + Core.Config.CARD_IS_NEW_PERIOD >= Common.getTimeStamp();
    }
  }

  /// <summary>
  /// Copies genusId, rare and the skill object, which stays shared with the master genus. An id of
  /// 0 or less, or one not in the table, changes nothing, and an entry that is present but null is
  /// logged as an error.
  /// </summary>
  void GetRuneEssenceInfoInDB(int genusId) {
    // genusId をベースにマスターデータから探索する
    if (Game.database.runeEssenceGenus.Count > 0 && genusId > 0 && Game.database.runeEssenceGenus != null && Game.database.runeEssenceGenus.ContainsKey(genusId)) {
      RuneEssenceGenus damyGenus = Game.database.runeEssenceGenus[genusId];

      if (damyGenus != null) {
        this.genusId = damyGenus.genusId;
        this.rare = damyGenus.rare;
        this.skill = damyGenus.skill;
      } else {
        Watchdog.LogError("[RuneEssence] Fail to accquire rune essence genus data from database");
      }
    }
  }


  #region    bookmark
/// <summary>
/// Toggles through the setter, then clears the frame stamp so the next bookmark read refetches
/// instead of returning this frame's cached value.
/// </summary>
public void ChangeBookmarkFlag() {
    bookmark = !bookmark;
    _bookmarkFrameCountCache = 0;
  }
  /// <summary>
  /// Cached once per frame. The setter updates userBookmarkEssences and calls Game.SetStar_Essence
  /// but leaves the cache alone.
  /// </summary>
  public bool bookmark {
    get {
      if (UnityEngine.Time.frameCount != _bookmarkFrameCountCache) {
        _bookmarkFrameCountCache = UnityEngine.Time.frameCount;
        _bookmarkCache = Game.runtimeData.userBookmarkEssences.Contains(runeEssenceId);
      }
      return _bookmarkCache;
    }
    set {
      if (value) {
        Game.runtimeData.userBookmarkEssences.Add(runeEssenceId);
      } else {
        Game.runtimeData.userBookmarkEssences.Remove(runeEssenceId);
      }
      Game.SetStar_Essence();
    }
  }
  bool _bookmarkCache;
  int _bookmarkFrameCountCache;
  #endregion

#region sticky
  /// <summary>
  /// Same toggle-and-invalidate pattern over userStickyEssences and Game.SetSticky_Essence.
  /// </summary>
  public void ChangeStickyFlag() {
    sticky = !sticky;
    _stickyFrameCountCache = 0;
  }
  public bool sticky {
    get {
      if (UnityEngine.Time.frameCount != _stickyFrameCountCache) {
        _stickyFrameCountCache = UnityEngine.Time.frameCount;
        _stickyCache = Game.runtimeData.userStickyEssences.Contains(runeEssenceId);
      }
      return _stickyCache;
    }
    set {
      if (value) {
        Game.runtimeData.userStickyEssences.Add(runeEssenceId);
      } else {
        Game.runtimeData.userStickyEssences.Remove(runeEssenceId);
      }
      Game.SetSticky_Essence();
    }
  }
  bool _stickyCache;
  int _stickyFrameCountCache; 
  #endregion

}
