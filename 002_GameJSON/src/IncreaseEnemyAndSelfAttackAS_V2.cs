/*
 * While on, multiplies every player monster's aim power by the player percent when attacking and
 * damage to the player by the enemy percent, can swap the board drop-chance table, and runs paired
 * condition and outcome lists. The outcome timing type picks when outcomes are first applied and
 * which event refreshes them. Types 1, 3, 4 and 5 apply them unless the game is restoring or
 * merging, then refresh them on a round event after each move. Type 2 applies them even then, and
 * any other type applies them once. Turning off unsubscribes every handler, deactivates the
 * outcomes and restores the drop table. CheckCanUse can be vetoed by an optional delegate.
 */
using UnityEngine;

public class IncreaseEnemyAndSelfAttackAS_V2 : OnOffActiveSkill{
	private ChangeDropChanceObject changeDropChanceObject;
	/// <summary>
	/// Copy of the drop table that was in place before the swap, handed back by
	/// DeactivateChangeDropChance.
	/// </summary>
	private OBDEZA.MIntArray _oriDropArray;
	private OBDEZA.MIntArray _dropChanceArray;
	private SkillCondition[] _skillConditions;
	private SkillOutcome[] _skillOutcomes;

	private OBDEZA.MFloatParam _e_enemyPercent = new OBDEZA.MFloatParam();
	private OBDEZA.MFloatParam _e_playerPercent = new OBDEZA.MFloatParam();
	private OBDEZA.MBoolParam _e_haveIncreasedDropChance = new OBDEZA.MBoolParam(false);
	private OBDEZA.MBoolParam _e_showPlayerFaceHintWhenActivateSkillOutcome = new OBDEZA.MBoolParam(false);
	private OBDEZA.MIntParam _e_activateSkillConditionType = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_activateSkillcomesType = new OBDEZA.MIntParam();

	private PlayerMonsterInstance _caster;
	/// <summary>
	/// Marks which outcomes were activated since the last deactivation; DeActivateSkillOutcome and
	/// EndWholeRoundFunc reset it to a fresh array.
	/// </summary>
	private OBDEZA.MBoolArray _hasUsedSkillOutcomes;

	private BoolDelegate checkCanUseDelegate;


	private float _enemyPercent { get { return _e_enemyPercent.Value; } set { _e_enemyPercent.Value = value; } }
	private float _playerPercent { get { return _e_playerPercent.Value; } set { _e_playerPercent.Value = value; } }
	private bool _haveIncreasedDropChance { get { return _e_haveIncreasedDropChance.Value; } set { _e_haveIncreasedDropChance.Value = value; } }
	private bool _showPlayerFaceHintWhenActivateSkillOutcome { get { return _e_showPlayerFaceHintWhenActivateSkillOutcome.Value; } set { _e_showPlayerFaceHintWhenActivateSkillOutcome.Value = value; } }
	private int _activateSkillConditionType { get { return _e_activateSkillConditionType.Value; } set { _e_activateSkillConditionType.Value = value; } }
	private int _activateSkillOutcomesType { get { return _e_activateSkillcomesType.Value; } set { _e_activateSkillcomesType.Value = value; } }

	/// <summary>
	/// Without an icon, ICON079 is used. The drop table is copied on entry, and the used-outcome
	/// flags are sized to the outcome list, or zero when none.
	/// </summary>
	public IncreaseEnemyAndSelfAttackAS_V2 (float enemyPercent, float playerPercent, int[] dropChanceArray, SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes, OnOffASGroup overrideOnOffASGroup, bool canOffAnyTime = false, int cdReduceAmount = 0, IconIndex iconIndex = IconIndex.NONE, bool showPlayerFaceHintWhenActivateSkillOutcome = false, int activateSkillConditionType = 0, int activateSkillOutcomesType = 0, ActiveSkill offActiveSkill = null, int[] grouping = null, BoolDelegate checkCanUseDelegate = null) : base(PlayerMonsterGetType.WHOLE_TEAM, null){

		_offActiveSkill = offActiveSkill;
		onIconIndex = (iconIndex == IconIndex.NONE) ? IconIndex.ICON079 : iconIndex;
		activeSkillType = ActiveSkillType.BUFF;
		onOffASGroup = overrideOnOffASGroup;

		_enemyPercent = enemyPercent;
		_playerPercent = playerPercent;
		if(dropChanceArray != null){
			_dropChanceArray = new OBDEZA.MIntArray (dropChanceArray);
		}
		_skillConditions = skillConditions;
		_skillOutcomes = skillOutcomes;
		if (_skillOutcomes != null) {
			_hasUsedSkillOutcomes = new OBDEZA.MBoolArray(_skillOutcomes.Length);
		} else {
			_hasUsedSkillOutcomes = new OBDEZA.MBoolArray(0);
		}
		this.canOffAnyTime = canOffAnyTime;
		_cdReduceAmount = cdReduceAmount;

		_showPlayerFaceHintWhenActivateSkillOutcome = showPlayerFaceHintWhenActivateSkillOutcome;
		_activateSkillConditionType = activateSkillConditionType;
		_activateSkillOutcomesType = activateSkillOutcomesType;

		this.checkCanUseDelegate = checkCanUseDelegate;
		this.grouping = grouping;
	}


