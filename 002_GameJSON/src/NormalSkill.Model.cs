using System;

/// <summary>
/// The rest of an active skill: its kind (cooldown or MP), cooldown range and MP cost, the level a
/// card has it at, and its name and description from the locale. The cooldown falls from
/// maxCoolDown at level 1 to minCoolDown at its highest level; the MP cost likewise from mpMax to mpMin.
/// </summary>
public partial class NormalSkill {
	public enum SkillType {
		CD = 0,
		MP = 1,
	}

	public SkillType skillType;
	public int minCoolDown;
	public int maxCoolDown;
	public int mpMin;
	public int mpMax;
	// The level the card has the skill at (1 to maxLevel).
	public int level = 1;

	/// <summary>
	/// A copy of the database's skill of that id at level 1 (an unknown id: a skill of that id alone).
	/// </summary>
	public NormalSkill(int skillId) {
		this.skillId = skillId;
		this.maxLevel = 1;
		NormalSkill source;
		if (Game.database.normalSkills != null && Game.database.normalSkills.TryGetValue(skillId, out source)) {
			this.maxLevel = source.maxLevel;
			this.skillType = source.skillType;
			this.minCoolDown = source.minCoolDown;
			this.maxCoolDown = source.maxCoolDown;
			this.mpMin = source.mpMin;
			this.mpMax = source.mpMax;
		}
	}

	// The level as shown: "MAX" at the highest.
	public string levelString {
		get {
			return level >= maxLevel ? "MAX" : level.ToString();
		}
	}

	public string name {
		get {
			return Locale.t("NORMAL_" + skillId);
		}
	}

	public string description {
		get {
			return Locale.t("NORMAL_DESC_" + skillId);
		}
	}

	float levelShare {
		get {
			return maxLevel > 1 ? Math.Min(1f, Math.Max(0f, (level - 1) / (float)(maxLevel - 1))) : 1f;
		}
	}

	// The cooldown at level 1.
	public int baseCoolDown {
		get {
			return maxCoolDown;
		}
	}

	public int cooldown {
		get {
			return (int)Math.Round(maxCoolDown - (maxCoolDown - minCoolDown) * levelShare);
		}
	}

	public int mpCost {
		get {
			return (int)Math.Round(mpMax - (mpMax - mpMin) * levelShare);
		}
	}
}
