/*
 * Holds master data for one kind of rune essence: genus id, rarity, skill and display sizing.
 * Rarity also sets the skill's charge trigger level through getChargeTriggerLevel, which both the
 * JSON constructor here and RuneEssence apply when building a skill.
 */
using GameJSON;

public class RuneEssenceGenus {

  public FeverSkillObject skill;

  int _shadowOffsetX;
  int _shadowOffsetY;
  int _shadowType;

  int _size;
  int _width;
  int _height;
  int _displaySize;

  OBDEZA.MIntParam _genusId = new OBDEZA.MIntParam(1);
  public int genusId {
    get {
      return _genusId.Value;
    }
    set {
      _genusId.Value = value;
    }
  }

  public string name {
    get {
      return Locale.t("ESSENCE_NAME_" + rare);
    }
  }

  string _genusIdName = string.Empty;
  public string genusIdName {
    get {
      if (_genusIdName == string.Empty) {
        _genusIdName = Locale.t("LABEL_47", "@num", genusId);
      }
      return _genusIdName;
    }
  }



  /// <summary>
  /// Backing value for rare.
  /// </summary>
  OBDEZA.MIntParam _chargeTrigger = new OBDEZA.MIntParam(0);
  public int rare {
    get {
      return _chargeTrigger.Value;
    }
    set {
      _chargeTrigger.Value = value;
    }
  }

  /// <summary>
  /// Rarity 1, 2 and 3 map to 2000, 4500 and 7000. Any other value gets 99999.
  /// </summary>
  public int getChargeTriggerLevel(int rare) {
    switch (rare) {
      case 1:
          return 2000;
      case 2:
        return 4500;
      case 3:
        return 7000;
    }

    return 99999;
  }

  public int shadowType {
    get {
      return _shadowType;
    }
    set {
      _shadowType = value;
    }
  }

  public int shadowOffsetX {
    get {
      return _shadowOffsetX;
    }
    set {
      _shadowOffsetX = value;
    }
  }

  public int shadowOffsetY {
    get {
      return _shadowOffsetY;
    }
    set {
      _shadowOffsetY = value;
    }
  }

  public int size {
    get {
      return _size;
    }
    set {
      _size = value;
    }
  }
  public int width {
    get {
      return _width;
    }
    set {
      _width = value;
    }
  }


  public int height {
    get {
      return _height;
    }
    set {
      _height = value;
    }
  }
  public int displaySize {
    get {
      return _displaySize;
    }
    set {
      _displaySize = value;
    }
  }

  public RuneEssenceGenus() {
  }

  public RuneEssenceGenus(int genusId) {
  }

  public RuneEssenceGenus(GameJSON.RuneEssenceGenusItem json) {
    genusId = json.genusId;
    rare = json.rare;
    // rare is assigned first because the trigger level is derived from it.
    skill = new FeverSkillObject(json.skillType, json.skillValue, getChargeTriggerLevel(rare));
  }
}
