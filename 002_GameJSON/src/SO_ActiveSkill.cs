/*
 * Fires a wrapped ActiveSkill from game events, with the integer type choosing which SkillInstance
 * events _Activate subscribes to or whether it fires at once. Every trigger goes through
 * EventCalledBeforeNewGemMoveDownFunc, except the player-attack paths for types 1 and 7.
 * _activatedAS latches after a firing so the skill runs at most once until a round handler for
 * that type clears it. _DeActivate removes every handler any type could have added. Save and Load
 * each move the shared counter by exactly one slot, and only type 7 stores real state there.
 */
using UnityEngine;

public class SO_ActiveSkill : SkillOutcome {
	private ActiveSkill _activeSkill;

	//0: after fall icon
	//1: after player attack
	//2:before fall icon, activate only once at the beginning of a round
	//3:after fall icon, and cancel active when finish fall
	//4:after fall icon,cancel when physically endWholeRound
	//5:player on the left
	//6:before wholeround
	//7:before wholeround, display once!
	//8:after new gem move down ok and before last gem added
	//9:when enemy attack， but before attack!
	//10:display only for boss! only call once!
	//11:start boss battle, call only once
	//12:before wholeround
	//13:alter to player attack
	//14: place before newround start
	//15: execute when new round start
	//16: so_activeskill execute when enter boss zone
	//17: execute when enter boss zone
	//18: alter to player damage when player damage to monster
	private OBDEZA.MIntParam _e_type=new OBDEZA.MIntParam();
	/// <summary>
	/// Holds one of the trigger codes 0 to 18 listed above and is kept inside the MIntParam
	/// wrapper.
	/// </summary>
	private int _type{get{return _e_type.Value;} set{_e_type.Value=value;}}
	/// <summary>
	/// Set true at activation and at each qualifying round end, and cleared whenever a trigger
	/// handler runs.
	/// </summary>
	private bool _firstDetect;
	/// <summary>
	/// Once-per-cycle latch that becomes true after the skill fires; type 18 clears it right away
	/// so it can fire on every trigger.
	/// </summary>
	private bool _activatedAS;
	private SkillCondition _skillCondition;
	private GetPlayersObj _getPlayersObj;

	public SO_ActiveSkill(ActiveSkill activeSkill, int type=0, SkillCondition skillCondition=null, GetPlayersObj getPlayersObj=null) {
		this._activeSkill=activeSkill;
		this._type=type;
		this._skillCondition=skillCondition;
		this._getPlayersObj=getPlayersObj;
	}

