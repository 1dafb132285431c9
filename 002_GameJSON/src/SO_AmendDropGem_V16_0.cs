/*
 * On the first gem drop of each round that follows a move, replaces gems still above the board in
 * chosen columns. Each replaced gem takes a given element, race and level, up to a set number per
 * column. _Activate starts the optional condition and count source, then hooks the drop-start and
 * round-end events. StartDropGemFunc does the work once per round, and EndWholeRoundFunc rearms it
 * only when the player has moved.
 */
using UnityEngine;

public partial class SO_AmendDropGem_V16_0 : SkillOutcome
{
	private int[] _col;
	private int _toElement;
	private bool _dropLv2;
	private int _dropRace;

	private int _eachColDropNum;
	private SkillCondition _skillNCondition;
	private FloatInterface _overrideEachColDropNum;

	private int[] colDropCount;
	private bool isFirstDrop;

	public SO_AmendDropGem_V16_0(int[] col, int element, int dropRace, bool dropLv2, int eachColDropNum, SkillCondition skillCondition)
	{
		_col = col;
		_toElement = element;
		_dropRace = dropRace;
		_dropLv2 = dropLv2;
		_eachColDropNum = eachColDropNum;
		_skillNCondition = skillCondition;
		_overrideEachColDropNum = null;
	}

	/// <summary>
	/// In this form the per-column count comes from overrideEachColDropNum, which is read and
	/// truncated to int at each drop.
	/// </summary>
	public SO_AmendDropGem_V16_0(int[] col, int element, int dropRace, bool dropLv2, FloatInterface overrideEachColDropNum, SkillCondition skillCondition)
	{
		_col = col;
		_toElement = element;
		_dropRace = dropRace;
		_dropLv2 = dropLv2;
		_eachColDropNum = 0;
		_skillNCondition = skillCondition;
		_overrideEachColDropNum = overrideEachColDropNum;
	}

	protected override void _Activate()
	{
		if (_overrideEachColDropNum != null)
		{
			_overrideEachColDropNum.Activate(null);
		}
		if (_skillNCondition != null)
		{
			_skillNCondition.Activate(_caster);
		}
		// There are six slots, one per board column. The index math below assumes six gems per
		// row.
		colDropCount = new int[6];
		isFirstDrop = true;
		SkillInstance.startDropGemEvent += this.StartDropGemFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	private void StartDropGemFunc()
	{
		if (!isFirstDrop)
		{
			return;
		}
		// The flag is cleared before the condition check, so a failing condition still uses up
		// this round's single chance.
		isFirstDrop = false;

		if (_skillNCondition != null && !_skillNCondition.IsValid())
		{
			return;
		}
		if (_overrideEachColDropNum != null)
		{
			_eachColDropNum = (int)_overrideEachColDropNum.Value;
		}
		colDropCount = new int[6];
		if (_eachColDropNum == 0)
		{
			return;
		}
		for (int i = 0; i < _col.Length; i++)
		{
			// Rows are scanned from the bottom up. The gem index is column plus row times 6, so
			// column 2, row 4 gives index 26.
			for (int j = Puzzle.vertLineCount - 1; j >= 0; j--)
			{
				float boardTopY = -2.8f + (float)(Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
				if (Puzzle.protectedInstance.puzzleGems[_col[i] + j * 6].myT.position.y > boardTopY)
				{
					int gemIndex = _col[i] + j * 6;
					int raceofPuzzleGem = SkillInstance.GetRaceofPuzzleGem(Puzzle.protectedInstance.puzzleGems[gemIndex]);
					// Before a gem is replaced, the board's must-drop counters record what it was.
					// Level 2 plain gems are counted by element. Race gems go to slot element plus
					// race times 7, so element 3, race 2 gives slot 17.
					if (raceofPuzzleGem == 0)
					{
						if (Puzzle.protectedInstance.puzzleGems[gemIndex].gemLv == 2)
						{
							Puzzle.protectedData.mustDropNumOfLv2[Puzzle.protectedInstance.puzzleGems[gemIndex].element]++;
						}
					}
					else
					{
						int raceGemIndex = Puzzle.protectedInstance.puzzleGems[gemIndex].element + raceofPuzzleGem * 7;
						if (Puzzle.protectedInstance.puzzleGems[gemIndex].gemLv == 2)
						{
							Puzzle.protectedData.mustDropNumOfLv2WithRaceGem[raceGemIndex]++;
						}
						else
						{
							Puzzle.protectedData.mustDropNumOfLv1WithRaceGem[raceGemIndex]++;
						}
					}
					Puzzle.protectedInstance.puzzleGems[gemIndex].RemoveAllStatus();
					Puzzle.protectedInstance.puzzleGems[gemIndex].gemLv = 1;
					Puzzle.SkillChangeElement(new int[]
					{
						gemIndex
					}, _toElement, _dropLv2, 1, 0, false, false, _dropRace, true);
					colDropCount[_col[i]]++;
					// Once a column's count reaches the per-column limit, this column stops and
					// the next listed column starts.
					if (colDropCount[_col[i]] >= _eachColDropNum)
					{
						break;
					}
				}
			}
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.startDropGemEvent -= this.StartDropGemFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	private void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved)
		{
			return;
		}
		isFirstDrop = true;
	}
}
