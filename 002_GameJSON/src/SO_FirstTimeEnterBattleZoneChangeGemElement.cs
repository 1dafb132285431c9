/*
 * On the first entry to a battle zone, turns a number of board gems into _toElement. It picks gems
 * whose current element is listed in _element and prefers higher priorities from _order. Candidate
 * cells are gathered into a shared static list by CountPuzzleGemIndex, which is put at the front
 * of enterBattleZoneEvent, and the cells chosen are removed from it. The number of gems comes from
 * the constructor, SetAmount, AddAmount or a SkillCondition read on entry. The game is saved right
 * after the change.
 */
using System.Collections.Generic;
using System.Linq;

[AutoJSON]
public partial class SO_FirstTimeEnterBattleZoneChangeGemElement : SkillOutcome
{
	/// <summary>
	/// _element[k] is a source element, and _order[k] in the same slot is its priority. The
	/// priority must be 0 to 5, the size of eachPriority, and higher priorities are used first.
	/// </summary>
	int[] _element;
	int[] _order;
	int _toElement;
	int _amount;
	int _race;
	float _reActivePercent;
	bool _changeLv2;
	SkillCondition _getNumCondition;
	bool _triggered;
	
	public SO_FirstTimeEnterBattleZoneChangeGemElement
	(
		int[] element,
		int[] order,
		int toElement,
		int amount,
		bool changeLv2 = false,
		int race = 0
	)
	{
		_element = element;
		_order = order;
		_toElement = toElement;
		_amount = amount;
		_changeLv2 = changeLv2;
		_race = race;
	}
	
