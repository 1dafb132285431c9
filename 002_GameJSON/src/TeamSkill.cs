/// <summary>
/// A team skill as the game keeps it (database.teamSkills), built from the server's
/// GameJSON.TeamSkill.
/// </summary>
public class TeamSkill {
	public int skillId;

	public TeamSkill(GameJSON.TeamSkill data) {
		this.skillId = data.skillId;
	}
}
