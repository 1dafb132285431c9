/// <summary>
/// Blocks on-off active skills through OnOffActiveSkill while active and unblocks them when
/// deactivated.
/// </summary>
public class SO_BlockOnoffSkill : SkillOutcome
{
	public SO_BlockOnoffSkill()
	{
	}

	protected override void _Activate()
	{
		OnOffActiveSkill.BlockOnoffSkill();
	}

	protected override void _DeActivate()
	{
		OnOffActiveSkill.UnBlockOnoffSkill();
	}
}
