/*
 * Skill conditions that decide whether a skill's effect applies. They work from gems eaten in a
 * round, from team make-up, from the team's total recovery and from player HP. SC_NumGemAte and
 * SC_NumGemAteCombo count gems through events they subscribe to in _Activate and unsubscribe from
 * in _DeActivate. The team and HP checks read Labyrinth.LevelPlayerMonster or PlayerData each time
 * IsValid runs. SC_HPLessThanPercentageAtActivate is the exception: it fixes its result once, at
 * activation. SC_Multi joins child conditions with AND or OR and passes activation, save and load
 * on to each child in array order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class SC_NumGemAte : SkillCondition
{
	/// <summary>
	/// Gem-count threshold, compared with the counts in _numEatenThisRound. In dynamic mode
	/// FingerUpEvent overwrites it on every finger lift.
	/// </summary>
	private int _num;

	private readonly bool _countDropCombo;
	/// <summary>
	/// One counter per entry of _element, at the same index; slot 0 also gets gems that match no
	/// listed element. All counters are zeroed on activation, deactivation and each round end.
	/// </summary>
	private OBDEZA.MIntArray _numEatenThisRound;

	/// <summary>
	/// True from round end until the first new gem moves down. Only combos eaten while it is true
	/// are counted, unless _countDropCombo is set.
	/// </summary>
	private bool duringFirstDetect;

	/// <summary>
	/// Round result saved for wave changes: 0 means none saved, 1 valid, 2 invalid. While it is
	/// non-zero, IsValid returns the saved result instead of the live counts.
	/// </summary>
	private int _validSavedForWaveChange;

	private readonly bool _isAboveValid;
	private readonly OBDEZA.MIntArray _element;
	private readonly bool _needLv2;
	private readonly bool _reversed;
	/// <summary>
	/// When set, the counters are summed before comparing; otherwise any single element's counter
	/// may meet the range on its own.
	/// </summary>
	private bool _combineAllElementNum;
	private int _maxNum;
	private bool _needHasRaceGem;
	/// <summary>
	/// Once set, it stays set across reactivations, so later activations keep recounting the board
	/// on finger up even though _num has already been replaced.
	/// </summary>
	private bool _dynamicNum;

	public SC_NumGemAte(
		int num,
		bool countDropCombo = false,
		bool isAboveValid = true,
		int element = -1,
		bool displayHint = false,
		int hintType = 0,
		bool isCountForCoopMode = false,
		bool needLv2 = false,
		bool reversed = false,
		bool combineAllElementNum = false,
		int maxNum = int.MaxValue,
		bool needHasRaceGem = false)
	{
		_maxNum = maxNum;
		_needLv2 = needLv2;
		_num = num;
		_countDropCombo = countDropCombo;
		_isAboveValid = isAboveValid;
		// A single element becomes a one-entry array; -1 counts any element, and -99 is replaced
		// by the owning monster's element in _Activate.
		_element = new OBDEZA.MIntArray(new []{element});
		_numEatenThisRound = new OBDEZA.MIntArray(_element.Count);
		_displayPlayerFaceHint = displayHint;
		_hintType = hintType;
		_isCountForCoopMode = isCountForCoopMode;
		_reversed = reversed;
		_combineAllElementNum = combineAllElementNum;
		_needHasRaceGem = needHasRaceGem;

		_validSavedForWaveChange = 0;
	}

	public SC_NumGemAte(
		int num,
		bool countDropCombo = false,
		bool isAboveValid = true,
		int[] element = null,
		bool displayHint = false,
		int hintType = 0,
		bool isCountForCoopMode = false,
		bool needLv2 = false,
		bool reversed = false,
		bool combineAllElementNum = false,
		int maxNum = int.MaxValue,
		bool needHasRaceGem = false)
	{
		_maxNum = maxNum;
		_needLv2 = needLv2;
		_num = num;
		_countDropCombo = countDropCombo;
		_isAboveValid = isAboveValid;
		// A null array is treated like the single-element form with -1, meaning any element.
		if (element == null){
			_element = new OBDEZA.MIntArray(new int[]{-1});
		}
		else{
			_element = new OBDEZA.MIntArray(element);
		}
		_numEatenThisRound = new OBDEZA.MIntArray(_element.Count);
		_displayPlayerFaceHint = displayHint;
		_hintType = hintType;
		_isCountForCoopMode = isCountForCoopMode;
		_reversed = reversed;
		_combineAllElementNum = combineAllElementNum;
		_needHasRaceGem = needHasRaceGem;

		_validSavedForWaveChange = 0;
	}

	/// <summary>
	/// The _reversed flag inverts every live outcome. A saved result already went through IsValid,
	/// so it is returned as it is.
	/// </summary>
	public override bool IsValid()
	{
		if (_validSavedForWaveChange != 0){
			return _validSavedForWaveChange == 1 ? true : false;
		}
		else
		{
			if (_isAboveValid){
				// Example: _num 3, _maxNum 6, counters {2,4}. Per element, 4 is in [3,6), so the
				// check passes. Combined, the sum 6 is not below 6, so it fails.
				var localCountInRange = _combineAllElementNum
					? _numEatenThisRound.ToIntArray().Sum() >= _num &&
					  _numEatenThisRound.ToIntArray().Sum() < _maxNum
					: _numEatenThisRound.ToIntArray().Any(n => n >= _num && n < _maxNum);

				// Local counts decide only when this condition does not count for coop, or when
				// the game is not in coop mode.
				if ((!_isCountForCoopMode || !Game.runtimeData.isCoopMode) && localCountInRange)
				{
					return _reversed ? false : true;
				}
				// In coop mode with _isCountForCoopMode, CoopModeController is asked whether any
				// one player's amount matches for any listed element, at _num or above.
				if ( _isCountForCoopMode && 
					Game.runtimeData.isCoopMode && 
					(_element.ToIntArray()).Any(
						ele => 
						CoopModeController.instance.OnePlayerGemAmountMatch(ele, _num, getNumAsForCondition:false, isNormalGem:!_countDropCombo, isAboveValid:true)))
				{
					return _reversed ? false : true;
				}
				return _reversed ? true : false;
			}else{ //is including

				// Exact mode: the combined sum, or some single counter, must equal _num exactly.
				var localCountExact = _combineAllElementNum
					? _numEatenThisRound.ToIntArray().Sum() == _num
					: _numEatenThisRound.ToIntArray().Any(n => n == _num);

				if ((!_isCountForCoopMode || !Game.runtimeData.isCoopMode) && localCountExact ){
					return _reversed ? false : true;
				}


				// Coop exact match is only asked for a positive _num; the zero case is handled by
				// the next check, which inverts an "at least 1" query.
				if ( _isCountForCoopMode && _num>0 && Game.runtimeData.isCoopMode && 
					(_element.ToIntArray()).Any(
						ele =>
						CoopModeController.instance.OnePlayerGemAmountMatch(ele, _num, getNumAsForCondition:false, isNormalGem:!_countDropCombo, isAboveValid:false)) 
						)
				{
					return _reversed ? false : true;
				}
				// if _num == 0, valid only when no player has eaten any gem of the elements
				if ( _isCountForCoopMode && _num==0 && Game.runtimeData.isCoopMode && 
					!((_element.ToIntArray()).Any(
						ele =>
						CoopModeController.instance.OnePlayerGemAmountMatch(ele, 1, getNumAsForCondition:false, isNormalGem:!_countDropCombo, isAboveValid:true)) 
						))
				{
					return _reversed ? false : true;
				}
				return _reversed ? true : false;
			}
		}
	}

	/// <summary>
	/// A new move starts, so the saved round result no longer applies; it is cleared and the game
	/// is saved so the cleared value persists.
	/// </summary>
	private void StartMoveGemFunc()
	{
		if(_validSavedForWaveChange != 0){
			_validSavedForWaveChange = 0;
			RestoreGameplay.SaveGame(false);
		}
	}

	protected override void _Activate()
	{
		// All four handlers are paired with removals in _DeActivate. The fingerUpEvent handler is
		// added only in dynamic mode, but it is always removed.
		SkillInstance.startMoveGemEvent += StartMoveGemFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		// The -99 marker is resolved here and not in the constructor because playerMonsterInstance
		// is only used from activation onward.
		if (_element[0] == -99)
		{
			_element[0] = playerMonsterInstance.mData.mElement;
		}
		for (int i=0; i<_numEatenThisRound.Count; ++i)
		{
			_numEatenThisRound[i] = 0;
		}
		duringFirstDetect = true;
		_validSavedForWaveChange = 0;

		// _num equal to int.MaxValue without drop combos switches on dynamic mode: the threshold
		// then becomes the board's count of matching gems each time the finger lifts.
		if (_countDropCombo == false && (_num == int.MaxValue || _dynamicNum))
		{
			_dynamicNum = true;
			_num = int.MaxValue;
			SkillInstance.fingerUpEvent += FingerUpEvent;
		}


		if (_displayPlayerFaceHint) { InitFaceHintEvent(); }
	}

	protected override void _DeActivate()
	{
		SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.fingerUpEvent -= FingerUpEvent;
		for (int i=0; i<_numEatenThisRound.Count; ++i)
		{
			_numEatenThisRound[i] = 0;
		}
		if (_displayPlayerFaceHint) { RemoveFaceHintEvent();}

		_validSavedForWaveChange = 0;
	}


	private void EndWholeRoundFunc()
	{
		// The result is saved only if the player actually moved. It is computed before the
		// counters are zeroed below, since IsValid reads them.
		if(Puzzle.protectedData.haveMoved){
			_validSavedForWaveChange = IsValid() ? 1 : 2;
			RestoreGameplay.SaveGame(false);
		}

		for (int i=0; i<_numEatenThisRound.Count; ++i)
		{
			_numEatenThisRound[i] = 0;
		}

		duringFirstDetect = true;
	}


	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{


		bool running = false;
		// Counts combos during first detection always, and afterwards only when drop combos count.
		if (!duringFirstDetect && _countDropCombo || duringFirstDetect)
		{
			running = true;
		}

		if (running)
		{
			for(int i = 0 ; i <eatenGem.Length ; i++){
				// eatenGem is read up to its first null entry; entries after it are ignored.
				if(eatenGem[i] == null) break;
				bool countEle = true;
				if (_element[0] != -1)
				{
					// The filter uses the element of the whole combo, not of each gem. A listed
					// element is therefore required for every gem in this combo alike, while the
					// level and status checks below are per gem.
					countEle = (_element.IndexOf(element) != -1) == true ? countEle : false;
				}
				if (_needLv2)
				{
					countEle = ((eatenGem[i].gemLv == 2) == true) ? countEle : false;
				}

				if (_needHasRaceGem)
				{
					countEle = eatenGem[i].HaveStatus<RaceGemStatus>() == true ? countEle : false;
				}


				if (countEle)
				{
					// With the any-element marker, IndexOf usually returns -1 and the gem goes to
					// slot 0, so the single counter holds all elements.
					var index = _element.IndexOf(element);
					if (index != -1)
					{
						_numEatenThisRound[index]++;
					}else{
						_numEatenThisRound[0]++;
					}
				}
	
			}
		}
	}

	void FirstGemMoveDownFunc()
	{
		duringFirstDetect = false;
	}

	/// <summary>
	/// Recounts _num from the board. On a board with 5 vertical lines only the last 30 gems in
	/// allPuzzleGems are scanned; otherwise all of them are.
	/// </summary>
	void FingerUpEvent()
	{
		_num = 0;

		int firstElePuzzleIndex = 0;
		if (Puzzle.vertLineCount == 5)
		{
			firstElePuzzleIndex = Puzzle.allPuzzleGems.Length - 30;
		}

		for (int i = firstElePuzzleIndex; i < Puzzle.allPuzzleGems.Length; i++)
		{
			if (_element.IndexOf(Puzzle.allPuzzleGems[i].element) != -1)
			{
				_num ++;
			}
		}
		// No matching gems makes the threshold int.MaxValue, which a real per-round gem count
		// never reaches.
		if (_num == 0)
		{
			_num = int.MaxValue;
		}
	}

	/// <summary>
	/// Writes exactly one slot, the saved round result. Load reads one slot, so both must run at
	/// the same position in the shared array.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		if(saveArray != null){
			saveArray[saveArrayCounter++] = _validSavedForWaveChange;
		}
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		if(saveArray != null){
			_validSavedForWaveChange = saveArray[saveArrayCounter++];
		}
	}
}

public class SC_NumGemAteCombo : SkillCondition
{
	private int _num;

	private readonly bool _countDropCombo;
	/// <summary>
	/// Largest single combo size of a matching element seen since the last finger up; IsValid
	/// compares it with _num.
	/// </summary>
	private int _numEatenThisRound;

	private readonly bool _isAboveValid;
	private readonly int[] _element;

	private int _getIntMax;
	private int _getIntMultipler;

	/// <summary>
	/// Number of matching combos that met the size rule; GetInt scales it.
	/// </summary>
	private int _numComboEatenThisRound;

	public SC_NumGemAteCombo(int num, bool isAboveValid = true, int element = -1, bool displayHint = false, int hintType = 0, int getIntMax = 9999, int getIntMultipler = 1)
	{
		_getIntMultipler = getIntMultipler;
		_getIntMax = getIntMax;
		_num = num;
		_isAboveValid = isAboveValid;
		_element = new int[]{element};
		_displayPlayerFaceHint = displayHint;
		_hintType = hintType;
	}

	public SC_NumGemAteCombo(int num, bool isAboveValid, int[] element, bool displayHint = false, int hintType = 0, int getIntMax = 9999, int getIntMultipler = 1)
	{
		_getIntMultipler = getIntMultipler;
		_getIntMax = getIntMax;
		_num = num;
		_isAboveValid = isAboveValid;
		_element = element;
		_displayPlayerFaceHint = displayHint;
		_hintType = hintType;
	}

	/// <summary>
	/// Example: 3 qualifying combos with multiplier 2 give 6; with _getIntMax 5 the result is 5.
	/// </summary>
	public override int GetInt()
	{
		return Mathf.Clamp(_numComboEatenThisRound * _getIntMultipler, 0, _getIntMax);
	}

	public override bool IsValid()
	{
		if (_isAboveValid)
		{
			if (_numEatenThisRound >= _num)
			{
				return true;
			}
			else{
				return false;
			}
		}
		else{

			if (_numEatenThisRound == _num)
			{
				return true;
			}else{
				return false;
			}
		}
	}

	protected override void _Activate()
	{
		// The reset handler runs on finger lift, so both counters cover combos from the last lift
		// onward.
		SkillInstance.fingerUpEvent += EndWholeRoundFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		_numComboEatenThisRound = 0;
		_numEatenThisRound = 0;

		if (_displayPlayerFaceHint) { InitFaceHintEvent(); }
	}

	protected override void _DeActivate()
	{
		SkillInstance.fingerUpEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		if (_displayPlayerFaceHint) { RemoveFaceHintEvent();}
	}

	void EndWholeRoundFunc()
	{
		_numEatenThisRound = 0;
		_numComboEatenThisRound = 0;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// A null array, or -1 in the first slot, accepts every element.
		if (_element == null || _element[0] == -1 || _element.Contains(element) == true)
		{
			if (_isAboveValid && numEaten >= _num)
			{
				_numComboEatenThisRound ++;
			}
			else if (numEaten == _num)
			{
				_numComboEatenThisRound++;
			}

			// Keeps the maximum, so a later smaller combo cannot lower an earlier qualifying size.
			if (numEaten > _numEatenThisRound){ _numEatenThisRound = numEaten; }
		}
	}
}

public class SC_TeamOnlyHaveElement : SkillCondition
{
	private readonly int[] _element;
	private readonly bool _needAllElements;
	private bool _isReverse;
	public SC_TeamOnlyHaveElement(int[] element, bool needAllElements = false,bool isReverse = false)
	{
		_element = element;
		_needAllElements = needAllElements;
		_isReverse = isReverse;
	}

	public override bool IsValid()
	{
		if (_needAllElements)
		{
			if (_element == null || _element.Length < 1)
			{
				return false;
			}

			// Indexed by element value, so element values must fall in 0 to 6.
			var elementCollected = new bool[7];
			var elementCollectedCount = 0;

			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++)
			{
				var monsterElement = Labyrinth.LevelPlayerMonster[i].mData.mElement;

				if (_element.Contains(monsterElement))
				{
					if (!elementCollected[monsterElement])
					{
						elementCollected[monsterElement] = true;
						elementCollectedCount++;
					}
				}
				else
				{
					// With needAllElements, any member outside the list decides the result at
					// once.
					return _isReverse ? true : false;
				}
			}

			// Passes when every listed element was seen at least once. A duplicate in _element
			// keeps the distinct count below Length. An empty team gives 0, so it fails, or passes
			// when reversed.
			return _isReverse ? (elementCollectedCount != _element.Length) : (elementCollectedCount == _element.Length);
		}
		else
		{
			// Without needAllElements, each member only has to satisfy IsElement; an empty team
			// passes, or fails when reversed.
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
				if (Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element) == false)
				{
					return _isReverse ? true : false;
				}
			}
			return _isReverse ? false : true;
		}
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}


public class SC_TeamElementAmount : SkillCondition
{
	private int _requireAmount;
	private HashSet<int> teamElement;
	private bool _isReverse;
	public SC_TeamElementAmount(int requireAmount, bool isReverse =false)
	{
		_requireAmount = requireAmount;
		_isReverse = isReverse;
	}

	public override bool IsValid()
	{
		// Rebuilt on every call, so it always reflects the current team; null members are skipped.
		teamElement	= new HashSet<int>();
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++)
		{
			if(Labyrinth.LevelPlayerMonster[i] != null){
				teamElement.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
			}
		}

		// Example: team elements {1,1,3} give 2 distinct. With _requireAmount 3 the result is
		// false, or true when reversed.
		return _isReverse ? (teamElement.Count < _requireAmount) : (teamElement.Count >= _requireAmount);
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}


public class SC_TeamOnlyHaveElementAndRace : SkillCondition
{
	private readonly int[] _element;
	private readonly int[] _race;
	private readonly bool _needAll;

	public SC_TeamOnlyHaveElementAndRace(int[] element, int[] race, bool needAll = false)
	{
		_element = element;
		_race = race;
		_needAll = needAll;
	}

	public override bool IsValid()
	{
		if (_needAll)
		{
			if (_element == null || _element.Length < 1 || _race == null || _race.Length < 1)
			{
				return false;
			}

			// Element values must fall in 0 to 6 and race values in 0 to 10, since they index
			// these arrays.
			var elementCollected = new bool[7];
			var raceCollected = new bool[11];

			var elementCollectedCount = 0;
			var raceCollectedCount = 0;

			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++)
			{
				var monsterElement = Labyrinth.LevelPlayerMonster[i].mData.mElement;
				var monsterRace = Labyrinth.LevelPlayerMonster[i].mData.race;

				if (_element.Contains(monsterElement))
				{
					if (!elementCollected[monsterElement])
					{
						elementCollected[monsterElement] = true;
						elementCollectedCount++;
					}
				}
				else
				{
					return false;
				}

				if (_race.Contains(monsterRace))
				{
					if (!raceCollected[monsterRace])
					{
						raceCollected[monsterRace] = true;
						raceCollectedCount++;
					}
				}
				else
				{
					return false;
				}
			}

			// Every listed element and every listed race must each appear on at least one member;
			// an empty team fails.
			return (elementCollectedCount == _element.Length && raceCollectedCount == _race.Length);
		}
		else
		{
			// Without needAll, each member must pass both IsElement and IsRace; an empty team
			// passes.
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
				if (Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element) == false || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) == false)
				{
					return false;
				}
			}
			return true;
		}
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}

public class SC_TeamTotalRare : SkillCondition
{
	private readonly int _targetRare;
	private readonly bool _isAboveOK;
	private readonly bool _isReverse;

	private readonly bool _countHelper;

	public SC_TeamTotalRare(int targetRare,bool countHelper, bool isAboveOK = true,bool isReverse = false)
	{
		_targetRare = targetRare;
		_isAboveOK = isAboveOK;
		_isReverse = isReverse;
		_countHelper = countHelper;
	}

	public override bool IsValid()
	{
		var totalRare = 0;
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
			// Helpers add their star only when _countHelper is set.
			if(!_countHelper && Labyrinth.LevelPlayerMonster[i]._team==5){
				// Members with _team 5 add nothing unless _countHelper is set.
				continue;
			}else
				totalRare += Labyrinth.LevelPlayerMonster[i].mData.mData.star;
		}
		var valid = false;
		if (_isReverse)
		{
			// Reversed with _isAboveOK checks for at most the target; exact mode checks equality
			// whether reversed or not. Example: stars 5+5+4=14 with target 15 passes only
			// reversed.
			valid = _isAboveOK ? totalRare <= _targetRare : totalRare == _targetRare;
		}
		else
		{

			valid = _isAboveOK ? totalRare >= _targetRare : totalRare == _targetRare;
		}

		return valid;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}

public class SC_TeamHaveRare : SkillCondition
{
	private readonly int[] _targetRare;
	private readonly bool _isNeedAllRare;
	private readonly bool _isWholeTeamSameRare;
	private readonly bool _countHelper;
	public SC_TeamHaveRare(int[] targetRare,bool countHelper, bool isNeedAllRare = true, bool isWholeTeamSameRare = false)
	{
		_targetRare = targetRare;
		_isNeedAllRare = isNeedAllRare;
		_isWholeTeamSameRare = isWholeTeamSameRare;
		_countHelper = countHelper;
	}

	public override bool IsValid()
	{
		HashSet<int> containedRare = new HashSet<int>();
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Whole-team mode: every member's star must equal the first target; an empty team
			// passes.
			if (!_isNeedAllRare&& _isWholeTeamSameRare)
			{
				if(Labyrinth.LevelPlayerMonster[i].mData.mData.star != _targetRare[0])
				{
					return false;
				}
			} 
			else if (_isNeedAllRare)
			{
				containedRare.Add(Labyrinth.LevelPlayerMonster[i].mData.mData.star);
			}
			else
			{
				// Any-match mode returns on the first member whose star is listed.
				if(System.Array.IndexOf(_targetRare, Labyrinth.LevelPlayerMonster[i].mData.mData.star) != -1)
					return true;
			}
		}
		if (_isNeedAllRare)
		{
			// Need-all mode: example targets {4,5} with team stars {4,4,6} fail because 5 is
			// missing.
			for (int i = 0; i < _targetRare.Length; i++)
			{
				if (!containedRare.Contains(_targetRare[i]))
				{
					return false;
				}
			}
		}
		// Any-match mode reaching here found no match.
		if (!_isNeedAllRare && !_isWholeTeamSameRare)
		{
			return false;
		}
		// An empty team passes in the whole-team and need-all modes.
		return true;
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}

public class SC_TeamOnlyHaveRaceAndElement : SkillCondition
{
	readonly int[] _race;
	readonly int[] _element;

	public SC_TeamOnlyHaveRaceAndElement(int[] race, int[] element)
	{
		_race = race;
		_element = element;
	}

	public override bool IsValid()
	{
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
			// Each member's race and element must both be in the lists; an empty team passes.
			if (System.Array.IndexOf(_race, Labyrinth.LevelPlayerMonster[i].mData.race) == -1  || System.Array.IndexOf(_element, Labyrinth.LevelPlayerMonster[i].mData.mElement) == -1) 
			{
				return false;
			}
		}
		return true;
	}

	public override int GetInt()
	{
		// Exposes the same check as 1 or 0 for callers that read an integer.
		if (IsValid()) { return 1; } else { return 0;} 
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
		// Clears this monster's face hint on deactivation, though _Activate sets none up.
		SkillInstance.UnDisplayPlayerFaceHint(playerMonsterInstance, null);
	}
}

public class SC_NumOfRace : SkillCondition
{
	readonly int[] _race;
	readonly int _numRequired;
	readonly bool _countSameRace;
	readonly bool _exactNumRequired;
	readonly bool _isReverse;

	public SC_NumOfRace(int[] race, int numRequired, bool countSameRace = true, bool exactNumRequired = false, bool isReverse = false)
	{
		_race = race;
		if (_race == null)
		{
			// A null race list is replaced with all races from SkillInstance.
			_race = SkillInstance.GetAllRaceInIntArray(null, true);
		}
		_numRequired = numRequired;
		_countSameRace = countSameRace;
		_exactNumRequired = exactNumRequired;
		_isReverse = isReverse;
	}

	public override bool IsValid()
	{
		var numRaceFound = 0;
		if (_countSameRace == true)
		{
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
				if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)){
					numRaceFound ++;
				}
			}		
		}
		else
		{
			// Distinct-race mode marks races by value, so race values must fall in 0 to 10; index
			// 0 is never counted in the loop below.
			var containedRace = new bool[11];
			for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
				if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)){
					containedRace[Labyrinth.LevelPlayerMonster[i].mData.race] = true;
				}
			}
			for (int i = 1; i < 11; i++)
			{
				if (containedRace[i])
				{
					numRaceFound++;
				}
			}
		}

		if (_isReverse){
			// Reversed means at most _numRequired, unless an exact count is required. Example: 3
			// races found with _numRequired 2 passes only when not reversed and not exact.
			return _exactNumRequired ? numRaceFound == _numRequired : numRaceFound <= _numRequired;
		}else{
			return _exactNumRequired ? numRaceFound == _numRequired : numRaceFound >= _numRequired;
		}
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}
}

public class SC_Multi : SkillCondition
{
	private SkillCondition[] _sc;
	private readonly bool _useAnd;
	private readonly bool _reversed;

	public SC_Multi(SkillCondition sc1, SkillCondition sc2, bool useAnd = true, bool displayHint = false, bool reversed = false)
	{
		_sc = new SkillCondition[]{ sc1 ,sc2};
		_useAnd = useAnd;
		_displayPlayerFaceHint = displayHint;
		_reversed = reversed;
	}

	public SC_Multi(SkillCondition[] sc, bool useAnd = true, bool displayHint = false,bool reversed = false)
	{
		_sc = sc;
		_useAnd = useAnd;
		_displayPlayerFaceHint = displayHint;
		_reversed = reversed;
	}

	public override bool IsValid()
	{
		if(_useAnd)
		{
			// Reversed AND is true only when every child is invalid; an empty array gives true.
			for(int i = 0 ; i < _sc.Length ; i++)
			{
				if (_reversed)
				{
					if(_sc[i].IsValid() == true){
						return false;
					}
				}else
					if(_sc[i].IsValid() == false){
						return false;
					}
			}

			return true;
		}else{
			// Reversed OR is true when any child is invalid; an empty array gives false.
			for(int i = 0 ; i < _sc.Length ; i++)
			{
				if (_reversed)
				{
					if (!_sc[i].IsValid())
					{
						return true;
					}	
				}
				else
				{
					if (_sc[i].IsValid())
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	protected override void _Activate()
	{
		for(int i = 0 ; i < _sc.Length ; i++){
			// Children are activated with this condition's monster, so their event handlers run
			// alongside this one's.
			_sc[i].Activate(playerMonsterInstance);
		}

		if (_displayPlayerFaceHint) { InitFaceHintEvent(); }
	}

	protected override void _DeActivate()
	{
		for(int i = 0 ; i < _sc.Length ; i++)
		{
			_sc[i].DeActivate();
		}
		if (_displayPlayerFaceHint) { RemoveFaceHintEvent();}
	}
		
	/// <summary>
	/// Replacing the children after activation leaves the old ones subscribed, and it changes the
	/// order of the save slots.
	/// </summary>
	public void SetSkillCondition(SkillCondition[] value){
		_sc = value;
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Each child writes its own slots in array order; Load must see the same children in the
		// same order to read them back.
		for(int i = 0 ; i < _sc.Length ; i++){
			_sc[i].Save(saveArray, ref saveArrayCounter);
		}
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		for(int i = 0 ; i < _sc.Length ; i++){
			_sc[i].Load(saveArray, ref saveArrayCounter);
		}
	}
}


public class SC_NumTeamMember : SkillCondition
{
	int[] _num;
	bool _mustIncludeLeader;
	bool _mustIncludeHelper;

	public SC_NumTeamMember(int[] canActiveNum, bool mustIncludeLeader = false, bool mustIncludeHelper = false)
	{
		_num = canActiveNum;
		_mustIncludeLeader = mustIncludeLeader;
		_mustIncludeHelper = mustIncludeHelper;
	}

	public override bool IsValid()
	{
		// Leader and helper must exist when required. Then the team's member count must be one of
		// the allowed numbers.
		if (_mustIncludeLeader && Labyrinth.playerLeader == null){
			return false;
		}

		if (_mustIncludeHelper && Labyrinth.playerHelper == null){
			return false;
		}

		if (System.Array.IndexOf(_num, Labyrinth.LevelPlayerMonster.Count) == -1){
			return false;
		}

		return true;
	}

	protected override void _Activate()
	{
	}
	protected override void _DeActivate()
	{
	}
}

public class SC_Recover : SkillCondition
{
	readonly bool _isLessThan;
	readonly bool _isInclusive;
	readonly float _requiredValue;
	public SC_Recover(float requiredValue, bool isInclusive, bool isLessThan)
	{
		_requiredValue = requiredValue;
		_isInclusive = isInclusive;
		_isLessThan = isLessThan;
	}
	public override bool IsValid()
	{
		float totalRecover = 0;
		// Null members add no recovery. The total is compared with _requiredValue, strictly or
		// inclusively.
		for(int i = 0 ; i < Labyrinth.LevelPlayerMonster.Count ; i++){
			if(Labyrinth.LevelPlayerMonster[i] != null){
				totalRecover += Labyrinth.LevelPlayerMonster[i].mData.mRecover;
			}
		}

		if (_isLessThan)
		{
			return _isInclusive ? totalRecover <= _requiredValue : totalRecover < _requiredValue;
		}else{
			return _isInclusive ? totalRecover >= _requiredValue : totalRecover > _requiredValue;
		}
	}
	protected override void _Activate()
	{
	}
	protected override void _DeActivate()
	{
	}
}


/// <summary>
/// If HP is less than a percentage at the time of skill activation
/// </summary>
public class SC_HPLessThanPercentageAtActivate : SkillCondition
{
	readonly float _percentage;
	readonly bool _includeEqual;
	bool _valid;
	public SC_HPLessThanPercentageAtActivate(float percentage, bool includeEqual = false)
	{
		_percentage = percentage;
		_includeEqual = includeEqual;
	}

	public override bool IsValid()
	{
		return _valid;
	}

	protected override  void _Activate()
	{
		// The HP ratio is read once here, so the result stays fixed until the condition is
		// activated again.
		if (_includeEqual)
		{
			_valid = PlayerData.mCurrentHP/PlayerData.mMaxHP <= _percentage;
		}
		else
		{
			_valid = PlayerData.mCurrentHP/PlayerData.mMaxHP < _percentage;
		}
	}
	protected override void _DeActivate()
	{
	}
}


/// <summary>
/// If current HP is less than a percentage
/// </summary>
public class SC_HPLessThanPercentage : SkillCondition
{
	readonly float _percentage;
	readonly bool _includeEqual;
	public SC_HPLessThanPercentage(float percentage, bool includeEqual = false)
	{
		_percentage = percentage;
		_includeEqual = includeEqual;
	}

	public override bool IsValid()
	{
		if (_includeEqual)
		{
			// Compared as mCurrentHP/mMaxHP, so _percentage must be on the same scale as that
			// quotient.
			return PlayerData.mCurrentHP/PlayerData.mMaxHP <= _percentage;
		}
		return PlayerData.mCurrentHP/PlayerData.mMaxHP < _percentage;
	}

	protected override  void _Activate()
	{
	}
	protected override void _DeActivate()
	{
	}
}


/// <summary>
/// If current HP is more than a percentage
/// </summary>
public class SC_HPHigherThanPercentage : SkillCondition
{
	readonly float _percentage;
	readonly bool _includeEqual;
	public SC_HPHigherThanPercentage(float percentage, bool includeEqual = false)
	{
		_percentage = percentage;
		_includeEqual = includeEqual;
	}

	public override bool IsValid()
	{
		if (_includeEqual)
		{
			return PlayerData.mCurrentHP/PlayerData.mMaxHP >= _percentage;
		}
		return PlayerData.mCurrentHP/PlayerData.mMaxHP > _percentage;
	}

	protected override  void _Activate()
	{
	}
	protected override void _DeActivate()
	{
	}
}
