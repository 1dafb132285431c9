/// <summary>
/// Keeps the leader skill id in an OBDEZA.MIntParam. Name and description are localized on every
/// read from "LEADER_" plus the id and "LEADER_DESC_" plus the id.
/// </summary>
public class LeaderSkill {
  OBDEZA.MIntParam _skillId = new OBDEZA.MIntParam(0);
  public int skillId {
    get {
      return _skillId.Value;
    }
    set {
      _skillId.Value = value;
    }
  }
  public string name {
    get {
      return Locale.t("LEADER_" + skillId); 
    }
  }
  public string description {
    get {
      return Locale.t("LEADER_DESC_" + skillId);
    }
  }
  public LeaderSkill(int skill_id) {
    skillId = skill_id;
  }
}
