/*
 * Heals the player for each combo of at least _minGems gems that is eaten after the new gems of a
 * round have started to fall. The three skill events share one flag. It is true from activation,
 * and again from each round's end, until the first drop. Combos eaten while it is true are
 * skipped.
 */
using UnityEngine;

/// <summary>
/// Each combo of at least minGems gems made by dropped gems (after the first detection) heals the
/// player by healPercent of max HP.
/// </summary>
public class SO_DropGemHeal : SkillOutcome
{
	readonly int _minGems;
	readonly float _healPercent;
	bool _isDuringFirstDetect = true;

	public SO_DropGemHeal(int minGems, float healPercent)
	{
		_minGems = minGems;
		_healPercent = healPercent;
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
		if (_isDuringFirstDetect || numEaten < _minGems) return;
		// The heal is capped at the missing HP. For example, with max HP 1000, _healPercent 0.1
		// and current HP 950, the heal is min(100, 50) = 50. At full HP it is 0, and the check
		// below returns.
		float heal = Mathf.Min(PlayerData.mMaxHP * _healPercent, PlayerData.mMaxHP - PlayerData.mCurrentHP);
		if (heal <= 0) return;
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.ApplyEffectToPlayer(heal);
	}
}
