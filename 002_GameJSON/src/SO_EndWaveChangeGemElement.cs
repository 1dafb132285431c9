using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Skill outcome that, when a battle zone ends, turns random gems of the listed colours into one
/// target colour, taking colours by priority bucket from 5 down to 0.
/// </summary>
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
	/// Static, so every instance of this outcome shares one list of candidate gem indices.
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

	/// <summary>
	/// Variant whose amount is read from the condition each time the event fires instead of being
	/// fixed.
	/// </summary>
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
		SkillInstance.endBattleZoneEvent += CountPuzzleGemIndex;
		// Registered after CountPuzzleGemIndex so the shared index list is refreshed before the
		// change runs.
		SkillInstance.endBattleZoneEvent += EndBattleZoneEvent;
		if (_getNumCondition != null)
		{
			// The condition is bound to the first monster in the level team, so that list must not
			// be empty.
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
		int num = 0;
		// Boards taller than 6 rows skip the first 3 rows; e.g. 9 rows gives rows 3 to 8.
		int num2 = ((Puzzle.vertLineCount > 6) ? 3 : 0);
		int num3 = 1000;
		int num4 = 6;
		if (num < 0)
		{
			num = 0;
		}
		if (num2 < 0)
		{
			num2 = 0;
		}
		if (num4 > 6)
		{
			num4 = 6;
		}
		if (num3 > Puzzle.vertLineCount)
		{
			num3 = Puzzle.vertLineCount;
		}
		if (num > num4)
		{
			num = num4;
		}
		if (num2 > num3)
		{
			num2 = num3;
		}
		// Index is row * 6 + column, so a 6 x 6 board gives 36 indices, 0 to 35.
		int[] array = new int[(num4 - num) * (num3 - num2)];
		int num5 = 0;
		for (int i = num; i < num4; i++)
		{
			for (int j = num2; j < num3; j++)
			{
				array[num5++] = j * 6 + i;
			}
		}
		return array;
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
		// Two passes: the first counts locked gems to size the array exactly, the second fills it.
		int[] array = new int[puzzleGemIndex.Length - num];
		num = 0;
		for (int j = 0; j < puzzleGemIndex.Length; j++)
		{
			if (Puzzle.instance.puzzleGems[puzzleGemIndex[j]].cannotBeChangedBySkill.isFalse)
			{
				array[num++] = puzzleGemIndex[j];
			}
		}
		return array;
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
		if ((_amount != 0 || _getNumCondition == null) && _isValidDelegate())
		{
			bool num = false;
			// Rebuilt here so a change made earlier in the same event cannot leave stale indices.
			CountPuzzleGemIndex(ref num);
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
			int[] array = puzzleGemIndex.ToArray();
			List<int>[] array2 = new List<int>[6];
			for (int i = 0; i < 6; i++)
			{
				array2[i] = new List<int>();
			}
			List<int> list = new List<int>();
			int num2 = _amount;
			for (int j = 0; j < array.Length; j++)
			{
				// _order must be as long as _element and hold buckets 0 to 5, or indexing fails.
				int num3 = System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[array[j]].element);
				if (num3 != -1)
				{
					array2[_order[num3]].Add(array[j]);
				}
				// Amount 0 means "as many as the gems already in the target colour"; e.g. 4 such
				// gems gives amount 4.
				if (_amount == 0 && Puzzle.instance.puzzleGems[array[j]].element == _toElement)
				{
					num2++;
				}
			}
			if (_amount == 0)
			{
				_amount = num2;
				num2 = 0;
			}
			// Higher buckets are filled first; each takes at most what is left of _amount.
			for (int num4 = 5; num4 >= 0; num4--)
			{
				if (list.Count == _amount)
				{
					break;
				}
				if (array2[num4].Count != 0)
				{
					int num5 = _amount - list.Count;
					int[] array3 = RandLib.Shuffle(array2[num4], num5);
					for (int k = 0; k < array3.Length; k++)
					{
						list.Add(array3[k]);
						puzzleGemIndex.Remove(array3[k]);
					}
				}
			}
			// When the amount was derived from the board, it is reset so the next event recounts.
			if (num2 == 0)
			{
				_amount = 0;
			}
			Puzzle.SkillChangeNotHide(list.ToArray());
			Puzzle.SkillChangeElement(list.ToArray(), _toElement, _changeLv2, list.Count, 4, removeCounter: true, addRaceGemStatusImmediately: true, _race, isRandomGemColor: false);
		}
	}
}
