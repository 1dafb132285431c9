using System.Collections.Generic;

/// <summary>
/// Changes amount gems into toElement (level 2 with toLv2), picking them by element priority:
/// priority[e] is the rank of gems of element e (1 first, then 2 ...; 0 or -1 never), gems of one
/// rank picked at random. randType is the change effect handed to the puzzle.
/// </summary>
public class NewChangePuzzleElement_WithPriorityAS : ChangeGemElementActiveSkillParent
{
	readonly int[] _priority;
	readonly int _amount;
	readonly int _randType;
	readonly int _toElement;
	readonly bool _toLv2;

	public NewChangePuzzleElement_WithPriorityAS(int[] priority, int amount, int randType, int toElement, bool toLv2)
	{
		_priority = priority ?? new int[0];
		_amount = amount;
		_randType = randType;
		_toElement = toElement;
		_toLv2 = toLv2;
	}

	int Rank(PuzzleGem gem)
	{
		int e = gem.element;
		return e >= 0 && e < _priority.Length ? _priority[e] : -1;
	}

	bool Changes(PuzzleGem gem)
	{
		return Rank(gem) > 0 && (gem.element != _toElement || (_toLv2 && gem.gemLv < 2));
	}

	public override bool CheckCanUse()
	{
		return _CheckCanUse((PuzzleGem gem) => Changes(gem));
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		OBDEZA.MIntArray area = GetPuzzleGemIndex();
		SortedDictionary<int, List<int>> byRank = new SortedDictionary<int, List<int>>();
		for (int j = 0; j < area.Length; j++)
		{
			PuzzleGem gem = Puzzle.instance.puzzleGems[area[j]];
			if (!Changes(gem)) continue;
			List<int> list;
			if (!byRank.TryGetValue(Rank(gem), out list)) byRank[Rank(gem)] = list = new List<int>();
			list.Add(area[j]);
		}
		List<int> picked = new List<int>();
		foreach (KeyValuePair<int, List<int>> kv in byRank)
		{
			int need = _amount - picked.Count;
			if (need <= 0) break;
			picked.AddRange(RandLib.Shuffle(kv.Value.ToArray(), kv.Value.Count, need, RandLib.activeSkillSequence));
		}
		if (picked.Count == 0) return;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		Puzzle.SkillChangeElement(picked.ToArray(), _toElement, _toLv2, picked.Count, _randType);
		RestoreGameplay.SaveGame(false);
	}
}
