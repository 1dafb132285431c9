/*
 * Runs two on/off skill families chosen by _type. Types 0 and 1 watch where the finger lands
 * before anything moves: a bottom-row corner sets _subType and shows a particle effect, and when
 * first detection finishes an ability outcome is picked from the subtype. Types 2 to 4 place
 * power-gem statuses up to _args[0], count how many combos erase, and at the start of the player
 * round choose an outcome from _args[1] or _args[2]. Every whole round ends by deactivating the
 * outcome; after a round with a move, power gems are topped up and the count reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillOutcomeOnOffAS : OnOffActiveSkill {
	
	GameObject [] _prefab;
	GameObject [] _gameObject;
	Material [] _material;
	OBDEZA.MFloatParam [] _args;
	OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
	int _type{
		get{
			return _e_type.Value;
		}
		set{
			_e_type.Value = value;
		}
	}
	OBDEZA.MIntParam _e_subType = new OBDEZA.MIntParam();
	int _subType{
		get{
			return _e_subType.Value;
		}
		set{
			_e_subType.Value = value;
		}
	}
	SkillOutcome _skillOutcome;
	/// <summary>
	/// This latches the subtype once a move starts before any block has moved; EndWholeRoundFunc
	/// clears it so the next round can record again.
	/// </summary>
	bool _recordedSubType;

	/// <summary>
	/// This template status is set only for types 2 to 4 and is null otherwise; GenPowerGem places
	/// clones of it.
	/// </summary>
	readonly GemStatus _gemStatus;

	OBDEZA.MIntParam _e_maxNumPowerGem = new OBDEZA.MIntParam();
	int _maxNumPowerGem{
		get{
			return _e_maxNumPowerGem.Value;
		}
		set{
			_e_maxNumPowerGem.Value = value;
		}
	}
	OBDEZA.MIntParam _e_erasedNumPowerGem = new OBDEZA.MIntParam();
	int _erasedNumPowerGem{
		get{
			return _e_erasedNumPowerGem.Value;
		}
		set{
			_e_erasedNumPowerGem.Value = value;
		}
	}

	/// <summary>
	/// Types 2 to 4 read _args[0] here and _args[1] and _args[2] later, so they need at least three
	/// args; types outside 0 to 4 leave the icon and group unset.
	/// </summary>
	public SkillOutcomeOnOffAS(int type, float[] args = null) : base(PlayerMonsterGetType.WHOLE_TEAM,null){
		_type = type;
		_args = ArrayLib.ToMHMFloatParamArray(args);
		activeSkillType = 1;
		
		switch(_type){
			case 0:
			case 1:{
				onIconIndex = IconIndex.ICON243;
			}
			break;
			case 2:
			case 3:
			case 4:{
				onIconIndex = IconIndex.ICON242;
			}
			break;
		}

		switch(_type){
			case 0:
			case 1:{
				onOffASGroup = OnOffActiveSkill.OnOffASGroup.StartMovePos;
			}
			break;
			case 2:
			case 3:
			case 4:{
				onOffASGroup = OnOffActiveSkill.OnOffASGroup.CollectGemPower;
				_gemStatus = new PowerGemStatus();
				// The cast truncates: an argument of 3.7 gives a maximum of 3 power gems.
				_maxNumPowerGem = (int)_args[0].Value;
			}
			break;
		}

		InitResources();
		// This handler is subscribed in the constructor rather than on switch-on, and
		// ExitGamePlayFunc removes it itself.
		SkillInstance.exitGameplayEvent += ExitGamePlayFunc;
	}

	public override bool CheckCanUse(){
		return true;
	}

	protected override void ActivateToOn(PlayerMonsterInstance playerMonster){
		SkillInstance.fingerDownEvent += FingerDownFunc;
		SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;
		SkillInstance.movingGemEvent += MovingGemFunc;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.finishFirstDetectionEvent += FinishFirstDetectionFunc;
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		switch(_type){
			case 2:
			case 3:
			case 4:{
				if(!RestoreGameplay.isRestoring){
					GenPowerGem();
				}
			}
			break;
		}
	}

	protected override void ActivateToOff(){
		SkillInstance.fingerDownEvent -= FingerDownFunc;
		SkillInstance.actualFingerUpEvent -= ActualFingerUpFunc;
		SkillInstance.movingGemEvent -= MovingGemFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.finishFirstDetectionEvent -= FinishFirstDetectionFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

		switch(_type){
			case 2:
			case 3:
			case 4:{
				RemoveAllPowerGem();
			}
			break;
		}
	}

	/// <summary>
	/// Types 0 and 1 create one hidden effect object per skill instance, reused for every touch and
	/// destroyed in ExitGamePlayFunc; type 0 loads two materials indexed by subtype, and type 1
	/// loads one.
	/// </summary>
	void InitResources(){
		switch(_type){
			case 0:
			case 1:{
				_prefab = new GameObject[1];
				_prefab[0] = Resources.Load("ActiveSkill/SOOnOff_StartMovePos_Effect") as GameObject;
				_gameObject = new GameObject[1];
				_gameObject[0] = Object.Instantiate(_prefab[0]) as GameObject;
				_gameObject[0].SetActive(false);
			}
			break;
		}

		switch(_type){
			case 0:{
				_material = new Material[2];
				_material[0] = Resources.Load("Material/MatICON098") as Material;
				_material[1] = Resources.Load("Material/MatICON027") as Material;
			}
			break;
			case 1:{
				_material = new Material[1];
				_material[0] = Resources.Load("Material/MatICON203") as Material;
			}
			break;
		}
	}

	void FingerDownFunc (int xIndex, int yIndex){
		switch(_type){
			case 0:
			case 1:{
				// While no block has moved, each touch before the latch overwrites _subType; -1
				// means the touch was not on a corner, so no effect is shown.
				if(_recordedSubType == false && Puzzle.instance.blockHaveMoved == false){
					_subType = GetSubType(xIndex, yIndex);
					if(_subType > -1){
						FingerDownAnimation(xIndex, yIndex);
					}
				}
			}
			break;
			case 2:
			case 3:
			case 4:{
				// The index is row-major over six columns, so x 2, y 3 gives 20. A touched power
				// gem's effect moves to the fake current gem until ActualFingerUpFunc moves every
				// power gem's effect back.
				PuzzleGem tempPG = Puzzle.protectedInstance.puzzleGems[(6 * yIndex) + xIndex];
				PowerGemStatus powerGemStatus = tempPG.GetStatus<PowerGemStatus>();

				if(powerGemStatus != null){
					powerGemStatus.ParentEffectToFakeCurrentGem();
				}
			}
			break;
		}
	}

	void FingerDownAnimation(int xIndex, int yIndex){
		Vector3 position = PuzzleGem.positions [((6 * yIndex) + xIndex)];

		switch(_type){
			case 0:{
				if(_subType == 0){
					//Set Material
					_gameObject[0].GetComponent<ParticleSystem>().GetComponent<Renderer>().material = _material[0];
				}else if(_subType == 1){
					//Set Material
					_gameObject[0].GetComponent<ParticleSystem>().GetComponent<Renderer>().material = _material[1];
				}
			}
			break;
			case 1:{
				//Set Material
				_gameObject[0].GetComponent<ParticleSystem>().GetComponent<Renderer>().material = _material[0];
			}
			break;
		}

		switch(_type){
			case 0:
			case 1:{
				_gameObject[0].transform.position = new Vector3(position.x, position.y, position.z - 18f);
				_gameObject[0].SetActive(true);	
			}
			break;
		}
	}

	void MovingGemFunc (int xIndex, int yIndex, ref bool instantStop){
		switch(_type){
			case 0:
			case 1:{
				// Only a move made before any block has moved latches the subtype; the effect is
				// hidden on every move.
				if(!Puzzle.instance.blockHaveMoved){
					_recordedSubType = true;
				}
				_gameObject[0].SetActive(false);
			}
			break;
		}
	}

	void ActualFingerUpFunc (int positionIndex){
		switch(_type){
			case 0:
			case 1:{
				_gameObject[0].SetActive(false);
			}
			break;
			case 2:
			case 3:
			case 4:{
				for(int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++){
					if(Puzzle.protectedInstance.puzzleGems[i].HaveStatus<PowerGemStatus>()){
						Puzzle.protectedInstance.puzzleGems[i].GetStatus<PowerGemStatus>().ParentEffectToMySelf();
					}
				}
			}
			break;
		}
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem [] eatenGem, ref float percent, ref float additonalPercentToMagnitude){
		switch(_type){
			case 2:
			case 3:
			case 4:{
				// This counts power gems among the first numEaten gems of each combo; the total
				// builds up across combos and is reset only in EndWholeRoundFunc.
				for(int i = 0; i < numEaten; i++){
					if(eatenGem[i].HaveStatus<PowerGemStatus>()){
						_erasedNumPowerGem++;
					}
				}
			}
			break;
		}
	}

	void FinishFirstDetectionFunc(){
		// For type 0, bottom-left (subtype 0) gives SO_IncreaseAbility arguments 1, 1.5, 1,
		// bottom-right (subtype 1) gives 1.5, 1, 1, and anything else gives 0.85, 0.85. For type
		// 1, either bottom corner gives 1.5, 1.5, and anything else gives 0.85, 0.85.
		switch(_type){
			case 0:{
				switch (_subType){
					case 0:{
						_skillOutcome = new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 1f, 1.5f, 1f);
					}
					break;
					case 1:{
						_skillOutcome = new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 1.5f, 1f, 1f);
					}
					break;
					default:{
						_skillOutcome = new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0.85f, 0.85f, 1f);
					}
					break;
				}
			}
			break;
			case 1:{
				switch(_subType){
					case 0:{
						_skillOutcome = new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 1.5f, 1.5f, 1f);
					}
					break;
					default:{
						_skillOutcome = new SO_IncreaseAbility (PlayerMonsterGetType.WHOLE_TEAM, null, 0.85f, 0.85f, 1f);
					}
					break;
				}
			}
			break;
		}

		if(_skillOutcome != null){
			_skillOutcome.Activate(null, _defaultPlayerMonsterInstance, false);
		}
	}
	
	void StartProcessPlayerRoundFunc(){
		switch(_type){
			case 2:
			case 3:
			case 4:{
				// Example: with a maximum of 3, erasing 3 or more picks the _args[1] boost.
				// Otherwise type 4 always gets the _args[2] boost, and so do types 2 and 3 in
				// co-op; outside co-op, types 2 and 3 get the damage-taken outcome, which differs
				// between them only in its last flag.
				if(_erasedNumPowerGem >= _maxNumPowerGem){
					_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _args[1].Value, 1f, 1f);
				}else if(_type == 2){
					if(Game.runtimeData.isCoopMode){
						_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _args[2].Value, 1f, 1f);
					}else{
						_skillOutcome = new SO_PlayerDamageTakenBeforeEndWholeRound(_args[2].Value, false, false, false);
					}
				}else if(_type == 4){
					_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _args[2].Value, 1f, 1f);
				}else{
					if(Game.runtimeData.isCoopMode){
						_skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.WHOLE_TEAM, null, _args[2].Value, 1f, 1f);
					}else{
						_skillOutcome = new SO_PlayerDamageTakenBeforeEndWholeRound(_args[2].Value, false, false, true);
					}
				}

				if(_skillOutcome != null){
					_skillOutcome.Activate(null, _defaultPlayerMonsterInstance, false);
				}
			}
			break;
		}
	}

	void EndWholeRoundFunc(){
		switch(_type){
			case 0:
			case 1:{
				_recordedSubType = false;
		 	}
		 	break;
		 	case 2:
		 	case 3:
		 	case 4:{
		 		// This runs only after a round with a move or a RestoreGameplay.reduceEnemyRound.
		 		// Gems are topped up only while HP exceeds 0.1, but the erased count is reset
		 		// either way.
		 		if(Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound){
					if(PlayerData.mCurrentHP > 0.1f){
						GenPowerGem();
					}
					_erasedNumPowerGem = 0;
				}
		 	}
		 	break;
		}

		// This runs for every type, so each outcome lasts one whole round and a new one is built
		// the next round.
		RemoveSkillOutcome();
	}

	/// <summary>
	/// It unsubscribes itself first, so it runs at most once per instance, and then destroys any
	/// effect objects that InitResources created.
	/// </summary>
	void ExitGamePlayFunc(ref bool skipEnd){
		SkillInstance.exitGameplayEvent -= ExitGamePlayFunc;
		if(_gameObject != null){
			for(int i=0; i < _gameObject.Length; i++){
				if(_gameObject[i] != null){
					Object.Destroy(_gameObject[i]);
				}
			}
		}
	}

	void RemoveSkillOutcome(){
		if(_skillOutcome != null){
			_skillOutcome.DeActivate();
			_skillOutcome = null;
		}
	}

	int GetSubType(int xIndex, int yIndex){
		switch(_type){
			case 0:{
				// The bottom row is vertLineCount - 1, and columns 0 and 5 are its ends. Type 0
				// maps left to 0 and right to 1, type 1 maps both to 0, and every other case
				// returns -1.
				if(yIndex == (Puzzle.vertLineCount - 1)){
					if(xIndex == 0){
						return 0;
					}else if(xIndex == 5){
						return 1;
					}
				}
			}
			break;
			case 1:{
				if(yIndex == (Puzzle.vertLineCount - 1)){
					if(xIndex == 0 || xIndex == 5){
						return 0;
					}
				}	
			}
			break;
		}
		return -1;
	}

	void GenPowerGem(){
		switch(_type){
			case 2:
			case 3:
			case 4:{
				// This tops up to the maximum: with 3 allowed and 1 already on the board, genNum
				// is 2. The candidates are the last 30 entries of allPuzzleGems that have no
				// power-gem status, and each chosen gem gets its own MyClone() of the template.
				int genNum = _maxNumPowerGem - GetNumPowerGem();
				List<int> indexList = new List<int>();
				for(int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++){
					PuzzleGem tempPG = Puzzle.allPuzzleGems[i];
					if(!tempPG.HaveStatus<PowerGemStatus>()){
						indexList.Add(i);
					}
				}

				int [] indexArray = RandLib.Shuffle(indexList, genNum, 4); 
				for(int i = 0; i < indexArray.Length; i++){
					Puzzle.allPuzzleGems[indexArray[i]].AddStatus(_gemStatus.MyClone());
				}
			}
			break;
		}
	}

	void RemoveAllPowerGem(){
		for(int i = (Puzzle.allPuzzleGems.Length - 30); i < Puzzle.allPuzzleGems.Length; i++){
			PuzzleGem tempPG = Puzzle.allPuzzleGems[i];
			if(tempPG.HaveStatus<PowerGemStatus>()){
				tempPG.RemoveStatus<PowerGemStatus>();
			}
		}
	}

	int GetNumPowerGem(){
		int result = 0;
		for(int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++){
			if(Puzzle.protectedInstance.puzzleGems[i].HaveStatus<PowerGemStatus>()){
				result++;
			}
		}
		return result;
	}

}
