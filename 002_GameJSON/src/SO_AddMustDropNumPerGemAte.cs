/*
 * Counts gems eaten per watched element. Each time a count reaches the threshold _num, it queues
 * _numToDrop forced drops for every full threshold reached and deducts what was spent.
 * EatComboFunc adds to the counters, either for every combo in the round or, when drop combos are
 * not counted, only until eventCalledBeforeNewGemMoveDown clears duringFirstDetect. While the
 * skill condition holds, it then calls CheckNumberAchievedAndDropIfAchieved. EndWholeRoundFunc
 * zeroes the counters after a moved round and reopens first detection. A threshold of int.MaxValue
 * switches to a dynamic one, which FingerUpEvent recomputes from the board at each finger up.
 */
using System;
using System.Linq;
using UnityEngine;

public class SO_AddMustDropNumPerGemAte : SkillOutcome
{
	private int _num;

	private readonly bool _countDropCombo;

	/// <summary>
	/// Holds one counter per entry of _element, in the same order, so IndexOf on _element gives the
	/// counter index.
	/// </summary>
	private OBDEZA.MIntArray _numEatenThisRound;

	/// <summary>
	/// True from activation or a moved round's end until new gems start falling. Without
	/// _countDropCombo, only combos eaten before the first refill are counted.
	/// </summary>
	private bool duringFirstDetect;

	private readonly OBDEZA.MIntArray _element;

	private readonly bool _needLv2;

	/// <summary>
	/// When true, the threshold is tested against the sum of all counters instead of any single
	/// counter.
	/// </summary>
	private bool _combineAllElementNum;

	private int _numToDrop;

	private int _elementToDrop;

	private int _raceToDrop;

	private bool _dropLv2;

	private bool _dynamicNum;

	public SO_AddMustDropNumPerGemAte(int numToDrop, int elementToDrop = -1, int racoDrope = -1, bool dropLv2 = false, int num = 1, bool countDropCombo = false, bool isAboveValid = true, int[] element = null, bool displayHint = false, int hintType = 0, bool isCountForCoopMode = false, bool needLv2 = false, bool reversed = false, bool combineAllElementNum = false)
	{
		_numToDrop = numToDrop;
		_elementToDrop = elementToDrop;
		_raceToDrop = racoDrope;
		_dropLv2 = dropLv2;
		_needLv2 = needLv2;
		_num = num;
		_countDropCombo = countDropCombo;
		if (element == null)
		{
			// Without an element list, a single -1 entry stands for any element, which leaves one
			// counter.
			_element = new OBDEZA.MIntArray(new int[1] { -1 });
		}
		else
		{
			_element = new OBDEZA.MIntArray(element);
		}
		_numEatenThisRound = new OBDEZA.MIntArray(_element.Count);
		_combineAllElementNum = combineAllElementNum;
	}

