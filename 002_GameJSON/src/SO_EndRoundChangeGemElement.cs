/*
 * At the end of each whole round in which the player moved (or just before it), turns up to
 * _amount gems in the lower board area into _toElement. Candidate gems are sorted into priority
 * buckets through _order, and the highest buckets are filled first. The candidate list is static
 * and shared by all instances: it is rebuilt once per round on the first
 * performPlayerAttack4Event, and each picked gem is removed from it, so instances acting in the
 * same round do not pick the same gem. _amount can come from the constructor, the number of
 * same-race monsters, SetAmount/AddAmount, or a SkillCondition read each round.
 */
using System.Collections.Generic;
using System.Linq;

public partial class SO_EndRoundChangeGemElement : SkillOutcome
{
	private int[] _element;

	/// <summary>
	/// Runs parallel to _element: _order[k] is the bucket (0 to 5) for gems of _element[k], and
	/// bucket 5 is picked first.
	/// </summary>
	private int[] _order;

	private int _toElement;

	private int _amount;

	private int _race;

	private float _reActivePercent;

	private bool _changeLv2;

	private bool _isBeforeEndWholeRoundChange;

	/// <summary>
	/// Shared by every instance and consumed as gems are picked within a round.
	/// </summary>
	private static List<int> puzzleGemIndex = new List<int>();

	/// <summary>
	/// False means the shared list is out of date; EndWholeRoundFuc clears it so the next attack
	/// event rebuilds the list.
	/// </summary>
	private static bool renewIndex = false;

	private SkillCondition _getNumCondition;

	/// <summary>
	/// -1 accepts any listed element and a positive value accepts only that element. -2 and -3
	/// switch to the most common element on the board (-2 leaves out element 6). -4 also accepts
	/// any element and turns off the Lv2 re-roll.
	/// </summary>
	private int _specificElement;

	public SO_EndRoundChangeGemElement(int[] element, int[] order, int toElement, int amount, bool changeLv2 = false, int race = 0, bool isBeforeEndWholeRound = false, int specificElement = -1, int baseOnRaceNum = 0)
	{
		_specificElement = specificElement;
		_element = element;
		_order = order;
		_toElement = toElement;
		_amount = amount;
		if (baseOnRaceNum != 0)
		{
			// Read once when the outcome is built: two level monsters of that race give an amount
			// of 2.
			_amount = Labyrinth.LevelPlayerMonster.Count((PlayerMonsterInstance m) => m.mData.race == baseOnRaceNum);
		}
		_changeLv2 = changeLv2;
		_race = race;
		_isBeforeEndWholeRoundChange = isBeforeEndWholeRound;
	}

	public SO_EndRoundChangeGemElement(int[] element, int[] order, int toElement, SkillCondition getNumCondition, bool changeLv2 = false, int race = 0, bool isBeforeEndWholeRound = false, int specificElement = -1)
	{
		_specificElement = specificElement;
		_element = element;
		_order = order;
		_toElement = toElement;
		_getNumCondition = getNumCondition;
		_changeLv2 = changeLv2;
		_race = race;
		_isBeforeEndWholeRoundChange = isBeforeEndWholeRound;
	}

	protected override void _Activate()
	{
		SkillInstance.performPlayerAttack4Event += CountPuzzleGemIndex;
		if (_isBeforeEndWholeRoundChange)
		{
			SkillInstance.beforeEndWholeRoundEvent += EndWholeRoundFuc;
		}
		else
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFuc;
		}
		if (_getNumCondition != null)
		{
			// The condition is tied to the first monster in the level.
			_getNumCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.performPlayerAttack4Event -= CountPuzzleGemIndex;
		if (_getNumCondition != null)
		{
			_getNumCondition.DeActivate();
		}
		if (_isBeforeEndWholeRoundChange)
		{
			SkillInstance.beforeEndWholeRoundEvent -= EndWholeRoundFuc;
		}
		else
		{
			SkillInstance.endWholeRoundEvent -= EndWholeRoundFuc;
		}
	}

	public void SetAmount(int amount)
	{
		_amount = amount;
	}

	public void AddAmount(int value)
	{
		_amount += value;
	}

