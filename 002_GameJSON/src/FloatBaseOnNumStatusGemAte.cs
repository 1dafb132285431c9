/*
 * Counts, within one whole round, how many erased gems carry a chosen gem status, and maps that
 * count to a float through FloatRateHelper.Rate. eatComboEvent adds every matching gem of each
 * combo. eventCalledBeforeNewGemMoveDown marks the switch from first-detect combos to drop combos,
 * and endWholeRoundEvent clears the count and the phase. _Activate resets the same state, so a
 * reactivated instance starts from zero.
 */
using UnityEngine;

/// <summary>
/// Counts the erased gems that carry a gem status of the given type this round and turns the count
/// into a value (override table, or base + multiplier x count up to maxValue).
/// </summary>
public class FloatBaseOnNumStatusGemAte : FloatInterface
{
	readonly GemStatusType _statusType;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly float[] _overrideRate;
	readonly float _baseValue;
	readonly float _multiplier;
	readonly float _maxValue;
	bool _isDuringFirstDetect = true;
	int _achievedNum;

	/// <summary>
	/// The defaults count both phases and use no override table, a base of 1, a multiplier of 1 and
	/// a cap of 2.
	/// </summary>
	public FloatBaseOnNumStatusGemAte(GemStatusType statusType, bool isCountFirstDetect = true, bool isCountDropCombo = true,
		float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, float maxValue = 2f)
	{
		_statusType = statusType;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_overrideRate = overrideRate;
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
	}

	protected override void _Activate()
	{
		_isDuringFirstDetect = true;
		// The count is cleared here as well as at round end, so a status reactivated mid-round
		// does not inherit the previous count.
		_achievedNum = 0;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}

	void EndWholeRoundFunc()
	{
		_isDuringFirstDetect = true;
		_achievedNum = 0;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	/// <summary>
	/// Maps the enum to the matching status class; any value not listed falls back to checking for
	/// PowerGemStatus.
	/// </summary>
	bool HasStatus(PuzzleGem gem)
	{
		switch (_statusType)
		{
			case GemStatusType.ELECTRIC_GEM_STATUS: return gem.HaveStatus<ElectricGemStatus>();
			case GemStatusType.DETONATION_GEM_STATUS: return gem.HaveStatus<DetonationGemStatus>();
			case GemStatusType.DETONATION_GEM_STATUS_V2: return gem.HaveStatus<DetonationGemStatus_V2>();
			case GemStatusType.FREEZE_GEM_STATUS: return gem.HaveStatus<FreezeGemStatus>();
			case GemStatusType.ROCK_GEM_STATUS: return gem.HaveStatus<RockGemStatus>();
			case GemStatusType.WEAKEN_GEM_STATUS: return gem.HaveStatus<WeakenGemStatus>();
			case GemStatusType.RACE_GEM_STATUS: return gem.HaveStatus<RaceGemStatus>();
			case GemStatusType.HURT_BY_RECOVERY_STATUS: return gem.HaveStatus<HurtByRecoveryStatus>();
			case GemStatusType.FOSSIL_GEM_STATUS: return gem.HaveStatus<FossilGemStatus>();
			default: return gem.HaveStatus<PowerGemStatus>();
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Null entries are skipped. Each gem with the status counts once per combo it is erased
		// in, so three electric gems in one combo add three.
		if (!(_isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo) || eatenGem == null) return;
		for (int i = 0; i < eatenGem.Length; i++)
		{
			if (eatenGem[i] != null && HasStatus(eatenGem[i])) _achievedNum++;
		}
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(_achievedNum, _overrideRate, _baseValue, _multiplier, _maxValue); }
	}
}
