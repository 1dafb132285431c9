using System.Collections.Generic;

/// <summary>
/// At the start of each player round, up to count gems of the listed elements that are below
/// toLv are raised to level toLv (picked at random).
/// </summary>
public class SO_ChangePuzzleGemLv : SkillOutcome
{
	readonly int[] _elements;
	readonly int _count;
	readonly int _toLv;

	public SO_ChangePuzzleGemLv(int[] elements, int count, int toLv)
	{
		_elements = elements ?? new int[0];
		_count = count;
		_toLv = toLv;
	}

	protected override void _Activate()
	{
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
	}

	void StartProcessPlayerRoundFunc()
	{
		PuzzleGem[] gems = Puzzle.instance.puzzleGems;
		List<int> candidates = new List<int>();
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i] != null && gems[i].gemLv < _toLv && System.Array.IndexOf(_elements, gems[i].element) != -1)
			{
				candidates.Add(i);
			}
		}
		int[] picked = RandLib.Shuffle(candidates.ToArray(), candidates.Count, _count, RandLib.puzzle);
		for (int i = 0; i < picked.Length; i++)
		{
			gems[picked[i]].gemLv = _toLv;
			gems[picked[i]].UpdateAppearance((int)HashTagToAppearance.change);
		}
	}
}
