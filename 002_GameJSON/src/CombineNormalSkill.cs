/*
 * Describes a combine rule: the skill it grants, the base monster, a minimum level, how the
 * combine animation must pick materials, and the normal skills used as materials. It is built
 * either by copying an entry already loaded in Game.database.combineNormalSkills or from a JSON
 * record, and normalSkill gives quick access to the first material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameJSON;

public class CombineNormalSkill {
  public int skillId;
  /// <summary>
  /// 合成アニメで指定する必要があるタイプ
  /// </summary>
  public Type type;
  public List<int> typeValue = new List<int>();

  /// <summary>
  /// 対象となる素材
  /// </summary>
  public List<NormalSkill> normalSkills = new List<NormalSkill>();
  public int baseMonsterId;
  public int minLevel;
  /// <summary>
  /// skill_id is used as a list position, not matched against skillId. A position at or past the
  /// end leaves the defaults, which are type NONE and empty lists. The two lists are shared with
  /// the database entry, not copied.
  /// </summary>
  public CombineNormalSkill(int skill_id) {

    if (Game.database.combineNormalSkills.Count > skill_id) {
      skillId = Game.database.combineNormalSkills[skill_id].skillId;
      minLevel = Game.database.combineNormalSkills[skill_id].minLevel;
      baseMonsterId = Game.database.combineNormalSkills[skill_id].baseMonsterId;
      type = Game.database.combineNormalSkills[skill_id].type;
      typeValue = Game.database.combineNormalSkills[skill_id].typeValue;
      normalSkills = Game.database.combineNormalSkills[skill_id].normalSkills;
    }

  }

  public CombineNormalSkill(GameJSON.CombineNormalSkill data) {
    skillId = data.skillId;
    baseMonsterId = data.baseMonsterId;
    minLevel = data.minLevel;
    // The JSON type string is uppercased before matching, so "merge" becomes MERGE. A string that
    // names no member makes Enum.Parse throw.
    type = (Type)Enum.Parse(typeof(Type), data.type.ToUpper());
    typeValue = data.typeValue.ToList();
    normalSkills = data.normalSkillIds.Select(normalSkillId => new NormalSkill(normalSkillId)).ToList();
  }

  /// <summary>
  /// Returns the first material skill, or null when the list is null or empty.
  /// </summary>
  public NormalSkill normalSkill {
    get {
      if (normalSkills == null || normalSkills.Count == 0) {
        return null;
      }
      return normalSkills[0];
    }
  }

  public enum Type {
    /// <summary>    /// 合成アニメで指定しない    /// </summary>
    NONE,
    /// <summary>    /// 合成アニメで指定し、かつ合成素材となるスキルを持っているモンスターをタップしないといけない    /// </summary>
    SPECIFIC,
    /// <summary>    /// 合成アニメで指定し、かつ合成素材となるモンスターをタップしないといけない    /// </summary>
    MULTIPLE,
    /// <summary>    /// リーダーが指定のモンスターじゃないといけない    /// </summary>
    SPECIFIC_LEADER,
    /// <summary>    /// 合成素材そのものになる    /// </summary>
    MERGE,
    /// <summary>　    /// 変身する　合成アニメ中は合成素材、完了後は変身したキャラに切り替わる　    /// </summary>
    TRANSFORM
  }
}
