/// <summary>
/// The part of Monster that reads the game's database (Game.database.monsters) and names its
/// element (Element).
/// </summary>
public partial class Monster {
	public Element.ID element {
		get {
			return (Element.ID)attribute;
		}
	}

	/// <summary>
	/// A copy of the monster kept in the database under this id. For an id the database does not
	/// hold, only monsterId is set (no versionRelease, star 0, race NONE).
	/// </summary>
	public Monster(int monsterId) {
		this.monsterId = monsterId;
		Monster source;
		if (Game.database.monsters == null || !Game.database.monsters.TryGetValue(monsterId, out source)) {
			return;
		}
		this.seriesId = source.seriesId;
		this.attribute = source.attribute;
		this.racialType = source.racialType;
		this.ingredientType = source.ingredientType;
		this.star = source.star;
		this.size = source.size;
		this.stackableType = source.stackableType;
		this.maxLevel = source.maxLevel;
		this.maxRefineLevel = source.maxRefineLevel;
		this.normalSkillId = source.normalSkillId;
		this.baseMergeExp = source.baseMergeExp;
		this.incMergeExp = source.incMergeExp;
		this.versionRelease = source.versionRelease;
	}
}
