using System.Collections.Generic;

/// <summary>
/// Outcome of a bomb-gem boss (BombGemV2EA): at the start of each enemy round, up to numPerRound
/// gems of the listed elements get a bomb, never more than maxBomb bombs on the board. With
/// randomPick the gems are drawn at random, otherwise taken from the bottom of the board up.
/// </summary>
public class SO_ChangeElementToBombGem : SkillOutcome
{
	readonly int[] _elements;
	readonly int _numPerRound;
	readonly bool _randomPick;
	readonly int _maxBomb;
	BombGemV2EA _bossSkill;

	public SO_ChangeElementToBombGem(int element, int numPerRound, bool randomPick, int maxBomb)
		: this(new int[] { element }, numPerRound, randomPick, maxBomb)
	{
	}

	public SO_ChangeElementToBombGem(int[] elements, int numPerRound, bool randomPick, int maxBomb)
	{
		_elements = elements ?? new int[0];
		_numPerRound = numPerRound;
		_randomPick = randomPick;
		_maxBomb = maxBomb;
	}

	protected override void _Activate()
	{
		_bossSkill = dqx as BombGemV2EA;
		if (_bossSkill == null)
		{
			return;
		}
		SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
	}

	void StartProcessEnemyRoundFunc()
	{
		if (_bossSkill == null) return;
		_bossSkill.UpdateNumGemWithBomb();
		int room = _maxBomb > 0 ? _maxBomb - _bossSkill.gemWithBombCounter : _numPerRound;
		int amount = System.Math.Min(room, _numPerRound);
		if (amount <= 0) return;

		// Only the lower 30 cells (5 rows of 6) take bombs.
		List<int> candidates = new List<int>();
		int start = Puzzle.numOfPuzzleGem - 30;
		for (int index = Puzzle.numOfPuzzleGem - 1; index >= start && index >= 0; index--)
		{
			PuzzleGem gem = Puzzle.instance.puzzleGems[index];
			if (gem != null && System.Array.IndexOf(_elements, gem.element) != -1 && System.Array.IndexOf(_bossSkill.gemWithBomb, index - start) == -1)
			{
				candidates.Add(index - start);
			}
		}
		int[] picked = _randomPick
			? RandLib.Shuffle(candidates.ToArray(), candidates.Count, amount, RandLib.bossSqeuence)
			: candidates.GetRange(0, System.Math.Min(amount, candidates.Count)).ToArray();
		for (int i = 0; i < picked.Length; i++)
		{
			_bossSkill.CreateBomb(picked[i] % 6, picked[i] / 6);
		}
		_bossSkill.UpdateNumGemWithBomb();
	}
}