	protected override void _Activate(){
		// When a player getter is given and returns at least one entry, its first element replaces
		// the caster.
		if (_getPlayersObj!=null && _getPlayersObj.Value.Length>0){
			_caster=_getPlayersObj.Value [0];
		}
		if (_skillCondition!=null){
			_skillCondition.Activate(_caster);
		}
		if (_activeSkill!=null) {
			_activeSkill.SetDefaultPlayerMonsterInstance (_caster);
			_firstDetect = true;
			_activatedAS = false;
			// Some types fire immediately (3, 5, 8, 10, 16) and others only subscribe; for
			// example, type 3 fires now and EndWholeRoundFunc re-arms and re-fires it after each
			// round in which a move was made.
			switch (_type) {
			case 4:
				SkillInstance.beforeEndWholeRoundEvent += EventCalledBeforeNewGemMoveDownFunc;
				break;
			case 3:
			case 5:
				EventCalledBeforeNewGemMoveDownFunc (); 
				break;
			// Type 2 activates its condition a second time before it waits for the start of the
			// player round.
			case 2:
				if (_skillCondition!=null){
					_skillCondition.Activate(_caster);
				}
				SkillInstance.startProcessPlayerRoundEvent += EventCalledBeforeNewGemMoveDownFunc;
				break;
			case 1:
				SkillInstance.finishDamageEnemyEvent += _functionCalledAfterPlayerAttack;
				break;
			case 0:
				SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
				break;
			case 6:
				SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
				break;
			case 7:
				SkillInstance.afterPerformPlayerAttackEvent+=AfterPerformPlayerAttackFunc_EachWaveOnce;
				SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc_2;
				break;
			case 8:
				EventCalledBeforeNewGemMoveDownFunc ();
				SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
				break;
			case 9:
				SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
				break;
			case 10:
				// While a saved game is being restored, types 10, 11, 15 and 16 skip both the
				// initial firing and the subscription.
				if (RestoreGameplay.isRestoring==false)
					EventCalledBeforeNewGemMoveDownFunc ();
				break;
			case 11:
				if (RestoreGameplay.isRestoring==false)
					SkillInstance.enterBattleZoneEvent += EventCalledBeforeNewGemMoveDownFunc;
				break;
			case 12:
				SkillInstance.endWholeRoundEvent += BeforeEndWholeRoundFunc;
				break;
			case 13:
				SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageEvent;
				break;
			case 14:
				SkillInstance.endWholeRoundEvent_BeforeNewRoundStart += BeforeEndWholeRoundFunc;
				break;
			case 15:
				if (RestoreGameplay.isRestoring==false) {
					EventCalledBeforeNewGemMoveDownFunc ();
					SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
				}
				break;
			case 16:
				if (RestoreGameplay.isRestoring==false) {
					EventCalledBeforeNewGemMoveDownFunc ();
				}
				break;
			case 17:
				SkillInstance.enterBattleZoneEvent_0 += EventCalledBeforeNewGemMoveDownFunc;
				SkillInstance.endWholeRoundEvent += BeforeEndWholeRoundFunc;
				break;
			case 18:
				SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageEvent;
				break;
			}
			// Every type also gets the end-of-round handler, which decides per type whether to
			// re-arm.
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
	}

	/// <summary>
	/// Removes all handlers together, so teardown needs no branch on _type.
	/// </summary>
	protected override void _DeActivate(){
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageEvent;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.beforeEndWholeRoundEvent -= EventCalledBeforeNewGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EventCalledBeforeNewGemMoveDownFunc;
		SkillInstance.startProcessPlayerRoundEvent -= EventCalledBeforeNewGemMoveDownFunc ;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.finishDamageEnemyEvent -= _functionCalledAfterPlayerAttack;
		SkillInstance.endWholeRoundEvent-= EndWholeRoundFunc;
		SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc_2;
		SkillInstance.afterPerformPlayerAttackEvent -= AfterPerformPlayerAttackFunc_EachWaveOnce;
		SkillInstance.enterBattleZoneEvent -= EventCalledBeforeNewGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.endWholeRoundEvent_BeforeNewRoundStart -= BeforeEndWholeRoundFunc;
		SkillInstance.enterBattleZoneEvent_0 -= EventCalledBeforeNewGemMoveDownFunc;
	}

	/// <summary>
	/// Type 9: when a move was made, it re-arms and tries to fire as the enemy round starts.
	/// </summary>
	public void StartProcessEnemyRoundFunc(){
		if (Puzzle.protectedData.haveMoved ) {
			_activatedAS = false;
			EventCalledBeforeNewGemMoveDownFunc ();
		}
	}

	/// <summary>
	/// Used by types 6, 8, 12, 14, 15 and 17: it re-arms and retries only if the player actually
	/// moved this round.
	/// </summary>
	private void BeforeEndWholeRoundFunc(){
		if (Puzzle.protectedData.haveMoved ) {
			_activatedAS = false;
			EventCalledBeforeNewGemMoveDownFunc ();
		}
	}

	/// <summary>
	/// Type 7 fires on the first player attack whose condition holds, and stays latched until
	/// BeforeEndWholeRoundFunc_2 clears it.
	/// </summary>
	private void AfterPerformPlayerAttackFunc_EachWaveOnce(){
		if (!_activatedAS) {
			if (_skillCondition == null || _skillCondition.IsValid ()) {
				_activatedAS = true;
				_activeSkill.Activate (_caster);
			}
		}
	}

	/// <summary>
	/// The central trigger, with three gates: the condition is valid (or _isValidDelegate when
	/// there is no condition), the skill has not fired yet, and the skill can be used.
	/// </summary>
	private void EventCalledBeforeNewGemMoveDownFunc(){
		_firstDetect = false;
		if (_skillCondition != null) {
			if (_skillCondition.IsValid() && !_activatedAS && _activeSkill.CheckCanUse()) {
				_activeSkill.Activate(_caster);
				_activatedAS = true;
				if (_type==18) {
					_activatedAS=false;
				}
			}
		}else if (_isValidDelegate.Invoke() && !_activatedAS && _activeSkill.CheckCanUse()) {

			_activeSkill.Activate (_caster);
			_activatedAS = true;
			if (_type==18) {
				_activatedAS=false;
			}
		} 
	}

	/// <summary>
	/// Type 1 trigger after enemy damage finishes; it checks only _isValidDelegate and never
	/// consults _skillCondition.
	/// </summary>
	private void _functionCalledAfterPlayerAttack(ref float delayTime){
		_firstDetect = false;
		if (_isValidDelegate.Invoke() && !_activatedAS && _activeSkill.CheckCanUse()) {
			_activeSkill.Activate (_caster);
			_activatedAS = true;
		}
	}

	/// <summary>
	/// Only type 7 acts here: it stays latched while CanMoveToNextWave is false and clears when it
	/// is true, so the skill fires once per wave. The game is then saved, which keeps the latch
	/// written by Save current.
	/// </summary>
	private void BeforeEndWholeRoundFunc_2(){
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {
			switch (_type) {
			case 7:
				if (_activatedAS)
					_activatedAS = !Labyrinth.CanMoveToNextWave ();
				break;
			default:
				return;
			}
			RestoreGameplay.SaveGame (false);
		}
	}

	/// <summary>
	/// Types 3 and 16 re-arm and fire again, types 2 and 18 only re-arm, type 17 does nothing, and
	/// all other types return.
	/// </summary>
	private void EndWholeRoundFunc(){
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {
			_firstDetect = true;
			switch (_type) {
			case 17: 
				break;
			case 3:
			case 16:
				_activatedAS = false;
				EventCalledBeforeNewGemMoveDownFunc ();
				break;
			case 2:
			case 18:
				_activatedAS = false;
				break;
			default:
				return;
			}
		}
	}

	private void AlterToPlayerDamageEvent(ref float damage,EnemyInstance enemyInstance,int element,bool directAttack,int ignoreReduceDamage,bool ignoreIncreaseDamage,bool ignoreSideEffect,bool isTesting){
		// Reacts only to non-testing damage against an actual enemy whose value is below zero.
		if (enemyInstance != null && isTesting==false && damage < 0) {
			EventCalledBeforeNewGemMoveDownFunc ();
		}
	}

	/// <summary>
	/// Always writes exactly one slot so the counter stays aligned with Load: for type 7 it is 1 or
	/// 0 for the latch, and for every other type it is -1.
	/// </summary>
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray == null)
			saveArray = new int[200];

		if (_type==7) {
			saveArray [saveArrayCounter++] = _activatedAS?1:0;
		} else {
			saveArray [saveArrayCounter++] = -1;
		}
	}


	/// <summary>
	/// Consumes one slot for every type, mirroring Save; for types other than 7 the value is read
	/// and discarded only to advance the counter.
	/// </summary>
	public override void Load (int[] saveArray, ref int saveArrayCounter)
	{
		if (saveArray == null)
			return;
		if (_type==7) {
			_activatedAS = saveArray [saveArrayCounter++] == 1;
		} else {
			int k = saveArray [saveArrayCounter++];
		}
	}

	public override bool CheckCanUse ()
	{
		return _activeSkill.CheckCanUse ();
	}
}
