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
		SetMore(data);
	}

	// The rest of the server's fields, kept by the parts of NormalSkill outside src/.
	partial void SetMore(GameJSON.NormalSkill data);
}
