using System.Collections.Generic;

/// <summary>
/// The random sequences (RandLib's sequence ids) under the names other callers use: by purpose
/// (Show: only what is shown, the misc stream) and by kind (RandType: None, the misc stream;
/// SkillAI, the active-skill stream; FULL, the parry stream).
/// </summary>
public partial class RandLib {
	public static class Purpose {
		public const int Show = misc;
	}
}

public static class RandType {
	public const int None = RandLib.misc;
	public const int SkillAI = RandLib.activeSkillSequence;
	public const int FULL = RandLib.parrySequence;
}

/// <summary>
/// RandLib's draws without a sequence named: they use the misc stream (as Rand does).
/// </summary>
public partial class RandLib {
	public static int Range(int min, int maxExclusive) {
		return Range(min, maxExclusive, misc);
	}

	public static float Range(float minExclusive, float maxExclusive) {
		return Range(minExclusive, maxExclusive, misc);
	}

	public static E[] Shuffle<E>(List<E> fromArray, int numOfItem) {
		return Shuffle(fromArray, numOfItem, misc);
	}
}

/// <summary>
/// The draws callers make with the sequence named weightIndex, and Bool / RandArray without a sequence (misc).
/// </summary>
public partial class RandLib {
	public static bool Bool() {
		return Bool(misc);
	}

	public static E[] RandArray<E>(E[] inputArray, int outputArrayLength) {
		return RandArray(inputArray, outputArrayLength, misc);
	}
}
