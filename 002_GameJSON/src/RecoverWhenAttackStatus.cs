/// <summary>
/// RecoverWhenAttackedStatus (the player heals a share of each enemy hit) that also runs its
/// outcomes, with the caster, for as long as it lasts.
/// </summary>
public class RecoverWhenAttackStatus : RecoverWhenAttackedStatus
{
	readonly SkillOutcome[] _skillOutcomes;

	public RecoverWhenAttackStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, float damagePercent, int id, int[] grouping, SkillOutcome[] skillOutcomes)
		: base(playerMonsterInstance, numOfTurn, damagePercent, id, grouping)
	{
		_skillOutcomes = skillOutcomes;
	}

	public override void Activate()
	{
		base.Activate();
		if (_skillOutcomes == null) return;
		for (int i = 0; i < _skillOutcomes.Length; i++)
		{
			if (_skillOutcomes[i] != null && CanActivateSkillOutcome(_skillOutcomes[i]))
			{
				_skillOutcomes[i].Activate(null, _playerMonsterInstance);
			}
		}
	}

	public override void DeActivate()
	{
		if (_skillOutcomes != null)
		{
			for (int i = 0; i < _skillOutcomes.Length; i++)
			{
				if (_skillOutcomes[i] != null) _skillOutcomes[i].DeActivate();
			}
		}
		base.DeActivate();
	}
}