	public void CheckNumberAchievedAndDropIfAchieved()
	{
		bool canDrop = false;
		// In separate mode the test passes if any counter has reached _num; in combined mode the
		// sum must reach it.
		bool thresholdReached = ((!_combineAllElementNum) ? _numEatenThisRound.ToIntArray().Any((int n) => n >= _num) : (_numEatenThisRound.ToIntArray().Sum() >= _num));
		if (thresholdReached)
		{
			canDrop = true;
		}
		else
		{
			canDrop = false;
		}
		if (!canDrop)
		{
			return;
		}
		// In separate mode, only the first counter that reached _num is paid out in this call.
		int eatenCount = (_combineAllElementNum ? _numEatenThisRound.ToIntArray().Sum() : _numEatenThisRound.ToIntArray().First((int n) => n >= _num));
		// Gives the number of full thresholds reached. With _num 3 and a count of 7 this is 2, so
		// 2 × _numToDrop gems are queued.
		int num2 = eatenCount / _num;
		for (int i = 0; i < num2; i++)
		{
			for (int j = 0; j < _numToDrop; j++)
			{
				int dropElement = _elementToDrop;
				if (dropElement == -1)
				{
					dropElement = RandLib.Range(1, 7, 4);
				}
				if (_raceToDrop == -1)
				{
					if (_dropLv2)
					{
						Puzzle.protectedData.mustDropNumOfLv2[dropElement]++;
					}
					else
					{
						Puzzle.protectedData.mustDropNumOfLv1[dropElement]++;
					}
				}
				else
				{
					int raceGemIndex = dropElement + _raceToDrop * 7;
					if (_dropLv2)
					{
						Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[raceGemIndex]++;
					}
					else
					{
						Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[raceGemIndex]++;
					}
				}
			}
		}
		// Converts that to the gems spent, 6 in the example, which leaves 1 in the counter for
		// later.
		num2 *= _num;
		if (_combineAllElementNum)
		{
			// Spending is taken one at a time from the first counter still above zero, so
			// lower-index elements are drained first.
			while (num2 > 0)
			{
				int nonZeroIndex = _numEatenThisRound.IndexOf(_numEatenThisRound.ToIntArray().First((int n) => n > 0));
				_numEatenThisRound[nonZeroIndex]--;
				num2--;
			}
			return;
		}
		int reachedIndex = _numEatenThisRound.IndexOf(_numEatenThisRound.ToIntArray().First((int n) => n >= _num));
		while (num2 > 0)
		{
			_numEatenThisRound[reachedIndex]--;
			num2--;
		}
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			for (int i = 0; i < _numEatenThisRound.Count; i++)
			{
				_numEatenThisRound[i] = 0;
			}
			duringFirstDetect = true;
			RestoreGameplay.SaveGame(false);
		}
	}

	protected override void _Activate()
	{
		SkillInstance.eatComboEvent = (VoidDelegateIntIntIntV3)Delegate.Combine(SkillInstance.eatComboEvent, new VoidDelegateIntIntIntV3(EatComboFunc));
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
		SkillInstance.eventCalledBeforeNewGemMoveDown = (VoidDelegate)Delegate.Combine(SkillInstance.eventCalledBeforeNewGemMoveDown, new VoidDelegate(FirstGemMoveDownFunc));
		for (int i = 0; i < _numEatenThisRound.Count; i++)
		{
			_numEatenThisRound[i] = 0;
		}
		duringFirstDetect = true;
		// A starting threshold of int.MaxValue means dynamic mode. _dynamicNum keeps the mode on a
		// later activation, after FingerUpEvent has overwritten _num. It applies only when drop
		// combos are not counted.
		if (!_countDropCombo && (_num == int.MaxValue || _dynamicNum))
		{
			_dynamicNum = true;
			_num = int.MaxValue;
			SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Combine(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpEvent));
		}
	}

	private void FingerUpEvent()
	{
		// The threshold becomes the number of board gems whose element is in _element.
		_num = 0;
		int gemIndex = 0;
		// With 5 vertical lines, only the last 30 entries of allPuzzleGems are counted.
		if (Puzzle.vertLineCount == 5)
		{
			gemIndex = Puzzle.allPuzzleGems.Length - 30;
		}
		for (; gemIndex < Puzzle.allPuzzleGems.Length; gemIndex++)
		{
			if (_element.IndexOf(Puzzle.allPuzzleGems[gemIndex].element) != -1)
			{
				_num++;
			}
		}
		// With no matching gem the threshold would be zero, which every counter meets and which
		// would divide by zero at eatenCount / _num. int.MaxValue makes it unreachable instead.
		if (_num == 0)
		{
			_num = int.MaxValue;
		}
	}

	private void FirstGemMoveDownFunc()
	{
		duringFirstDetect = false;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent = (VoidDelegateIntIntIntV3)Delegate.Remove(SkillInstance.eatComboEvent, new VoidDelegateIntIntIntV3(EatComboFunc));
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
		SkillInstance.eventCalledBeforeNewGemMoveDown = (VoidDelegate)Delegate.Remove(SkillInstance.eventCalledBeforeNewGemMoveDown, new VoidDelegate(FirstGemMoveDownFunc));
		// Delegate.Remove returns the list unchanged when FingerUpEvent was never added, as when
		// dynamic mode was off.
		SkillInstance.fingerUpEvent = (VoidDelegate)Delegate.Remove(SkillInstance.fingerUpEvent, new VoidDelegate(FingerUpEvent));
	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (_countDropCombo)
		{
			// With the any-element entry, every counter takes every combo, whatever its element.
			if (_element[0] == -1)
			{
				for (int i = 0; i < _numEatenThisRound.Count; i++)
				{
					if (_needLv2)
					{
						_numEatenThisRound[i] += numEatenLv2;
					}
					else
					{
						_numEatenThisRound[i] += numEaten;
					}
				}
			}
			else
			{
				// Combos of elements not in the list give -1 and are ignored.
				int elementIndex = _element.IndexOf(element);
				if (elementIndex != -1)
				{
					if (_needLv2)
					{
						_numEatenThisRound[elementIndex] += numEatenLv2;
					}
					else
					{
						_numEatenThisRound[elementIndex] += numEaten;
					}
				}
			}
		}
		else if (duringFirstDetect)
		{
			if (_element[0] == -1)
			{
				for (int j = 0; j < _numEatenThisRound.Count; j++)
				{
					if (_needLv2)
					{
						_numEatenThisRound[j] += numEatenLv2;
					}
					else
					{
						_numEatenThisRound[j] += numEaten;
					}
				}
			}
			else
			{
				int elementIndex = _element.IndexOf(element);
				if (elementIndex != -1)
				{
					if (_needLv2)
					{
						_numEatenThisRound[elementIndex] += numEatenLv2;
					}
					else
					{
						_numEatenThisRound[elementIndex] += numEaten;
					}
				}
			}
		}
		// The payout check runs after every combo while the condition holds, including combos that
		// were not counted.
		if (_isValidDelegate())
		{
			CheckNumberAchievedAndDropIfAchieved();
		}
	}
}
