/// <summary>
/// The kinds of soul skill a SoulSkillProperty describes.
/// </summary>
public enum SoulSkillType
{
	OnActiveSkill_ColumnSkill,
}
