/// <summary>
/// The active skill an effect is played for: the skill's data as the monster's card holds it.
/// </summary>
public class ActiveSkillData
{
	public NormalSkill normalSkill;

	public ActiveSkillData()
	{
	}
}
