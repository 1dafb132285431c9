/*
 * Heals the player for each combo of at least _minGems gems of _element, by the caster's recovery
 * times _healRate, capped at the missing HP. It uses the same flag as the drop heal to split a
 * round into two parts: the first detection, from activation or round end until new gems move
 * down, and the drop combos after it. The two bools pick which part counts.
 */
using UnityEngine;

/// <summary>
/// Each combo of at least minGems gems of the element heals the player by healRate x the caster's
/// recovery. countFirstDetect / countDropCombo choose which combos count.
/// </summary>
public class SO_EatGemHeal_V2 : SkillOutcome
{
	readonly int _element;
	readonly int _minGems;
	readonly float _healRate;
	readonly bool _countFirstDetect;
	readonly bool _countDropCombo;
	bool _isDuringFirstDetect = true;

	public SO_EatGemHeal_V2(int element, int minGems, float healRate, bool countFirstDetect = true, bool countDropCombo = true)
	{
		_element = element;
		_minGems = minGems;
		_healRate = healRate;
		_countFirstDetect = countFirstDetect;
		_countDropCombo = countDropCombo;
	}

	protected override void _Activate()
	{
		_isDuringFirstDetect = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_isDuringFirstDetect = true;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// The flag picks which bool decides, so with both bools false no combo ever heals.
		if (!(_isDuringFirstDetect ? _countFirstDetect : _countDropCombo)) return;
		if (element != _element || numEaten < _minGems) return;
		// Without a caster, recovery is 0, so the heal is 0 and the method returns before
		// UsePassiveSkill. For example, recovery 200 with _healRate 1.5 gives 300; with 120 HP
		// missing, the heal is 120.
		float recover = _caster != null ? _caster.mData.mRecover : 0f;
		float heal = Mathf.Min(recover * _healRate, PlayerData.mMaxHP - PlayerData.mCurrentHP);
		if (heal <= 0) return;
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.ApplyEffectToPlayer(heal);
		if (_caster != null) _caster.UsePassiveSkill();
	}
}
