/// <summary>
/// Names for the random streams of RandLib used by the skills: None draws on the misc stream,
/// SkillAI on the active-skill stream, FULL (the parry roll) on the parry stream. The values are
/// RandLib sequence ids.
/// </summary>
public static class RandType
{
	public const int None = RandLib.misc;
	public const int SkillAI = RandLib.activeSkillSequence;
	public const int FULL = RandLib.parrySequence;
}
