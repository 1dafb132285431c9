/// <summary>
/// The rune and essence lists' filter: the fever skill type bits (as Fever.FeverSkillType), and
/// Skill_On_Off, which only shows or hides the skill icons and filters nothing.
/// </summary>
public class RuneInventoryFilter {

	public enum FilterType {
		NONE = 0,
		None = NONE,
		ATTACK = 1 << 0,
		DEFEND = 1 << 1,
		SPECIAL = 1 << 2,
		CHANGE = 1 << 3,
		Skill_On_Off = 1 << 4
	}

	public static bool showSkillIcon = false;

	/// <summary>
	/// Static, so the active filter is shared by every instance and stays while the panel is
	/// hidden.
	/// </summary>
	private static FilterType currentFilterType = FilterType.NONE;

	public static FilterType GetFilters() {
		return RuneInventoryFilter.currentFilterType;
	}
}