	public SO_FirstTimeEnterBattleZoneChangeGemElement
	(
		int[] element,
		int[] order,
		int toElement,
		SkillCondition getNumCondition,
		bool changeLv2 = false,
		int race = 0
	)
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
		// Counted ahead of every instance's EnterBattleZoneFunc, so one entry counts the gems once.
		SkillInstance.enterBattleZoneEvent = (VoidDelegate)System.Delegate.Combine(new VoidDelegate(CountPuzzleGemIndex), SkillInstance.enterBattleZoneEvent);
		SkillInstance.enterBattleZoneEvent += EnterBattleZoneFunc;
		if (_getNumCondition !=  null)
		{
			_getNumCondition.Activate(Labyrinth.LevelPlayerMonster[0]);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.enterBattleZoneEvent -= CountPuzzleGemIndex;
		if (_getNumCondition !=  null)
		{
			_getNumCondition.DeActivate();
		}
		SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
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
	/// Returns cell indices of the form column*6+row, for rows 0 to 5 and columns from y up to
	/// vertLineCount. Boards with more than 6 columns use only columns 3 and up. For example,
	/// vertLineCount 8 gives 30 indices in row-major order, starting 18, 24, 30, 36, 42.
	/// </summary>
	int[] GetPuzzleGemIndex()
	{
		int x = 0;
		int y = Puzzle.vertLineCount > 6 ? 3 : 0;
		int xMax = 1000;
		int yMax = 6;

		if(x < 0)
		{
			x = 0;
		}
		if(y < 0)
		{
			y = 0;
		}
		if(yMax>6)
		{
			yMax = 6;
		}
		if(xMax > Puzzle.vertLineCount)
		{
			xMax = Puzzle.vertLineCount;
		}
		if(x > yMax)
		{
			x = yMax;
		}
		if(y > xMax)
		{
			y = xMax;
		}
		
		int[] newArray = new int[(yMax - x)*(xMax - y)];
		int newArrayCount = 0;
		for(int i = x; i < yMax; i++)
		{
			for(int j = y; j < xMax; j++)
			{
				newArray[newArrayCount++] = j*6+i;
			}
		}
		return newArray;
	}
	
	/// <summary>
	/// Leaves out cells whose gem cannotBeChangedBySkill. The first pass counts those cells so that
	/// the result array has exactly the right size.
	/// </summary>
	int[] GetPuzzleGemIndex2()
	{
		var gemIndices = GetPuzzleGemIndex();
		int count = 0;
		for(int i = 0; i < gemIndices.Length; i++)
		{
			if(Puzzle.instance.puzzleGems[gemIndices[i]].cannotBeChangedBySkill.isTrue)
			{
				count++;
			}
		}
		int[] newArray = new int[gemIndices.Length - count];
		count = 0;
		for(int i = 0; i < gemIndices.Length; i++)
		{
			if(Puzzle.instance.puzzleGems[gemIndices[i]].cannotBeChangedBySkill.isFalse)
			{
				newArray[count++] = gemIndices[i];
			}
		}
		return newArray;
	}

	/// <summary>
	/// Static, so every instance shares it. A cell one instance picks is removed and cannot be
	/// picked by another instance on the same entry.
	/// </summary>
	static List<int> puzzleGemIndex = new List<int>();
	public void CountPuzzleGemIndex()
	{
		puzzleGemIndex = GetPuzzleGemIndex2().ToList();
	}
	
	/// <summary>
	/// This runs only on the first entry to a battle zone. _triggered is saved, so it stays
	/// one-shot after a reload. The amount is read from the condition, whose 0 changes nothing.
	/// </summary>
	void EnterBattleZoneFunc()
	{
		if(_triggered)
		{
			return;
		}

		_triggered = true;
		if(_getNumCondition !=  null)
		{
			_amount = _getNumCondition.GetInt();
		}
		// When the condition gives 0, nothing changes, but _triggered is already set, so this
		// entry is used up all the same.
		if(_getNumCondition != null && _amount == 0)
		{
			return;
		}
		if(!_isValidDelegate())
		{
			return;
		}

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);
		var tempPuzzleGemIndex = puzzleGemIndex.ToArray();
        List<int>[] eachPriority = new List<int>[6];
        for (int i = 0; i < 6; i++)
        {
            eachPriority[i] = new List<int>();
        }
        List<int> eligibleGem = new List<int>();
		// With no condition, an _amount of 0 means: pick as many gems as there are cells already
		// holding _toElement. For example, 4 such cells give _amount 4. In every other case
		// originalAmount starts nonzero.
		int originalAmount = _amount;
        for (int i = 0; i < tempPuzzleGemIndex.Length; i++)
        {
			int dummy = System.Array.IndexOf(_element, Puzzle.instance.puzzleGems[tempPuzzleGemIndex[i]].element);
			if (dummy != -1)
			{
			    // A gem is placed in the priority group given by the slot where its element
			    // appears in _element.
			    eachPriority[_order[dummy]].Add(tempPuzzleGemIndex[i]);
			}
			if (_amount == 0 && Puzzle.instance.puzzleGems[tempPuzzleGemIndex[i]].element == _toElement)
			{
				originalAmount++;
			}
		}
		if (_amount == 0)
		{
			_amount = originalAmount;
			originalAmount = 0;
		}
		//from highWeight to lowWeight, copy the index until exceeds the count
		for (int i = 5; i >= 0; i--)
        {
			if (eligibleGem.Count == _amount)
			{
			    break;
			}
		    if (eachPriority[i].Count == 0)
		    {
		        continue;
		    }
			// Asks for only the number still needed. For example, with _amount 5 and 3 gems
			// already chosen, 2 are requested from this group.
			int count = _amount - eligibleGem.Count;
		    int[] randomChosen = RandLib.Shuffle(eachPriority[i], count, 4);
			for (int j = 0; j < randomChosen.Length; j++)
			{
				eligibleGem.Add(randomChosen[j]);
				// Removing the cell from the shared list keeps later instances on the same entry
				// from picking it.
				puzzleGemIndex.Remove(randomChosen[j]);
			}
			
		}
		// originalAmount is 0 only in count mode, so this puts _amount back to 0, the value that
		// marks that mode.
		if (originalAmount == 0)
		{
			_amount = 0;
		}
		Puzzle.SkillChangeNotHide(eligibleGem.ToArray());

        //Now get that eligibleGem and change their element
        Puzzle.SkillChangeElement(
			eligibleGem.ToArray(),
			_toElement,
			_changeLv2,
			eligibleGem.Count,
			4, true, true, _race, false);
		RestoreGameplay.SaveGame();
	}
	
	/// <summary>
	/// Writes a single slot, the _triggered flag, which Load reads back from the same position.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _triggered?1:0;
	}
	
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_triggered = saveArray[saveArrayCounter++] ==  1?true:false;
	}
}
