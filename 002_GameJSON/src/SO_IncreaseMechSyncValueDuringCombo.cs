using UnityEngine;

/// <summary>
/// During combos, raises mech sync: each combo of at least minGems gems (of the listed elements,
/// any when null) adds amount percent to the members of that element (the whole team with
/// wholeTeam). countDropCombo lets combos after the first detection count too.
/// </summary>
public class SO_IncreaseMechSyncValueDuringCombo : SkillOutcome
{
	readonly int _amount;
	readonly int _minGems;
	readonly bool _wholeTeam;
	readonly bool _countDropCombo;
	readonly int[] _elements;
	bool _isDuringFirstDetect = true;

	public SO_IncreaseMechSyncValueDuringCombo(int amount, int minGems, bool wholeTeam, bool countDropCombo, int[] elements = null)
	{
		_amount = amount;
		_minGems = minGems;
		_wholeTeam = wholeTeam;
		_countDropCombo = countDropCombo;
		_elements = elements;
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
		if (!_isDuringFirstDetect && !_countDropCombo) return;
		if (numEaten < _minGems) return;
		if (_elements != null && System.Array.IndexOf(_elements, element) == -1) return;
		MechSyncSkill mechSync = MechSyncLookup.Find();
		if (mechSync == null) return;
		PlayerMonsterInstance[] targets = _wholeTeam
			? new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM).Value
			: new GetPlayersObj(PlayerMonsterGetType.BASE_ON_ELEMENT, new int[] { element }).Value;
		mechSync.IncreaseSyncForMonsters(targets, _amount);
	}
}
