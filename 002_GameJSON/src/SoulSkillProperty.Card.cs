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

	public SoulSkillType SkillType() {
		return _type;
	}

	// The skill's numbers by place: 0 damage, 1 time, 2 value1, 3 value2 (0 past them).
	public int GetValue(int index) {
		switch (index) {
		case 0: return _damage;
		case 1: return _time;
		case 2: return _value1;
		case 3: return _value2;
		default: return 0;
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

	// The floor whose clear unlocks the awakening.
	public int AwakenFloorId() {
		return _floorId;
	}
}
