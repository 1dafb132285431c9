/// <summary>
/// Base of the soul skills: an effect a monster (owner) carries from its soul property, reacting
/// to active skills used in battle. Activate hooks EndUseSkillFunc on the end of every active
/// skill use; DeActivate unhooks it.
/// </summary>
public abstract class SoulSkill
{
	public readonly SoulSkillProperty property;
	public readonly PlayerMonsterInstance owner;

	protected SoulSkill(SoulSkillProperty property, PlayerMonsterInstance owner)
	{
		this.property = property;
		this.owner = owner;
	}

	/// <summary>Runs after any active skill of the team was used, with the skill and its caster.</summary>
	public virtual void EndUseSkillFunc(ActiveSkill activeSkill, PlayerMonsterInstance caster)
	{
	}
}
