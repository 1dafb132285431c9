/// <summary>
/// Shares the abilities of the source members with the target members: each target gains
/// attackRate x, recoverRate x and hpRate x the summed original attack, recovery and HP of the
/// sources, while the condition (if any) holds when activated. Deactivation takes the bonus back.
/// </summary>
public class SO_ModifyAbility_V2 : SkillOutcome
{
	readonly GetPlayersObj _source;
	readonly GetPlayersObj _target;
	readonly float _attackRate;
	readonly float _recoverRate;
	readonly float _hpRate;
	readonly SkillCondition _condition;
	PlayerMonsterInstance[] _buffed;
	float _hpAdded;

	public SO_ModifyAbility_V2(GetPlayersObj source, GetPlayersObj target, float attackRate, float recoverRate, float hpRate, SkillCondition condition = null)
	{
		_source = source;
		_target = target;
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_hpRate = hpRate;
		_condition = condition;
	}

	protected override void _Activate()
	{
		if (_condition != null)
		{
			_condition.Activate(_caster);
			bool valid = _condition.IsValid();
			_condition.DeActivate();
			if (!valid) return;
		}
		PlayerMonsterInstance[] sources = _source != null ? _source.Value : null;
		_buffed = _target != null ? _target.Value : null;
		if (sources == null || _buffed == null) return;
		float attack = 0f, recover = 0f, hp = 0f;
		for (int i = 0; i < sources.Length; i++)
		{
			if (sources[i] == null) continue;
			attack += sources[i].mData.mOriAttack;
			recover += sources[i].mData.mOriRecover;
			hp += sources[i].mData.mOriHP;
		}
		_hpAdded = hp * _hpRate;
		for (int i = 0; i < _buffed.Length; i++)
		{
			if (_buffed[i] == null) continue;
			if (_attackRate != 0) _buffed[i].mData.mAttackManager.Add(attack * _attackRate, this);
			if (_recoverRate != 0) _buffed[i].mData.mRecoverManager.Add(recover * _recoverRate, this);
			if (_hpAdded != 0) _buffed[i].mData.mHP += _hpAdded;
		}
	}

	protected override void _DeActivate()
	{
		if (_buffed == null) return;
		for (int i = 0; i < _buffed.Length; i++)
		{
			if (_buffed[i] == null) continue;
			_buffed[i].mData.mAttackManager.Remove(this);
			_buffed[i].mData.mRecoverManager.Remove(this);
			if (_hpAdded != 0) _buffed[i].mData.mHP -= _hpAdded;
		}
		_buffed = null;
	}
}
