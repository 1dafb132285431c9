/*
 * Counts the members returned by GetPlayersObj and compares that count with requiredNum. With
 * useActualErased, the combo handler records each erased element during the round, and the round
 * end clears the record. A member then counts only if its element is in that record.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Valid when at least requiredNum team members match the get type (e.g. specific monster ids).
/// With useActualErased only members whose element was actually erased this round count.
/// isReverse negates the result.
/// </summary>
public class SC_NumPlayerGetType : SkillCondition
{
	readonly int _requiredNum;
	readonly GetPlayersObj _getPlayersObj;
	readonly bool _useActualErased;
	readonly bool _isReverse;
	readonly HashSet<int> _erasedElements = new HashSet<int>();

	public SC_NumPlayerGetType(int requiredNum, PlayerMonsterGetType type, int[] values = null, bool useActualErased = false, bool isReverse = false)
	{
		_requiredNum = requiredNum;
		_getPlayersObj = new GetPlayersObj(type, values);
		_useActualErased = useActualErased;
		_isReverse = isReverse;
	}

	/// <summary>
	/// The record starts empty, and the handlers are only added when useActualErased is set.
	/// Removing a handler that was never added does nothing, so _DeActivate can remove both
	/// unconditionally.
	/// </summary>
	protected override void _Activate()
	{
		_erasedElements.Clear();
		if (_useActualErased)
		{
			SkillInstance.eatComboEvent += EatComboFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		_erasedElements.Add(element);
	}

	void EndWholeRoundFunc()
	{
		_erasedElements.Clear();
	}

	public override int GetInt()
	{
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (players == null) return 0;
		int count = 0;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] == null) continue;
			// If only water and fire were erased, a member of another element is skipped even if
			// the get type matched it.
			if (_useActualErased && !_erasedElements.Contains(players[i].mData.mElement)) continue;
			count++;
		}
		return count;
	}

	public override bool IsValid()
	{
		// With requiredNum 3 and a count of 2 this is false; isReverse turns it into true.
		bool ok = GetInt() >= _requiredNum;
		return _isReverse ? !ok : ok;
	}
}
