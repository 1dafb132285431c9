using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Skill outcome that changes gem colours at the end of a whole round, with optional race filter,
/// level 2 handling and a most-common-colour mode.
/// </summary>
public partial class SO_EndRoundChangeGemElement : SkillOutcome
{
	private int[] _element;

	private int[] _order;

	private int _toElement;

	private int _amount;

	private int _race;

	private float _reActivePercent;

	private bool _changeLv2;

	private bool _isBeforeEndWholeRoundChange;

	private static List<int> puzzleGemIndex = new List<int>();

	/// <summary>
	/// Static flag, so only the first instance each round rebuilds the shared index list; cleared
	/// when the round ends.
	/// </summary>
	private static bool renewIndex = false;

	private SkillCondition _getNumCondition;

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
			// The amount becomes the number of team monsters of that race, fixed at construction.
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
		// The index list is taken at attack time, before the round's end handler reads it.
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

	private int[] GetPuzzleGemIndex()
	{
		int num = 0;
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
		// These -1 to -4 values let gems of any listed colour pass the filter instead of only the
		// gem matching _specificElement.
		int[] specValueArray2 = new int[4]
		{
			-1,
			-2,
			-3,
			-4
		};
		switch (_specificElement)
		{
		// Picks the most common colour other than 6, breaking ties at random, and changes that
		// many gems of it to itself.
		case -2:
		{
			int[] array3 = new int[7];
			int num2 = 0;
			int num3 = 0;
			List<int> list2 = new List<int>();
			for (int j = 0; j < Puzzle.protectedInstance.puzzleGems.Length; j++)
			{
				if (Puzzle.protectedInstance.puzzleGems[j].element != 6)
				{
					// Colour values are used as indices into a 7-slot array, so they must lie in 0
					// to 6.
					array3[Puzzle.protectedInstance.puzzleGems[j].element]++;
					if (array3[Puzzle.protectedInstance.puzzleGems[j].element] > num2)
					{
						num2 = array3[Puzzle.protectedInstance.puzzleGems[j].element];
						num3 = Puzzle.protectedInstance.puzzleGems[j].element;
						list2 = new List<int>();
						list2.Add(Puzzle.protectedInstance.puzzleGems[j].element);
					}
					else if (array3[Puzzle.protectedInstance.puzzleGems[j].element] == num2)
					{
						list2.Add(Puzzle.protectedInstance.puzzleGems[j].element);
					}
				}
			}
			_toElement = num3;
			if (list2.Count > 1)
			{
				_toElement = list2[RandLib.Range(0, list2.Count)];
			}
			_amount = num2;
			_element = new int[1] { _toElement };
			break;
		}
		// Same as -2 but colour 6 is counted too.
		case -3:
		{
			int[] array = new int[7];
			int num = 0;
			int num4 = 0;
			List<int> list = new List<int>();
			for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
			{
				array[Puzzle.protectedInstance.puzzleGems[i].element]++;
				if (array[Puzzle.protectedInstance.puzzleGems[i].element] > num)
				{
					num = array[Puzzle.protectedInstance.puzzleGems[i].element];
					num4 = Puzzle.protectedInstance.puzzleGems[i].element;
					list = new List<int>();
					list.Add(Puzzle.protectedInstance.puzzleGems[i].element);
				}
				else if (array[Puzzle.protectedInstance.puzzleGems[i].element] == num)
				{
					list.Add(Puzzle.protectedInstance.puzzleGems[i].element);
				}
			}
			_toElement = num4;
			if (list.Count > 1)
			{
				_toElement = list[RandLib.Range(0, list.Count)];
			}
			_amount = num;
			_element = new int[1] { _toElement };
			break;
		}
		}
		// Cleared before the early return so the next attack always rebuilds the list.
		renewIndex = false;
		// Nothing happens unless the player moved gems this round.
		if (!Puzzle.protectedData.haveMoved || _amount == 0 || !_isValidDelegate())
		{
			return;
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
		int[] array4 = puzzleGemIndex.ToArray();
		List<int>[] array5 = new List<int>[6];
		for (int k = 0; k < 6; k++)
		{
			array5[k] = new List<int>();
		}
		List<int> list3 = new List<int>();
		int num5 = _amount;
		for (int l = 0; l < array4.Length; l++)
		{
			int num6 = System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[array4[l]].element);
			if (num6 != -1 && (_specificElement == Puzzle.instance.puzzleGems[array4[l]].element || System.Array.IndexOf(specValueArray2, _specificElement) != -1))
			{
				RaceGemStatus status = Puzzle.instance.puzzleGems[array4[l]].GetStatus<RaceGemStatus>();
				// A race set skips gems that already hold that race.
				if (_race == 0 || status == null || status.GetRace() != _race)
				{
					array5[_order[num6]].Add(array4[l]);
				}
			}
			if (_amount == 0 && Puzzle.instance.puzzleGems[array4[l]].element == _toElement)
			{
				num5++;
			}
		}
		if (_amount == 0)
		{
			_amount = num5;
			num5 = 0;
		}
		for (int num7 = 5; num7 >= 0; num7--)
		{
			if (list3.Count == _amount)
			{
				break;
			}
			if (array5[num7].Count == 0)
			{
				continue;
			}
			// With level 2 on, the search stops at the first bucket holding no level 1 gem.
			if (_changeLv2)
			{
				bool flag = true;
				for (int m = 0; m < array5[num7].Count; m++)
				{
					if (Puzzle.protectedInstance.puzzleGems[array5[num7][m]].gemLv == 1)
					{
						flag = false;
					}
				}
				if (flag)
				{
					break;
				}
			}
			int num8 = _amount - list3.Count;
			int[] array6 = RandLib.Shuffle(array5[num7], num8);
			// Reshuffles until the first pick is not level 2; this loops for as long as the draw
			// keeps starting with a level 2 gem.
			while (_specificElement != -4 && num8 > 0 && _changeLv2 && Puzzle.protectedInstance.puzzleGems[array6[0]].gemLv == 2)
			{
				array6 = RandLib.Shuffle(array5[num7], num8);
			}
			for (int n = 0; n < array6.Length; n++)
			{
				list3.Add(array6[n]);
				puzzleGemIndex.Remove(array6[n]);
			}
		}
		// A derived amount is reset so the next round recounts.
		if (num5 == 0)
		{
			_amount = 0;
		}
		Puzzle.SkillChangeNotHide(list3.ToArray());
		Puzzle.SkillChangeElement(list3.ToArray(), _toElement, _changeLv2, list3.Count, 4, removeCounter: true, addRaceGemStatusImmediately: true, _race, isRandomGemColor: false);
	}
}
