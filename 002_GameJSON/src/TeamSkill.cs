/// <summary>
/// A team skill as the game keeps it (database.teamSkills), built from the server's
/// GameJSON.TeamSkill, or a stage's special event skill (GameJSON.SpecialEventSkill) shown as one.
/// </summary>
public partial class TeamSkill {
	public int skillId;
	public int skillType;
	// A skill of a special event, which works only on its stage (specialEventSkillStageId).
	public bool isSpecialEventSkill;
	public int specialEventSkillStageId;

	public TeamSkill(GameJSON.TeamSkill data) {
		this.skillId = data.skillId;
		this.skillType = data.skillType;
		this.type = (Type)data.type;
		SetTypeValue(data.typeValue);
	}

	public TeamSkill(GameJSON.SpecialEventSkill data) {
		this.specialEventSkillStageId = data.stageId;
	}
}
