using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes falling gems change: each combo of at least minGemCheck gems (of the oriDropGem elements,
/// any when null) earns addNum gems; when the next gems fall, that many of them (at most
/// maxDropAmount per round, -1 = no limit) become one of the toElement elements (the combo's
/// element when toElement is null) at level toGemLv. With firstDetectOnly only combos of the
/// player's own move count; with accum the earned gems not used carry to the next round.
/// specialEffect picks the falling-gem effect.
/// </summary>
public class SO_ChangeDropGem_V16_0 : SkillOutcome
{
	readonly int[] _toElement;
	readonly int[] _oriDropGem;
	readonly int _addNum;
	public readonly int specialEffect;
	readonly int _maxDropAmount;
	readonly int _toGemLv;
	readonly int _minGemCheck;
	readonly bool _firstDetectOnly;
	readonly bool _accum;

	readonly List<int> _pendingElements = new List<int>();
	int _droppedThisRound;
	bool _isDuringFirstDetect = true;

	public SO_ChangeDropGem_V16_0(int[] toElement, int[] oriDropGem = null, int addNum = 1, int specialEffect = 0, int maxDropAmount = -1,
		int toGemLv = 1, int minGemCheck = 0, bool firstDetectOnly = false, bool accum = false)
	{
		_toElement = toElement;
		_oriDropGem = oriDropGem;
		_addNum = addNum;
		this.specialEffect = specialEffect;
		_maxDropAmount = maxDropAmount;
		_toGemLv = toGemLv;
		_minGemCheck = minGemCheck;
		_firstDetectOnly = firstDetectOnly;
		_accum = accum;
	}

	protected override void _Activate()
	{
		_pendingElements.Clear();
		_droppedThisRound = 0;
		_isDuringFirstDetect = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.startDropGemEvent += StartDropGemFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.startDropGemEvent -= StartDropGemFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		_pendingElements.Clear();
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved) return;
		_isDuringFirstDetect = true;
		_droppedThisRound = 0;
		if (!_accum) _pendingElements.Clear();
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (_firstDetectOnly && !_isDuringFirstDetect) return;
		if (numEaten < _minGemCheck) return;
		if (_oriDropGem != null && System.Array.IndexOf(_oriDropGem, element) == -1) return;
		for (int i = 0; i < _addNum; i++)
		{
			int to = element;
			if (_toElement != null && _toElement.Length > 0)
			{
				to = _toElement[RandLib.Range(0, _toElement.Length, RandLib.puzzle)];
			}
			_pendingElements.Add(to);
		}
	}

	void StartDropGemFunc()
	{
		if (_pendingElements.Count == 0) return;
		// Gems above this height have not entered the board yet: they are the ones about to fall.
		float maxHeight = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
		for (int i = Puzzle.numOfPuzzleGem - 1; i >= 0 && _pendingElements.Count > 0; i--)
		{
			if (_maxDropAmount >= 0 && _droppedThisRound >= _maxDropAmount) break;
			PuzzleGem gem = Puzzle.instance.puzzleGems[i];
			if (gem == null || gem.myT.position.y <= maxHeight) continue;
			gem.element = _pendingElements[0];
			_pendingElements.RemoveAt(0);
			if (_toGemLv > 1) gem.gemLv = _toGemLv;
			gem.UpdateAppearance((int)HashTagToAppearance.change);
			_droppedThisRound++;
		}
	}
}
