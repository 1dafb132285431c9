/*
 * Represents a timed player status that applies a set of skill outcomes, either at once or
 * deferred to a game event, according to its activation time code. It is built either directly
 * from parameters or from a saved int array. Loading rebuilds the conditions and outcomes by
 * re-creating the originating skill from the saved id, or, for fever statuses, from the team's
 * fever skill. Activate hooks handlers onto static SkillInstance events, and DeActivate removes
 * all of them and deactivates the outcomes. Save and the load constructor must keep the same field
 * order, including the removal condition's own data at the end.
 */
using UnityEngine;
using OBDEZA;

public class NewPlayerStatus_V2 : PlayerStatus
{
	/// <summary>
	/// _skillCondition and _skillOutcome are parallel arrays. ActualActivate pairs outcome i with
	/// condition i, and ActivateSkillOutcome skips outcome i when condition i exists and is not
	/// valid.
	/// </summary>
	private SkillCondition[] _skillCondition;
	private SkillOutcome[] _skillOutcome;

	/// <summary>
	/// Activation time code read by Activate and the event handlers. 0 or any unlisted value
	/// applies outcomes at once, 1 waits for the first gem move-down, 2 re-applies outcomes at each
	/// gem move-down, and 3 re-applies them at the start of each player round.
	/// </summary>
	private MIntParam _e_activateTime = new MIntParam();
	private int _activateTime{
		get{
			return _e_activateTime.Value;
		}set{
			_e_activateTime.Value = value;
		}
	}
	/// <summary>
	/// Optional condition that, when set, decides at the end of each whole round whether the status
	/// is forced to end. Its state is appended to the save data.
	/// </summary>
	private SkillCondition _skillConditionToRemoveStatus;
	private bool _isFeverStatus;
	private int _feverIndex;
	/// <summary>
	/// Parameters are stored as given. activateTime defaults to 0, so without it Activate applies
	/// the outcomes immediately.
	/// </summary>
	public NewPlayerStatus_V2(int[] groupingIn, IconIndex iconIndexIn, SkillCondition[] skillCondition, SkillOutcome[] skillOutcome, int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance, SkillCondition skillConditionToRemoveStatus, bool isFeverStatus = false, int feverIndex = 0, int activateTime = 0){
		turnLeft = numOfTurn;
		this.id = id;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		grouping = groupingIn;
		iconIndex = iconIndexIn;
		_playerMonsterInstance = playerMonsterInstance;
		_skillConditionToRemoveStatus = skillConditionToRemoveStatus;
		_isFeverStatus = isFeverStatus;
		_feverIndex = feverIndex;
		_activateTime = activateTime;
	}
	/// <summary>
	/// Reads turnLeft, id, icon, monster index, fever flag and fever index in the order Save writes
	/// them after its leading value. This advances saveArrayCounter by six, plus whatever the
	/// removal condition loads.
	/// </summary>
	public NewPlayerStatus_V2(int[] saveArray, ref int saveArrayCounter){
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		_isFeverStatus = saveArray[saveArrayCounter++] == 1 ? true : false;
		_feverIndex = saveArray[saveArrayCounter++];

		if(!_isFeverStatus){
			GenericPlayerStatusAS_V2 loadSkill = null;
			// Ids above 10000 encode a skill id and a slot. For example, 123405 calls
			// SkillInit(1234) and takes slot 5 (id % 10) of its _activeSkillArray.
			if(id > 10000){
				loadSkill = (GenericPlayerStatusAS_V2)((UseActiveSkillByHp)ActiveSkill.SkillInit(id/100))._activeSkillArray[id%10];
			}else{
				// For plain ids, the skill itself may be the status skill. Otherwise it is a
				// container whose matching GenericPlayerStatusAS_V2 child is used, and the search
				// depends on the container type.
				ActiveSkill abcAS = ActiveSkill.SkillInit(id);
				loadSkill = abcAS as GenericPlayerStatusAS_V2;
				if(loadSkill == null){
					if(abcAS is MultiActiveSkill){
						ActiveSkill[] mAS = ((MultiActiveSkill)abcAS)._activeSkillArray;
						for(int i=0; i<mAS.Length; i++){
							loadSkill = mAS[i] as GenericPlayerStatusAS_V2;
							if(loadSkill != null){
								break;
							}
						}
					}else if(abcAS is SelectObjectActiveSkill){
						ActiveSkill[] mAS = ((SelectObjectActiveSkill)abcAS)._activeSkills;
						for(int i=0; i<mAS.Length; i++){
							loadSkill = mAS[i] as GenericPlayerStatusAS_V2;
							if(loadSkill != null){
								break;
							}
						}
					}else if(abcAS is OnOffActiveSkill){
						loadSkill = ((OnOffActiveSkill)abcAS).GetOffActiveSkill() as GenericPlayerStatusAS_V2;
					}else if(abcAS is DifferencesActiveSkill){
						// Differences skills pick the first child that is a
						// GenericPlayerStatusAS_V2 and whose CheckCanUse passes, looking one level
						// into MultiActiveSkill children. The result therefore depends on the game
						// state at load time.
						ActiveSkill[] mAS = ((DifferencesActiveSkill)abcAS).GetActiveSkillArray();
						for(int i=0; i<mAS.Length; i++){
							if(mAS[i] is MultiActiveSkill){
								ActiveSkill[] innerMAS = ((MultiActiveSkill)mAS[i])._activeSkillArray;
								foreach(ActiveSkill singleAS in innerMAS){
									loadSkill = singleAS as GenericPlayerStatusAS_V2;
									if(loadSkill != null && loadSkill.CheckCanUse())
										break;
								}
								if(loadSkill != null && loadSkill.CheckCanUse())
									break;
							}else{
								loadSkill = mAS[i] as GenericPlayerStatusAS_V2;
								if(loadSkill != null && loadSkill.CheckCanUse()){
									break;
								}
							}
						}
					}else if(abcAS is RandomActivateActiveSkill){
						ActiveSkill[] mAS = ((RandomActivateActiveSkill)abcAS)._activeSkillArray;
						for(int i=0; i<mAS.Length; i++){
							loadSkill = mAS[i] as GenericPlayerStatusAS_V2;
							if(loadSkill != null){
								break;
							}
						}
					}
				}
			}
			// The skill's default monster is set before its fields are copied. The condition and
			// outcome arrays are assigned by reference, so they are shared with that skill
			// instance.
			loadSkill.SetDefaultPlayerMonsterInstance(_playerMonsterInstance);
			grouping = (int[])loadSkill._grouping;
			iconIndex = loadSkill._iconIndex;
			_skillCondition = loadSkill._skillCondition;
			_skillOutcome = loadSkill._skillOutcome;
			_skillConditionToRemoveStatus = loadSkill._skillConditionToRemoveStatus;
			// activateTime comes from the skill rather than the save, so a loaded status uses the
			// timing the skill defines.
			_activateTime = loadSkill._activateTime;

			// Restores the saved state into the condition taken from the skill. Save writes this
			// data only when the condition is non-null, which matches this check.
			if(_skillConditionToRemoveStatus != null){
				_skillConditionToRemoveStatus.Load(saveArray, ref saveArrayCounter);
			}
		}else{
			// Fever statuses are rebuilt from the first rune team's fever skill at _feverIndex,
			// with ValuesArray run on it before FeverSkillInit. Grouping and activate time are not
			// set on this path.
			FeverSkillObject fso = Labyrinth.runeTeam[0].feverSkills[_feverIndex];
			FeverSkill.ValuesArray(fso);
			GenericPlayerStatusFS loadSkill = (GenericPlayerStatusFS)FeverSkill.FeverSkillInit(id, fso.skillType);
			_skillCondition = loadSkill._skillCondition;
			_skillOutcome = loadSkill._skillOutcome;
			_skillConditionToRemoveStatus = loadSkill._skillConditionToRemoveStatus;
			if(_skillConditionToRemoveStatus != null){
				_skillConditionToRemoveStatus.Load(saveArray, ref saveArrayCounter);
			}
		}

	}
	
