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
