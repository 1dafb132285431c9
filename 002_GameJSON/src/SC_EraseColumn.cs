using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the full columns erased in the current round: a combo that erased every gem of a column
/// (5 rows) of one of the elements (any when null). Valid when the count equals requiredNum, or
/// reaches it with isAtLeastErased. Only the listed columns count when columns is given.
/// </summary>
public class SC_EraseColumn : SkillConditionDuringComboRound
{
	readonly int[] _elements;
	readonly int[] _columns;
	readonly int _requiredNum;
	readonly bool _isAtLeastErased;
	int _erasedColumns;

	public SC_EraseColumn(int[] elements, int[] columns, int requiredNum, bool isAtLeastErased = false)
	{
		_elements = elements;
		_columns = columns;
		_requiredNum = requiredNum;
		_isAtLeastErased = isAtLeastErased;
	}

	protected override void _Activate()
	{
		_erasedColumns = 0;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (eatenGem == null) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		Dictionary<int, int> perCol = new Dictionary<int, int>();
		for (int i = 0; i < eatenGem.Length; i++)
		{
			if (eatenGem[i] == null) continue;
			int col = eatenGem[i].colIndex;
			int n;
			perCol.TryGetValue(col, out n);
			perCol[col] = n + 1;
		}
		foreach (KeyValuePair<int, int> kv in perCol)
		{
			if (kv.Value < 5) continue;
			if (_columns != null && System.Array.IndexOf(_columns, kv.Key) == -1) continue;
			_erasedColumns++;
		}
	}

	void EndWholeRoundFunc()
	{
		_erasedColumns = 0;
	}

	public override int GetInt()
	{
		return _erasedColumns;
	}

	public override bool IsValid()
	{
		return _isAtLeastErased ? _erasedColumns >= _requiredNum : _erasedColumns == _requiredNum;
	}
}
