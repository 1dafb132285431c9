using UnityEngine;

/// <summary>
/// Valid once, in the current round, a combo of the given element erased numPerCol gems in column
/// col (a vertical line). isAboveOK also accepts more gems than numPerCol in the column;
/// isCountDropCombo lets combos after the first detection count too. Resets at round end.
/// </summary>
public class SC_VertLineGemAte : SkillConditionDuringComboRound
{
	readonly int _col;
	readonly int _numPerCol;
	readonly bool _isAboveOK;
	readonly bool _isCountDropCombo;
	readonly int _element;
	bool _isDuringFirstDetect = true;
	bool _achieved;

	public SC_VertLineGemAte(int col, int numPerCol, bool isAboveOK, bool isCountDropCombo, int element)
	{
		_col = col;
		_numPerCol = numPerCol;
		_isAboveOK = isAboveOK;
		_isCountDropCombo = isCountDropCombo;
		_element = element;
	}

	protected override void _Activate()
	{
		_achieved = false;
		_isDuringFirstDetect = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (!_isDuringFirstDetect && !_isCountDropCombo) return;
		if (element != _element || eatenGem == null) return;
		int inCol = 0;
		for (int i = 0; i < eatenGem.Length; i++)
		{
			if (eatenGem[i] != null && eatenGem[i].colIndex == _col) inCol++;
		}
		if (_isAboveOK ? inCol >= _numPerCol : inCol == _numPerCol)
		{
			_achieved = true;
		}
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_achieved = false;
		_isDuringFirstDetect = true;
	}

	public override bool IsValid()
	{
		return _achieved;
	}
}
