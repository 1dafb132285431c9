/// <summary>
/// What a card's soul skill shows (SoulSkillDialog, the awakening option): its name and description
/// from the locale by its kind, and the floor that awakens it.
/// </summary>
public partial class SoulSkillProperty {
	public SoulSkillType type {
		get {
			return _type;
		}
	}

	public string Name() {
		return Locale.t("SOUL_SKILL_" + (int)_type);
	}

	// The description with the skill's numbers put in (@damage, @time, @num1, @num2).
	public string Description() {
		return Locale.t("SOUL_SKILL_DESC_" + (int)_type)
			.Replace("@damage", _damage.ToString())
			.Replace("@time", _time.ToString())
			.Replace("@num1", _value1.ToString())
			.Replace("@num2", _value2.ToString());
	}

	public bool isAwakenSkill {
		get {
			return _isAwakenSkill != 0;
		}
	}

	public float awakenBonus {
		get {
			return _awakenBonus;
		}
	}

	// The floor whose clear unlocks the awakening.
	public int AwakenFloorId() {
		return _floorId;
	}
}
