using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the share of one element in the drop tables linearly: every stack turns percentPerStack
/// percent of each column's table into the element. With stackPerCombo, each valid combo of the
/// round adds a stack (up to maxStack) and the stacks are cleared when the round ends after a move;
/// without it the full maxStack applies for as long as the outcome is active. Only slots holding
/// one of replaceElements are converted (any other element when null). element -1 means the
/// caster's element. fromCol/toCol limit the columns (0/0 = every column).
/// </summary>
public class SO_AmendGemElementLinear : SkillOutcome
{
	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
	readonly int _fromCol;
	readonly int _toCol;
	readonly int _percentPerStack;
	readonly int _maxStack;
	readonly bool _stackPerCombo;
	readonly int[] _replaceElements;

	int _stack;
	ChangeDropChanceObject _changeDropChanceObject;

	public SO_AmendGemElementLinear(int element, int fromCol, int toCol, int percentPerStack, int maxStack, bool stackPerCombo = false, int[] replaceElements = null)
	{
		_element = element;
		_fromCol = fromCol;
		_toCol = toCol;
		_percentPerStack = percentPerStack;
		_maxStack = maxStack < 1 ? 1 : maxStack;
		_stackPerCombo = stackPerCombo;
		_replaceElements = replaceElements;
	}

	int TargetElement()
	{
		if (_element == -1 && _caster != null)
		{
			return _caster.mData.mElement;
		}
		return _element;
	}

	protected override void _Activate()
	{
		if (_stackPerCombo)
		{
			_stack = 0;
			SkillInstance.eatComboEvent += EatComboFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
		else
		{
			_stack = _maxStack;
			Apply();
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		Remove();
		_stack = 0;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (!_isValidDelegate() || _stack >= _maxStack)
		{
			return;
		}
		_stack++;
		Remove();
		Apply();
	}

	void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			_stack = 0;
			Remove();
		}
	}

	void Apply()
	{
		if (_changeDropChanceObject == null && _stack > 0)
		{
			_changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ChangeDropChance, RestoreDropChance, ChangeDropChancePriority.AMEND_GEM_ELEMENT_LINEAR);
		}
	}

	void Remove()
	{
		if (_changeDropChanceObject != null)
		{
			Puzzle.DeActivateChangeDropChanceSkill(_changeDropChanceObject);
			_changeDropChanceObject = null;
		}
	}

	bool IsReplaceable(int element, int target)
	{
		if (element == target) return false;
		if (_replaceElements == null || _replaceElements.Length == 0) return true;
		return System.Array.IndexOf(_replaceElements, element) != -1;
	}

	Dictionary<int, int[]> _originalTables = new Dictionary<int, int[]>();

	void ChangeDropChance(ref int[] dropChance, int col)
	{
		if (dropChance == null || dropChance.Length == 0) return;
		if (!(_fromCol == 0 && _toCol == 0) && (col < _fromCol || col > _toCol)) return;
		_originalTables[col] = (int[])dropChance.Clone();
		int target = TargetElement();
		int toConvert = Mathf.RoundToInt(dropChance.Length * _percentPerStack * _stack / 100f);
		int[] table = (int[])dropChance.Clone();
		for (int i = 0; i < table.Length && toConvert > 0; i++)
		{
			if (IsReplaceable(table[i], target))
			{
				table[i] = target;
				toConvert--;
			}
		}
		dropChance = table;
	}

	void RestoreDropChance(ref int[] dropChance, int col)
	{
		int[] original;
		if (_originalTables.TryGetValue(col, out original))
		{
			dropChance = original;
			_originalTables.Remove(col);
		}
	}
}