	/// <summary>
	/// Covers every column, and rows from 3 when the board is taller than 6 rows: 9 rows give rows
	/// 3 to 8, so 36 indices, listed column by column.
	/// </summary>
	private int[] GetPuzzleGemIndex()
	{
		int columnStart = 0;
		int rowStart = ((Puzzle.vertLineCount > 6) ? 3 : 0);
		int rowEnd = 1000;
		int columnEnd = 6;
		if (columnStart < 0)
		{
			columnStart = 0;
		}
		if (rowStart < 0)
		{
			rowStart = 0;
		}
		if (columnEnd > 6)
		{
			columnEnd = 6;
		}
		if (rowEnd > Puzzle.vertLineCount)
		{
			rowEnd = Puzzle.vertLineCount;
		}
		if (columnStart > columnEnd)
		{
			columnStart = columnEnd;
		}
		if (rowStart > rowEnd)
		{
			rowStart = rowEnd;
		}
		int[] indices = new int[(columnEnd - columnStart) * (rowEnd - rowStart)];
		int filled = 0;
		for (int i = columnStart; i < columnEnd; i++)
		{
			for (int j = rowStart; j < rowEnd; j++)
			{
				indices[filled++] = j * 6 + i;
			}
		}
		return indices;
	}

	private int[] GetPuzzleGemIndex2()
	{
		int[] puzzleGemIndex = GetPuzzleGemIndex();
		int num = 0;
		for (int i = 0; i < puzzleGemIndex.Length; i++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[i]].cannotBeChangedBySkill.isTrue)
			{
				num++;
			}
		}
		int[] changeableIndices = new int[puzzleGemIndex.Length - num];
		num = 0;
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[j]].cannotBeChangedBySkill.isFalse)
			{
				changeableIndices[num++] = puzzleGemIndex[j];
			}
		}
		return changeableIndices;
	}

	/// <summary>
	/// Only the first call in a round rebuilds; later calls, including from other instances, keep
	/// the list already shrunk by earlier picks.
	/// </summary>
	public void CountPuzzleGemIndex()
	{
		if (!renewIndex)
		{
			puzzleGemIndex = GetPuzzleGemIndex2().ToList();
			renewIndex = true;
		}
	}

	private void EndWholeRoundFuc()
	{
		if (_getNumCondition != null)
		{
			_amount = _getNumCondition.GetInt();
		}
		int[] specValues = new int[4]
		{
			-1,
			-2,
			-3,
			-4
		};
		switch (_specificElement)
		{
		case -2:
		{
			// Counts elements over the whole board. mostElements holds every element tied at the
			// top count; a new top count starts a fresh list, so no element appears twice.
			int[] elementCounts = new int[7];
			int mostCount = 0;
			int mostElement = 0;
			List<int> mostElements = new List<int>();
			for (int j = 0; j < Puzzle.protectedInstance.puzzleGems.Length; j++)
			{
				if (Puzzle.protectedInstance.puzzleGems[j].element != 6)
				{
					elementCounts[Puzzle.protectedInstance.puzzleGems[j].element]++;
					if (elementCounts[Puzzle.protectedInstance.puzzleGems[j].element] > mostCount)
					{
						mostCount = elementCounts[Puzzle.protectedInstance.puzzleGems[j].element];
						mostElement = Puzzle.protectedInstance.puzzleGems[j].element;
						mostElements = new List<int>();
						mostElements.Add(Puzzle.protectedInstance.puzzleGems[j].element);
					}
					else if (elementCounts[Puzzle.protectedInstance.puzzleGems[j].element] == mostCount)
					{
						mostElements.Add(Puzzle.protectedInstance.puzzleGems[j].element);
					}
				}
			}
			_toElement = mostElement;
			// Ties are broken at random. The amount becomes the top count and the only source is
			// the target itself: with 7 fire and 7 water gems, one of them is picked and 7 of its
			// gems are converted again.
			if (mostElements.Count > 1)
			{
				_toElement = mostElements[RandLib.Range(0, mostElements.Count)];
			}
			_amount = mostCount;
			_element = new int[1] { _toElement };
			break;
		}
		case -3:
		{
			int[] elementCounts = new int[7];
			int mostCount = 0;
			int mostElement = 0;
			List<int> mostElements = new List<int>();
			for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
			{
				elementCounts[Puzzle.protectedInstance.puzzleGems[i].element]++;
				if (elementCounts[Puzzle.protectedInstance.puzzleGems[i].element] > mostCount)
				{
					mostCount = elementCounts[Puzzle.protectedInstance.puzzleGems[i].element];
					mostElement = Puzzle.protectedInstance.puzzleGems[i].element;
					mostElements = new List<int>();
					mostElements.Add(Puzzle.protectedInstance.puzzleGems[i].element);
				}
				else if (elementCounts[Puzzle.protectedInstance.puzzleGems[i].element] == mostCount)
				{
					mostElements.Add(Puzzle.protectedInstance.puzzleGems[i].element);
				}
			}
			_toElement = mostElement;
			if (mostElements.Count > 1)
			{
				_toElement = mostElements[RandLib.Range(0, mostElements.Count)];
			}
			_amount = mostCount;
			_element = new int[1] { _toElement };
			break;
		}
		}
		// Cleared before the early return, so the next round rebuilds the list even if nothing
		// changed this round.
		renewIndex = false;
		// Nothing changes in a round without a move, with an amount of 0, or when the delegate
		// check fails.
		if (!Puzzle.protectedData.haveMoved || _amount == 0 || !_isValidDelegate())
		{
			return;
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
		int[] gemIndices = puzzleGemIndex.ToArray();
		List<int>[] orderBuckets = new List<int>[6];
		for (int k = 0; k < 6; k++)
		{
			orderBuckets[k] = new List<int>();
		}
		List<int> changeIndices = new List<int>();
		int num5 = _amount;
		for (int l = 0; l < gemIndices.Length; l++)
		{
			// With _specificElement at one of -1 to -4, any listed element qualifies; otherwise
			// the gem must match it exactly.
			int elementSlot = System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[gemIndices[l]].element);
			if (elementSlot != -1 && (_specificElement == Puzzle.instance.puzzleGems[gemIndices[l]].element || System.Array.IndexOf(specValues, _specificElement) != -1))
			{
				RaceGemStatus status = Puzzle.instance.puzzleGems[gemIndices[l]].GetStatus<RaceGemStatus>();
				// With a race set, gems that already carry that race status are left out.
				if (_race == 0 || status == null || status.GetRace() != _race)
				{
					orderBuckets[_order[elementSlot]].Add(gemIndices[l]);
				}
			}
			if (_amount == 0 && Puzzle.instance.puzzleGems[gemIndices[l]].element == _toElement)
			{
				num5++;
			}
		}
		if (_amount == 0)
		{
			_amount = num5;
			num5 = 0;
		}
		// Buckets are walked from 5 down and the walk stops once enough gems are picked.
		for (int order = 5; order >= 0; order--)
		{
			if (changeIndices.Count == _amount)
			{
				break;
			}
			if (orderBuckets[order].Count == 0)
			{
				continue;
			}
			// When changing to Lv2, a bucket with no Lv1 gems ends the selection, and lower
			// buckets are not tried.
			if (_changeLv2)
			{
				bool noLv1Gem = true;
				for (int m = 0; m < orderBuckets[order].Count; m++)
				{
					if (Puzzle.protectedInstance.puzzleGems[orderBuckets[order][m]].gemLv == 1)
					{
						noLv1Gem = false;
					}
				}
				if (noLv1Gem)
				{
					break;
				}
			}
			int needed = _amount - changeIndices.Count;
			int[] picked = RandLib.Shuffle(orderBuckets[order], needed);
			// Draws again while the first picked gem is already Lv2, unless _specificElement is
			// -4.
			while (_specificElement != -4 && needed > 0 && _changeLv2 && Puzzle.protectedInstance.puzzleGems[picked[0]].gemLv == 2)
			{
				picked = RandLib.Shuffle(orderBuckets[order], needed);
			}
			for (int n = 0; n < picked.Length; n++)
			{
				changeIndices.Add(picked[n]);
				// Removing picks from the shared list keeps later instances in this round from
				// choosing them.
				puzzleGemIndex.Remove(picked[n]);
			}
		}
		if (num5 == 0)
		{
			_amount = 0;
		}
		// Applies the change to every picked gem at once, adding the race status right away when a
		// race is set.
		Puzzle.SkillChangeNotHide(changeIndices.ToArray());
		Puzzle.SkillChangeElement(changeIndices.ToArray(), _toElement, _changeLv2, changeIndices.Count, 4, removeCounter: true, addRaceGemStatusImmediately: true, _race, isRandomGemColor: false);
	}
}