	/// <summary>
	/// A delegate returning false blocks use; otherwise the base check decides.
	/// </summary>
	public override bool CheckCanUse() {
		if (checkCanUseDelegate != null && !checkCanUseDelegate())
			return false;

		return base.CheckCanUse();
	}

	protected override void ActivateToOn (PlayerMonsterInstance playerMonster){
		_caster = playerMonster;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;

		//被动技倒计时问题
		Labyrinth.CalculateDisplayKiller();

		if(_dropChanceArray != null){
			// The drop-chance hook is only registered when a table was given, which is why
			// ActivateToOff checks the returned object for null.
			changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, 175);
		}
		// Only a default branch exists, so every condition type activates the conditions the same
		// way.
		switch (_activateSkillConditionType){
		default:
			ActivateSkillCondition();
			break;
		}
		switch (_activateSkillOutcomesType){
		case 1:
			// Outcomes are not applied while restoring or merging, so they are not activated a
			// second time on restore; the refresh event is still subscribed.
			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster) {
				ActivateSkillOutcome();
			}

			SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
			break;
		case 2:
			Debug.Log ("case 2 ActivateSkillOutcome");
			ActivateSkillOutcome();
			break;
		case 3:

			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster) {
				ActivateSkillOutcome();
			}

			SkillInstance.startProcessPlayerRoundEvent += BeforeEndWholeRoundFunc;	
			break;
		case 4:
			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster) {
				ActivateSkillOutcome();
			}

			SkillInstance.afterEnemyAttackEvent += BeforeEndWholeRoundFunc;	
			break;
		case 5:
			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster) {
				ActivateSkillOutcome();
			}

			SkillInstance.beforeEndWholeRoundEvent_0 += BeforeEndWholeRoundFunc;	
			break;
		default:
			if (!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster) {
				ActivateSkillOutcome();
			}
			break;
		}
	}

	/// <summary>
	/// Every refresh handler is removed whatever the timing type, and removing a handler that was
	/// never added to a C# event has no effect.
	/// </summary>
	protected override void ActivateToOff(){
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		DeActivateSkillOutcome();

		//被动技倒计时问题
		Labyrinth.CalculateDisplayKiller();

		if(changeDropChanceObject != null){
			Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
		}

		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.calculatePlayerAttackEvent -= ActivateSkillCondition;
		SkillInstance.startProcessPlayerRoundEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.afterEnemyAttackEvent -= BeforeEndWholeRoundFunc;
		SkillInstance.beforeEndWholeRoundEvent_0 -= BeforeEndWholeRoundFunc;
	}
	/// <summary>
	/// Keeps a copy of the incoming table, then points the caller's reference at a fresh array
	/// built from the configured table; the flag makes the restore happen only after a swap.
	/// </summary>
	private void ActivateChangeDropChance(ref int[] dropChance, int col){
		_haveIncreasedDropChance = true;
		_oriDropArray = new OBDEZA.MIntArray(dropChance);
		dropChance = _dropChanceArray.ToIntArray();
	}

	private void DeactivateChangeDropChance(ref int[] dropChance, int col){
		if(_haveIncreasedDropChance){
			_haveIncreasedDropChance = false;
			dropChance = _oriDropArray.ToIntArray();
		}
	}
	private void ActivateSkillCondition(){
		if(_skillConditions != null && _skillConditions.Length > 0){
			for(int i=0; i<_skillConditions.Length; i++){
				if(_skillConditions[i] != null){
					_skillConditions[i].Activate(_caster);
				}
			}
		}
	}
	/// <summary>
	/// Outcome i is skipped when condition i exists and is invalid; activated outcomes are marked
	/// in _hasUsedSkillOutcomes.
	/// </summary>
	private void ActivateSkillOutcome(){
		if(_skillOutcomes != null && _skillOutcomes.Length > 0){
			for(int i=0; i<_skillOutcomes.Length; i++){
				if(_skillOutcomes[i] != null){
					if(_skillConditions != null && _skillConditions.Length > i && _skillConditions[i] != null && !_skillConditions[i].IsValid()){
						continue;
					}
					if(!_skillOutcomes[i].GetIsActivated()){
						_skillOutcomes[i].Activate (null, _caster, false);
						_hasUsedSkillOutcomes[i]=true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the used flags, then deactivates only active outcomes, removing the caster's face
	/// hint for each one when that option is set.
	/// </summary>
	private void DeActivateSkillOutcome(){
		if(_skillOutcomes != null && _skillOutcomes.Length > 0){
			_hasUsedSkillOutcomes=new OBDEZA.MBoolArray(_skillOutcomes.Length);
			for(int i=0; i<_skillOutcomes.Length; i++){
				if(_skillOutcomes[i] != null && _skillOutcomes[i].GetIsActivated()){
					_skillOutcomes[i].DeActivate();
					if(_showPlayerFaceHintWhenActivateSkillOutcome){
						SkillInstance.UnDisplayPlayerFaceHint(_caster);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only monsters with aim power above 0.1 are scaled, for example 1000 × 1.5 = 1500. The player
	/// attack is delayed only if at least one monster changed.
	/// </summary>
	private void PerformPlayerAttackFunc(){
		bool damageChanged = false;
		for(var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++){
			if(Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f){
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _playerPercent;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				damageChanged = true;
			}
		}
		if (damageChanged){
			Labyrinth.delayPlayerAttack = true;
		}
	}

	/// <summary>
	/// Damage flagged to ignore increases is left as is; otherwise 200 with an enemy percent of 2
	/// becomes 400.
	/// </summary>
	private void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting){
		if (ignoreIncreaseDamage) {
			return;
		}
		damage = damage*_enemyPercent;
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1){
		if (Puzzle.duringPuzzleRound && attacker != null) {
			damage = damage*_playerPercent;
		} 
	}

	/// <summary>
	/// After a move, outcomes are torn down and rebuilt so each is checked again against its paired
	/// condition.
	/// </summary>
	private void BeforeEndWholeRoundFunc(){
		Debug.Log ("00000000000000000000");
		if (Puzzle.protectedData.haveMoved) {
			Debug.Log ("111111111111111111111111111");
			DeActivateSkillOutcome();
			ActivateSkillOutcome();
		}
	}

	/// <summary>
	/// After a move, deactivates the outcomes the same way DeActivateSkillOutcome does, then
	/// removes SkillInstance.EndWholeRoundEvent from the end-of-round event and
	/// ActivateSkillCondition from the before-end-of-round event.
	/// </summary>
	public void EndWholeRoundFunc(){
		
		if(Puzzle.protectedData.haveMoved){
			if(_skillOutcomes != null && _skillOutcomes.Length > 0){
				_hasUsedSkillOutcomes=new OBDEZA.MBoolArray(_skillOutcomes.Length);
				for(int i=0; i<_skillOutcomes.Length; i++){
					if(_skillOutcomes[i] != null && _skillOutcomes[i].GetIsActivated()){
						_skillOutcomes[i].DeActivate();
						if(_showPlayerFaceHintWhenActivateSkillOutcome){
							SkillInstance.UnDisplayPlayerFaceHint(_caster);
						}
					}
				}
			}
			SkillInstance.endWholeRoundEvent -= SkillInstance.EndWholeRoundEvent;
			SkillInstance.beforeEndWholeRoundEvent -= ActivateSkillCondition;
		}
	}

}
