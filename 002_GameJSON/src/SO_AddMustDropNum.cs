/*
 * Once per turn, when a combo is eaten while the skill condition holds, queues _num extra gems to
 * be forced into upcoming drops. _Activate hooks the eat-combo and end-of-round events.
 * EatComboFunc sets _droppedThisTurn on the first qualifying combo, so later combos that turn add
 * nothing. EndWholeRoundEvent clears the flag only after a round in which the player moved.
 */
using System;
using UnityEngine;

public class SO_AddMustDropNum : SkillOutcome
{
	private int _num;

	private int _element;

	private int _race;

	private bool _lv2;

	/// <summary>
	/// Set by the first qualifying combo and cleared at the end of a moved round, which limits the
	/// grant to one per turn.
	/// </summary>
	private bool _droppedThisTurn;

	public SO_AddMustDropNum(int num, int element = -1, int race = -1, bool lv2 = false, bool isCountDropCombo = false)
	{
		_num = num;
		_element = element;
		_race = race;
		_lv2 = lv2;
		_droppedThisTurn = false;
	}

	protected override void _Activate()
	{
		SkillInstance.eatComboEvent = (VoidDelegateIntIntIntV3)Delegate.Combine(SkillInstance.eatComboEvent, new VoidDelegateIntIntIntV3(EatComboFunc));
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundEvent));
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent = (VoidDelegateIntIntIntV3)Delegate.Remove(SkillInstance.eatComboEvent, new VoidDelegateIntIntIntV3(EatComboFunc));
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundEvent));
	}

	private void EndWholeRoundEvent()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			_droppedThisTurn = false;
		}
	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Checked before the condition, so repeated combos in the same turn return at once.
		if (_droppedThisTurn)
		{
			return;
		}
		if (!_isValidDelegate())
		{
			return;
		}
		_droppedThisTurn = true;
		int dropElement = _element;
		// -1 means no fixed element, so one is picked through RandLib.Range.
		if (dropElement == -1)
		{
			dropElement = RandLib.Range(1, 7, 4);
		}
		if (_race == -1)
		{
			if (_lv2)
			{
				Puzzle.protectedData.mustDropNumOfLv2[dropElement] += _num;
			}
			else
			{
				Puzzle.protectedData.mustDropNumOfLv1[dropElement] += _num;
			}
		}
		else
		{
			// The race-gem tables hold 7 slots per race, so race 2 with element 3 lands at index
			// 17.
			int raceGemIndex = dropElement + _race * 7;
			if (_lv2)
			{
				Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[raceGemIndex] += _num;
			}
			else
			{
				Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[raceGemIndex] += _num;
			}
		}
	}
}
