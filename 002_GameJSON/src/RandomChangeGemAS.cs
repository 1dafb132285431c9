/*
 * Changes up to a set number of board gems to target elements, taking gems from the
 * lowest-numbered priority pools first. Counters and flags are held in MIntParam and MBoolParam
 * wrappers and read through properties. CheckCanUse checks an optional condition and then whether
 * any gem would change race, element or level. Activate may replace the maximum from
 * _overrideMaxNumChangeGem and rebuilds the priority table for type 1. It then fills finalPool in
 * RandomizeWithPriority, changes each chosen gem through Puzzle.SkillChangeElement and saves.
 */
using OBDEZA;
using System.Collections.Generic;

public class RandomChangeGemAS : ChangeGemElementActiveSkillParent {
	MIntParam _eround = new MIntParam();
	int round { get { return _eround.Value; } set { _eround.Value = value; } }
	
	MIntParam _e_maxNumChangeGem = new MIntParam();
	int _maxNumChangeGem { get { return _e_maxNumChangeGem.Value; } set { _e_maxNumChangeGem.Value = value; } }

	private MIntParam _efinalPoolCounter = new MIntParam();
	int finalPoolCounter { get { return _efinalPoolCounter.Value; } set { _efinalPoolCounter.Value = value; } }

	private MIntParam _e_type = new MIntParam();
	int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

	private MBoolParam _e_toLv2 = new MBoolParam(false);
	bool _toLv2 { get { return _e_toLv2.Value; } set { _e_toLv2.Value = value; } }

	/// <summary>
	/// Indexed by gem element; each value is the priority pool that element's gems go into.
	/// </summary>
	private MIntArray _priorityRemoveThisElement;
	private int[] _changeToThisElement;
	MIntArray[] PriorityPool;
	MIntArray eachPoolCounter;
	MIntArray finalPool;

	FloatInterface _overrideMaxNumChangeGem;
	SkillCondition _checkCanUseSkillCondition;

	int _toRace = 0;
	public RandomChangeGemAS(int[] priorityRemoveThisElement, int changeToThisElement, int maxNumChangeGem, bool toLv2, int toRace = 0, FloatInterface overrideMaxNumChangeGem = null, SkillCondition checkCanUseSkillCondition = null, int type = 0)
	{
		this._priorityRemoveThisElement = MIntArray.ConvertFromIntArray(priorityRemoveThisElement);
		this._changeToThisElement = new []{changeToThisElement};
		this._maxNumChangeGem = maxNumChangeGem;
		this._toLv2 = toLv2;
		this._toRace = toRace;
		this._overrideMaxNumChangeGem = overrideMaxNumChangeGem;
		this._checkCanUseSkillCondition = checkCanUseSkillCondition;
		this._type = type;
	}
	
	public RandomChangeGemAS(int[] priorityRemoveThisElement, int[] changeToThisElement, int maxNumChangeGem, bool toLv2, int toRace = 0, FloatInterface overrideMaxNumChangeGem = null, SkillCondition checkCanUseSkillCondition = null, int type = 0)
	{
		this._priorityRemoveThisElement = MIntArray.ConvertFromIntArray(priorityRemoveThisElement);
		this._changeToThisElement = changeToThisElement;
		this._maxNumChangeGem = maxNumChangeGem;
		this._toLv2 = toLv2;
		this._toRace = toRace;
		this._overrideMaxNumChangeGem = overrideMaxNumChangeGem;
		this._checkCanUseSkillCondition = checkCanUseSkillCondition;
		this._type = type;
	}

	public override bool CheckCanUse()
    {
		if(_checkCanUseSkillCondition != null)
		{
			_checkCanUseSkillCondition.Activate(_defaultPlayerMonsterInstance);
			if(!_checkCanUseSkillCondition.IsValid())
			{
				return false;
			}			
		}

		return _CheckCanUse(gem=>
		{
			if(_toRace != 0 && !gem.HaveStatus<RaceGemStatus>())
			{
				return true;
			}
			
			if(gem.HaveStatus<RaceGemStatus>() && gem.GetStatus<RaceGemStatus>().GetRace() != _toRace && _toRace != 0)
			{
				return true;
			}

			// A 0 in the target list means a gem keeps its element, so the element test is
			// skipped.
			if(!_changeToThisElement.Contains(0) && !_changeToThisElement.Contains(gem.element))
			{
				return true;
			}
			
			if(gem.gemLv == 1 && _toLv2)
			{
				return true;
			}

			return false;
		});
    }
    
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
		if(_overrideMaxNumChangeGem != null)
		{
			_overrideMaxNumChangeGem.Activate(null);
			_maxNumChangeGem = (int)_overrideMaxNumChangeGem.Value;
		}