	/// <summary>
	/// Applies every outcome with its paired condition, then arms the removal condition and its
	/// end-of-round check.
	/// </summary>
	public void ActualActivate(){
		for(int i=0; i<_skillOutcome.Length; i++){
			_skillOutcome[i].Activate(_skillCondition[i], _playerMonsterInstance, false);
		}
		ActivateSkillConditionToRemoveStatus();
	}
	public void ActivateSkillCondition(){
		if(_skillCondition != null && _skillCondition.Length > 0){
			for(int i=0; i<_skillCondition.Length; i++){
				if(_skillCondition[i] != null){
					_skillCondition[i].Activate(_playerMonsterInstance);
				}
			}
		}
	}
	/// <summary>
	/// BeforeEndWholeRoundFunc is subscribed only when a removal condition exists; DeActivate
	/// unsubscribes it.
	/// </summary>
	public void ActivateSkillConditionToRemoveStatus(){
		if(_skillConditionToRemoveStatus != null){
			_skillConditionToRemoveStatus.Activate(_playerMonsterInstance);
			SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		}
	}
	public void ActivateSkillOutcome(){
		if(_skillOutcome != null && _skillOutcome.Length > 0){
			for(int i=0; i<_skillOutcome.Length; i++){
				if(_skillOutcome[i] != null){
					// Outcome i is skipped while condition i is present and invalid, and outcomes
					// already activated are not activated again.
					if(_skillCondition != null && _skillCondition.Length > i && _skillCondition[i] != null && !_skillCondition[i].IsValid()){
						continue;
					}
					if(!_skillOutcome[i].GetIsActivated()){
						_skillOutcome[i].Activate(null, _playerMonsterInstance, false);
					}
				}
			}
		}
	}
			
