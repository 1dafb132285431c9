/*
 * At the end of each battle zone, turns up to _amount gems in the lower board area into
 * _toElement, picking by _order priority buckets with the highest first. Unlike the round-based
 * variant, the candidate list is rebuilt on every zone end, and candidates are not filtered by
 * race or checked for Lv2. _amount comes from the constructor, SetAmount/AddAmount, or a
 * SkillCondition read at each zone end.
 */
using System.Collections.Generic;
using System.Linq;
public class SO_EndWaveChangeGemElement : SkillOutcome
{
	private int[] _element;

	private int[] _order;

	private int _toElement;

	private int _amount;

	private int _race;

	private float _reActivePercent;

	private bool _changeLv2;

	private SkillCondition _getNumCondition;

	/// <summary>
	/// Static and shared between instances; each pick is removed from it.
	/// </summary>
	private static List<int> puzzleGemIndex = new List<int>();

	/// <summary>
	/// No amount given (passive skills 10008, 10009): the 3 that the same skills'
	/// SO_FirstTimeEnterBattleZoneChangeGemElement gives for the same colours.
	/// </summary>
	public SO_EndWaveChangeGemElement(int[] element, int[] order, int toElement, int amount = 3, bool changeLv2 = false, int race = 0)
	{
		_element = element;
		_order = order;
		_toElement = toElement;
		_amount = amount;
		_changeLv2 = changeLv2;
		_race = race;
	}

	public SO_EndWaveChangeGemElement(int[] element, int[] order, int toElement, SkillCondition getNumCondition, bool changeLv2 = false, int race = 0)
	{
		_element = element;
		_order = order;
		_toElement = toElement;
		_getNumCondition = getNumCondition;
		_changeLv2 = changeLv2;
		_race = race;
	}

	protected override void _Activate()
	{
		// The separate CountPuzzleGemIndex subscription also rebuilds the list, and the handler
		// rebuilds it again before picking.
		SkillInstance.endBattleZoneEvent += CountPuzzleGemIndex;
		SkillInstance.endBattleZoneEvent += EndBattleZoneEvent;
		if (_getNumCondition != null)
		{
			_getNumCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endBattleZoneEvent -= CountPuzzleGemIndex;
		if (_getNumCondition != null)
		{
			_getNumCondition.DeActivate();
		}
		SkillInstance.endBattleZoneEvent -= EndBattleZoneEvent;
	}

	public void SetAmount(int amount)
	{
		_amount = amount;
	}

	public void AddAmount(int value)
	{
		_amount += value;
	}

	private int[] GetPuzzleGemIndex()
	{
		int firstColumn = 0;
		// Rows start at 3 when the board has more than 6 rows, otherwise at 0; every column is
		// included.
		int firstRow = ((Puzzle.vertLineCount > 6) ? 3 : 0);
		int rowEnd = 1000;
		int columnEnd = 6;
		if (firstColumn < 0)
		{
			firstColumn = 0;
		}
		if (firstRow < 0)
		{
			firstRow = 0;
		}
		if (columnEnd > 6)
		{
			columnEnd = 6;
		}
		if (rowEnd > Puzzle.vertLineCount)
		{
			rowEnd = Puzzle.vertLineCount;
		}
		if (firstColumn > columnEnd)
		{
			firstColumn = columnEnd;
		}
		if (firstRow > rowEnd)
		{
			firstRow = rowEnd;
		}
		int[] indices = new int[(columnEnd - firstColumn) * (rowEnd - firstRow)];
		int nextSlot = 0;
		for (int i = firstColumn; i < columnEnd; i++)
		{
			for (int j = firstRow; j < rowEnd; j++)
			{
				indices[nextSlot++] = j * 6 + i;
			}
		}
		return indices;
	}

	private int[] GetPuzzleGemIndex2()
	{
		int[] puzzleGemIndex = GetPuzzleGemIndex();
		int count = 0;
		for (int i = 0; i < puzzleGemIndex.Length; i++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[i]].cannotBeChangedBySkill.isTrue)
			{
				count++;
			}
		}
		int[] changeableIndices = new int[puzzleGemIndex.Length - count];
		count = 0;
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[j]].cannotBeChangedBySkill.isFalse)
			{
				changeableIndices[count++] = puzzleGemIndex[j];
			}
		}
		return changeableIndices;
	}

	public void CountPuzzleGemIndex(ref bool skipEnd)
	{
		puzzleGemIndex = GetPuzzleGemIndex2().ToList();
	}

	private void EndBattleZoneEvent(ref bool skipEnd)
	{
		if (_getNumCondition != null)
		{
			_amount = _getNumCondition.GetInt();
		}
		// Runs for any nonzero amount, and also for a zero amount when there is no condition. A
		// condition that returns 0 skips the zone.
		if ((_amount != 0 || _getNumCondition == null) && _isValidDelegate())
		{
			bool ignoredSkipEnd = false;
			// Rebuilt right before picking, so the list matches the current board even if another
			// handler used it first.
			CountPuzzleGemIndex(ref ignoredSkipEnd);
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
			int[] gemIndices = puzzleGemIndex.ToArray();
			List<int>[] buckets = new List<int>[6];
			for (int i = 0; i < 6; i++)
			{
				buckets[i] = new List<int>();
			}
			List<int> chosenIndices = new List<int>();
			int amount = _amount;
			for (int j = 0; j < gemIndices.Length; j++)
			{
				int elementIndex = System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[gemIndices[j]].element);
				if (elementIndex != -1)
				{
					buckets[_order[elementIndex]].Add(gemIndices[j]);
				}
				// With an amount of 0, the amount becomes the number of candidate gems already of
				// the target element: 4 such gems allow up to 4 conversions.
				if (_amount == 0 && Puzzle.instance.puzzleGems[gemIndices[j]].element == _toElement)
				{
					amount++;
				}
			}
			if (_amount == 0)
			{
				_amount = amount;
				amount = 0;
			}
			// Bucket 5 is filled first, and the loop stops once the chosen count reaches _amount.
			for (int bucket = 5; bucket >= 0; bucket--)
			{
				if (chosenIndices.Count == _amount)
				{
					break;
				}
				if (buckets[bucket].Count != 0)
				{
					int needed = _amount - chosenIndices.Count;
					int[] picked = RandLib.Shuffle(buckets[bucket], needed);
					for (int k = 0; k < picked.Length; k++)
					{
						chosenIndices.Add(picked[k]);
						puzzleGemIndex.Remove(picked[k]);
					}
				}
			}
			// An amount derived from 0 goes back to 0, so the next zone counts the target gems
			// again instead of reusing this count.
			if (amount == 0)
			{
				_amount = 0;
			}
			Puzzle.SkillChangeNotHide(chosenIndices.ToArray());
			Puzzle.SkillChangeElement(chosenIndices.ToArray(), _toElement, _changeLv2, chosenIndices.Count, 4, removeCounter: true, addRaceGemStatusImmediately: true, _race, isRandomGemColor: false);
		}
	}
}
