/// <summary>
/// Kinds of rune a caller names: the special craft kinds (as the server numbers specialCraftType;
/// 3 is the kind whose skill halves are swapped, see Rune.cs), the same kinds under the demigod
/// names the rune icon uses, and "no race" for a rune without a race limit.
/// </summary>
public partial class Rune {
	public static class SpecialCraftType {
		public const int NONE = 0;
		public const int Equipment = 1;
		public const int Material = 2;
		public const int SkillSwapped = 3;
		public const int EXCLUSION_RUNE = 4;
	}

	public static class SpecailCraftType {
		public const int DEMIGOD_EQUIPMENT = SpecialCraftType.Equipment;
		public const int DEMIGOD_SKILL = SpecialCraftType.SkillSwapped;
	}

	public enum RuneRace {
		NONE = Monster.RacialType.NONE,
	}
}
