using UnityEngine;

/// <summary>
/// Heals the player by multiplier x the team's recovery (only the caster's recovery unless byTeam).
/// The multiplier is fixed, or read from a float source. With activateTime 0 it heals once when
/// activated; otherwise at the end of each whole round the player moved in, while the condition
/// (if any) holds. maxTimes limits the heals (0 = no limit).
/// </summary>
public class SO_AddBlood : SkillOutcome
{
	readonly float _multiplier;
	readonly bool _byTeam;
	readonly FloatInterface _multiplierSource;
	readonly int _maxTimes;
	readonly int _activateTime;
	readonly SkillCondition _condition;
	int _times;

	public SO_AddBlood(float multiplier, bool byTeam, int maxTimes, int activateTime, SkillCondition condition = null)
	{
		_multiplier = multiplier;
		_byTeam = byTeam;
		_maxTimes = maxTimes;
		_activateTime = activateTime;
		_condition = condition;
	}

	public SO_AddBlood(float baseMultiplier, bool byTeam, FloatInterface multiplierSource, int activateTime, SkillCondition condition = null)
	{
		_multiplier = baseMultiplier;
		_byTeam = byTeam;
		_multiplierSource = multiplierSource;
		_activateTime = activateTime;
		_condition = condition;
	}

	float CurrentMultiplier()
	{
		return _multiplierSource != null ? _multiplier + _multiplierSource.Value : _multiplier;
	}

	protected override void _Activate()
	{
		_times = 0;
		if (_condition != null) _condition.Activate(_caster);
		if (_multiplierSource != null) _multiplierSource.Activate(_caster);
		if (_activateTime == 0)
		{
			Heal();
		}
		else
		{
			SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		if (_condition != null) _condition.DeActivate();
		if (_multiplierSource != null) _multiplierSource.DeActivate();
	}

	void BeforeEndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved) return;
		if (_condition != null && !_condition.IsValid()) return;
		Heal();
	}

	void Heal()
	{
		if (_maxTimes > 0 && _times >= _maxTimes) return;
		float recover = 0f;
		if (_byTeam || _caster == null)
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Labyrinth.LevelPlayerMonster[i] != null) recover += Labyrinth.LevelPlayerMonster[i].mData.mRecover;
			}
		}
		else
		{
			recover = _caster.mData.mRecover;
		}
		float heal = recover * CurrentMultiplier();
		float missing = PlayerData.mMaxHP - PlayerData.mCurrentHP;
		if (heal > missing) heal = missing;
		if (heal <= 0) return;
		_times++;
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.HpERcoverEffectPlay();
		Labyrinth.instance.ApplyEffectToPlayer(heal);
	}
}
