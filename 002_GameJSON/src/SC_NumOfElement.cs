using System.Collections.Generic;

/// <summary>
/// Counts the different elements in the team (only the listed ones when elements is given).
/// Valid when the count reaches requiredNum, or equals it with isExact; isReverse negates.
/// </summary>
public class SC_NumOfElement : SkillCondition
{
	readonly int[] _elements;
	readonly int _requiredNum;
	readonly bool _isExact;
	readonly bool _isReverse;

	public SC_NumOfElement(int[] elements, int requiredNum, bool isExact = false, bool isReverse = false)
	{
		_elements = elements;
		_requiredNum = requiredNum;
		_isExact = isExact;
		_isReverse = isReverse;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	public override int GetInt()
	{
		HashSet<int> found = new HashSet<int>();
		if (Labyrinth.LevelPlayerMonster == null) return 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterInstance pmi = Labyrinth.LevelPlayerMonster[i];
			if (pmi == null) continue;
			int element = pmi.mData.mElement;
			if (_elements == null || System.Array.IndexOf(_elements, element) != -1)
			{
				found.Add(element);
			}
		}
		return found.Count;
	}

	public override bool IsValid()
	{
		int count = GetInt();
		bool ok = _isExact ? count == _requiredNum : count >= _requiredNum;
		return _isReverse ? !ok : ok;
	}
}
