/// <summary>
/// Building a leader (passive) skill from its id: 0 is the empty skill; the other ids go to the
/// id table in SkillInit_PassiveSkill3, which answers EmptyPassiveSkill for an id it does not
/// know, so the result is never null.
/// </summary>
public abstract partial class PassiveSkill2
{
	public static PassiveSkill2 SkillInit(int id)
	{
		PassiveSkill2 skill = id == 0 ? new EmptyPassiveSkill() : SkillInit_PassiveSkill3(id);
		skill.skillId = id;
		return skill;
	}
}
