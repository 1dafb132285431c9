/// <summary>
/// A monster's active skill as the game keeps it (database.normalSkills), built from the server's
/// GameJSON.NormalSkill.
/// </summary>
public partial class NormalSkill {
	public int skillId;
	public int maxLevel;

	public NormalSkill(GameJSON.NormalSkill data) {
		this.skillId = data.skillId;
		this.maxLevel = data.maxLevel;
		this.skillType = (SkillType)data.skillType;
		this.minCoolDown = data.minCoolDown;
		this.maxCoolDown = data.maxCoolDown;
		this.mpMin = data.mpMin;
		this.mpMax = data.mpMax;
	}
}
