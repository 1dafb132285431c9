using UnityEngine;

/// <summary>
/// Counts, in the current round, the combos that erased at least num gems (exactly num without
/// isAboveValid) of the listed elements (any element when null). Valid when numComboRequired such
/// combos were made (reverseValidity negates). overrideNumCombo, when given, lists the accepted
/// combo counts instead. With accumed the count is kept across rounds. GetInt returns the count.
/// </summary>
public class SC_NumGemAtePerCombo : SkillConditionDuringComboRound
{
	readonly int _num;
	readonly int[] _elements;
	readonly bool _isCountFirstDetect;
	readonly bool _isCountDropCombo;
	readonly bool _isAboveValid;
	readonly int _numComboRequired;
	readonly bool _reverseValidity;
	readonly int[] _overrideNumCombo;
	readonly bool _accumed;
	int _numComboAte;
	bool _isDuringFirstDetect = true;

	public SC_NumGemAtePerCombo(int num, int[] elements = null, bool isCountFirstDetect = true, bool isCountDropCombo = true,
		bool isAboveValid = true, int numComboRequired = 1, bool reverseValidity = false, int[] overrideNumCombo = null, bool accumed = false)
	{
		_num = num;
		_elements = elements;
		_isCountFirstDetect = isCountFirstDetect;
		_isCountDropCombo = isCountDropCombo;
		_isAboveValid = isAboveValid;
		_numComboRequired = numComboRequired;
		_reverseValidity = reverseValidity;
		_overrideNumCombo = overrideNumCombo;
		_accumed = accumed;
	}

	protected override void _Activate()
	{
		if (!RestoreGameplay.isRestoring)
		{
			_numComboAte = 0;
		}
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
		bool check = _isDuringFirstDetect ? _isCountFirstDetect : _isCountDropCombo;
		if (!check) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		if (_isAboveValid ? numEaten >= _num : numEaten == _num)
		{
			_numComboAte++;
		}
	}

	void FirstGemMoveDownFunc()
	{
		_isDuringFirstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		_isDuringFirstDetect = true;
		if (!_accumed)
		{
			_numComboAte = 0;
		}
	}

	public override int GetInt()
	{
		return _numComboAte;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _numComboAte;
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_numComboAte = saveArray[saveArrayCounter++];
	}

	public override bool IsValid()
	{
		bool ok = _overrideNumCombo != null
			? System.Array.IndexOf(_overrideNumCombo, _numComboAte) != -1
			: _numComboAte >= _numComboRequired;
		return _reverseValidity ? !ok : ok;
	}
}