		switch(_type)
		{
			case 1:
			{
				// Type 1 puts element 0 in pool 0 and every other element in pool 1. Team elements
				// move to pool 2, and the caster's element and element 6 move to pool 3. Team
				// elements 2 and 4 with caster element 2 give 0,1,3,1,2,1,3.
				_priorityRemoveThisElement = MIntArray.ConvertFromIntArray(new int[]{0,1,1,1,1,1,1});
				List<int> checker = new List<int>();
				for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
				{
					int tempElement = Labyrinth.LevelPlayerMonster[i].mData.mElement;
					if(!checker.Contains(tempElement))
					{
						checker.Add(tempElement);
					}
				}
				
				checker.ForEach(m => 
				{
					_priorityRemoveThisElement[m] = 2;
				});
				_priorityRemoveThisElement[playerMonster.mData.mElement] = 3;
				_priorityRemoveThisElement[6] = 3;
			}
			break;
		}

		RandomizeWithPriority();
                
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));

		// Targets are handed out in blocks of getMax gems: 6 gems and targets 1,2 give getMax 3,
		// so gems 0-2 get 1 and gems 3-5 get 2. With fewer gems than targets, getMax is 1 and each
		// gem takes the next target.
		int getMax = UnityEngine.Mathf.Max(1, finalPool.Length / _changeToThisElement.Length);
            
		for (int i = 0; i < finalPool.Length; i++)
		{
			int toIndex = (Puzzle.vertLineCount > 5) ? finalPool[i] + 18 : finalPool[i];
			int toElementIndex =  i / getMax % _changeToThisElement.Length;
			int toElement;
			// A target of 0 reuses the gem's current element.
			if(_changeToThisElement[toElementIndex] == 0)
			{
				toElement = Puzzle.protectedInstance.puzzleGems[toIndex].element;
			}
			else
			{
				toElement = _changeToThisElement[toElementIndex];
			}

			Puzzle.SkillChangeElement(new int[] { toIndex }, toElement, _toLv2, 1, 4, true, true, _toRace);
		}

		RestoreGameplay.SaveGame();
	}
  
	private void RandomizeWithPriority()
	{
		// There is one pool per priority value 0 to 6, each holding up to the board's 30 cells;
		// eachPoolCounter tracks how many are filled.
		PriorityPool = new MIntArray[7]{
			new MIntArray(30), //30 for guaranteeing that none will be out of index
			new MIntArray(30), 
			new MIntArray(30), 
			new MIntArray(30), 
			new MIntArray(30), 
			new MIntArray(30),
			new MIntArray(30)};
        
		eachPoolCounter = MIntArray.ConvertFromIntArray(new int[7]);

		finalPool = MIntArray.ConvertFromIntArray(new int[30] );
		finalPoolCounter = 0;

		round = _maxNumChangeGem;
		for (int i = 0; i < 30; i++)
		{
			// Each cell is appended to the pool named by its element's priority; with the type 1
			// table, a gem of element 4 goes to pool 2.
			PriorityPool[_priorityRemoveThisElement[Puzzle.protectedInstance.puzzleGems[i].element]]
			[eachPoolCounter[_priorityRemoveThisElement[Puzzle.protectedInstance.puzzleGems[i].element]]] = i;
			eachPoolCounter[_priorityRemoveThisElement[Puzzle.protectedInstance.puzzleGems[i].element]] ++;
			finalPool[i] = -1;
		}

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement));
		
		List<MIntParam> tempList = new List<MIntParam>(_priorityRemoveThisElement.exportMIntParamArray());
		// After sorting, positions are taken as pool numbers from 1 upward; every pool holding
		// gems is used. Lower pools fill the quota first.
		tempList.Sort();
		// Pool 0 is never taken. A pool is shuffled only while quota remains, then its gems are
		// appended until round hits 0. With a maximum of 5 and pools of 3 and 4, all 3 come from
		// the first and 2 from the second.
		for (int i = 1; i < tempList.Count; i++)
		{
			if (tempList[i].Value > 0 || eachPoolCounter[i] > 0)
			{

				if (round > 0)
				{
					MIntArray tempArray = RandLib.Shuffle( PriorityPool[i] , eachPoolCounter[i] , eachPoolCounter[i] , 4);
                    
					for (int j = 0; j < tempArray.Length; j++)
					{
						PriorityPool[i][j] = tempArray[j];
					}
				}

				for (int j = 0; j < eachPoolCounter[i]; j++)
				{
					if (round > 0)
					{
						finalPool[finalPoolCounter] = PriorityPool[i][j];
						finalPoolCounter++;
						round--;
					}
					else
					{
						break;
					}
				}
            }
        }
                
        // Counts the entries before the first unused -1 slot, so 5 chosen gems give 5.
        int tempIntCounter = 0;
        
		for (int i = 0; i < finalPool.Length; i++)
        {
            tempIntCounter++;
			if (finalPool[i] == -1)
            {
                tempIntCounter--;
                break;
            }
        }

        round = UnityEngine.Mathf.Min(_maxNumChangeGem, tempIntCounter);

        // finalPool is cut to its first round entries and intersected with GetPuzzleGemIndex(), so
        // only cells in that set are changed.
        finalPool = ArraySetLib.Intersection(GetPuzzleGemIndex(), ArrayLib.RemoveRange(finalPool, round, -1));
	}
}
