using OBDEZA;

/// <summary>
/// Shared body of the "ID" team skills: the members whose card id is in the skill's card list get
/// one ability raised by a factor chosen by how many of them were activated. The five factors are
/// for 1..5 activated members; a larger count uses the last one.
/// </summary>
public abstract class AddIDAbilityByCountTeamSkill : PartySkill
{
	protected enum Ability { Attack, Recover, HP }

	readonly Ability _ability;
	MFloatParam[] _percents;

	protected AddIDAbilityByCountTeamSkill(Ability ability, float percent1, float percent2, float percent3, float percent4, float percent5)
	{
		_ability = ability;
		float[] p = new float[] { percent1, percent2, percent3, percent4, percent5 };
		_percents = new MFloatParam[p.Length];
		for (int i = 0; i < p.Length; i++)
		{
			_percents[i] = new MFloatParam(p[i]);
		}
	}

	protected float CurrentPercent()
	{
		int index = _numActivatedMonsters - 1;
		if (index < 0) index = 0;
		if (index >= _percents.Length) index = _percents.Length - 1;
		return _percents[index].Value;
	}

	protected override void _Activate()
	{
		float percent = CurrentPercent();
		PlayerMonsterInstance[] valid = GetValidPlayerMonster(_cardIDs);
		for (int i = 0; i < valid.Length; i++)
		{
			PlayerMonsterInstance pmi = valid[i];
			if (pmi == null || pmi.mData == null) continue;
			switch (_ability)
			{
				case Ability.Attack:
					pmi.mData.mAttackManager.Add(pmi.mData.mOriAttack * (percent - 1), this);
					break;
				case Ability.Recover:
					pmi.mData.mRecoverManager.Add(pmi.mData.mOriRecover * (percent - 1), this);
					break;
				case Ability.HP:
					pmi.mData.mHP += pmi.mData.mOriHP * (percent - 1);
					break;
			}
		}
	}
}
