using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A task for the player: at the start of each player round the cells picked by gemIndex are
/// marked (with a clone of gemStatus when given); when the round ends, if at least requiredNum of
/// the marked cells were erased, successOutcome runs, otherwise failOutcome. The condition, when
/// given, must hold for the task to be set.
/// </summary>
public class SO_EraseGemForOutcome_V2 : SkillOutcome
{
	readonly GetPuzzleGemIndex _gemIndex;
	readonly int _requiredNum;
	readonly SkillOutcome _successOutcome;
	readonly SkillOutcome _failOutcome;
	readonly GemStatus _gemStatus;
	readonly SkillCondition _condition;
	readonly HashSet<int> _marked = new HashSet<int>();
	int _erased;

	public SO_EraseGemForOutcome_V2(GetPuzzleGemIndex gemIndex, int requiredNum, SkillOutcome successOutcome = null, SkillOutcome failOutcome = null, GemStatus gemStatus = null, SkillCondition condition = null)
	{
		_gemIndex = gemIndex;
		_requiredNum = requiredNum;
		_successOutcome = successOutcome;
		_failOutcome = failOutcome;
		_gemStatus = gemStatus;
		_condition = condition;
	}

	protected override void _Activate()
	{
		if (_condition != null) _condition.Activate(_caster);
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		if (_condition != null) _condition.DeActivate();
		_marked.Clear();
	}

	void StartProcessPlayerRoundFunc()
	{
		_marked.Clear();
		_erased = 0;
		if (_gemIndex == null || (_condition != null && !_condition.IsValid())) return;
		int[] indices = _gemIndex.Value;
		if (indices == null) return;
		for (int i = 0; i < indices.Length; i++)
		{
			_marked.Add(indices[i]);
			if (_gemStatus != null)
			{
				PuzzleGem gem = Puzzle.instance.puzzleGems[indices[i]];
				if (gem != null && GemStatus.CanAddStatus(gem, _gemStatus)) gem.AddStatus(_gemStatus.MyClone());
			}
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (_marked.Count == 0 || eatenGem == null) return;
		for (int i = 0; i < eatenGem.Length; i++)
		{
			if (eatenGem[i] != null && _marked.Remove(eatenGem[i].pos)) _erased++;
		}
	}

	void BeforeEndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved || (_marked.Count == 0 && _erased == 0)) return;
		SkillOutcome outcome = _erased >= _requiredNum ? _successOutcome : _failOutcome;
		if (outcome != null)
		{
			outcome.Activate(null, _caster);
		}
		_marked.Clear();
		_erased = 0;
	}
}
