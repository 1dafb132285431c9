/// <summary>
/// The part of Monster that reads the game's database (Game.database.monsters).
/// </summary>
public partial class Monster {
	/// <summary>
	/// A copy of the monster kept in the database under this id; an unknown id throws
	/// KeyNotFoundException.
	/// </summary>
	public Monster(int monsterId) {
		Monster source = Game.database.monsters[monsterId];
		this.monsterId = source.monsterId;
		this.attribute = source.attribute;
		this.racialType = source.racialType;
		this.ingredientType = source.ingredientType;
		this.star = source.star;
		this.maxLevel = source.maxLevel;
		this.maxRefineLevel = source.maxRefineLevel;
		this.normalSkillId = source.normalSkillId;
		this.baseMergeExp = source.baseMergeExp;
		this.incMergeExp = source.incMergeExp;
		this.versionRelease = source.versionRelease;
	}
}