	/// <summary>
	/// Cases 2 and 3 arm the conditions now and defer the outcomes. Case 1 defers everything to
	/// ActualActivate at the first gem move-down.
	/// </summary>
	public override void Activate (){
		switch(_activateTime){
		case 1:
			SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
			break;
		case 2:
			ActivateSkillCondition();
			ActivateSkillConditionToRemoveStatus();
			SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
			break;
		case 3:
			ActivateSkillCondition();
			ActivateSkillConditionToRemoveStatus();
			SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
			break;
		case 0:
		default:
			ActualActivate();
			break;
		}
	}
	
	/// <summary>
	/// All three handlers are removed whichever were added; removing a handler that was never added
	/// has no effect on a C# event.
	/// </summary>
	public override void DeActivate (){
		for(int i=0; i<_skillOutcome.Length; i++){
			_skillOutcome[i].DeActivate();
		}
		if(_skillConditionToRemoveStatus != null){
			_skillConditionToRemoveStatus.DeActivate();
		}
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
	}

	private void FirstGemMoveDownFunc(){
		switch(_activateTime){
		case 1:
			// Unsubscribes itself before activating, so case 1 fires only once.
			SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
			ActualActivate();
			break;
		case 2:
			ActivateSkillOutcome();
			break;
		default:
			break;
		}
	}
	private void StartProcessPlayerRoundFunc(){
		switch(_activateTime){
		case 3:
			ActivateSkillOutcome();
			break;
		}
	}
	/// <summary>
	/// Sets forceEndStatus each whole round from the removal condition: an invalid condition ends
	/// the status, and a valid one clears the flag.
	/// </summary>
	private void BeforeEndWholeRoundFunc(){
		if(_skillConditionToRemoveStatus != null){
			if(!_skillConditionToRemoveStatus.IsValid()){
				forceEndStatus = true;
			}else{
				forceEndStatus = false;
			}
		}
	}
	
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// A fixed leading value comes before the fields. The load constructor starts reading at
		// turnLeft, so whatever reads this array must consume that value first.
		saveArray[saveArrayCounter++] = 84 + 20;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (int)iconIndex;
		// Stores the monster's arrayIndex, which the load constructor resolves through
		// Labyrinth.LevelPlayerMonster.
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _isFeverStatus?1:0;
		saveArray[saveArrayCounter++] = _feverIndex;

		if(_skillConditionToRemoveStatus != null){
			_skillConditionToRemoveStatus.Save(saveArray, ref saveArrayCounter);
		}
	}
}
