using System.Collections.Generic;

/// <summary>
/// Changes gems by a map: a gem of element e becomes elementMap[e] (0 = left as it is), at most
/// maxAmount gems, picked at random (randType is the change effect handed to the puzzle).
/// </summary>
public class ChangePuzzleGem2AS : ChangeGemElementActiveSkillParent
{
	readonly int[] _elementMap;
	readonly int _randType;
	readonly int _maxAmount;

	public ChangePuzzleGem2AS(int[] elementMap, int randType, int maxAmount)
	{
		_elementMap = elementMap ?? new int[0];
		_randType = randType;
		_maxAmount = maxAmount;
	}

	int Target(int element)
	{
		return element >= 0 && element < _elementMap.Length ? _elementMap[element] : 0;
	}

	public override bool CheckCanUse()
	{
		return _maxAmount > 0 && _CheckCanUse((PuzzleGem gem) => Target(gem.element) != 0 && Target(gem.element) != gem.element);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);
		OBDEZA.MIntArray area = GetPuzzleGemIndex();
		List<int> candidates = new List<int>();
		for (int j = 0; j < area.Length; j++)
		{
			int element = Puzzle.instance.puzzleGems[area[j]].element;
			if (Target(element) != 0 && Target(element) != element) candidates.Add(area[j]);
		}
		int[] picked = RandLib.Shuffle(candidates.ToArray(), candidates.Count, _maxAmount, RandLib.activeSkillSequence);
		// One call per target element, so each group gets its own colour.
		Dictionary<int, List<int>> byTarget = new Dictionary<int, List<int>>();
		for (int i = 0; i < picked.Length; i++)
		{
			int to = Target(Puzzle.instance.puzzleGems[picked[i]].element);
			List<int> list;
			if (!byTarget.TryGetValue(to, out list)) byTarget[to] = list = new List<int>();
			list.Add(picked[i]);
		}
		foreach (KeyValuePair<int, List<int>> kv in byTarget)
		{
			Puzzle.SkillChangeElement(kv.Value.ToArray(), kv.Key, false, kv.Value.Count, _randType);
		}
		RestoreGameplay.SaveGame(false);
	}
}
