/// <summary>
/// Active skill that merges monsters: it plays the integration cut-in and, when the cut-in turns
/// the icon to sub-skill index, runs that sub-skill (ActivateSubSkill). While it runs, the other
/// skills are blocked with this skill as the key (instance).
/// No skill id in the tree is known to build this skill (no table, caller or comment names one), so ActiveSkill.SkillInit has no case for it.
/// </summary>
public class MonstersIntegrationAS : ActiveSkill
{
	public static MonstersIntegrationAS instance;

	readonly ActiveSkill[] _subSkills;
	PlayerMonsterInstance _caster;

	public MonstersIntegrationAS(ActiveSkill[] subSkills)
	{
		_subSkills = subSkills ?? new ActiveSkill[0];
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		instance = this;
		_caster = playerMonster;
		SkillInstance.AddBlock(this);
	}

	public void ActivateSubSkill(int index)
	{
		if (index < 0 || index >= _subSkills.Length || _subSkills[index] == null)
		{
			return;
		}
		_subSkills[index].SetDefaultPlayerMonsterInstance(_caster);
		if (_subSkills[index].CheckCanUse())
		{
			_subSkills[index].Activate(_caster);
		}
	}
}
