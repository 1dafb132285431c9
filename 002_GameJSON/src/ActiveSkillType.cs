/// <summary>
/// Kinds of active skill (ActiveSkill.activeSkillType): 0 a skill used once; BUFF (1) a skill
/// switched on and off whose effect lasts while it is on (the on/off skills).
/// </summary>
public static class ActiveSkillType
{
	public const int NORMAL = 0;
	public const int BUFF = 1;
}
