/*
 * Multiplies the attack power, recovery and HP of a set of player monsters while the skill is
 * active. Rates come from the constructor or, with the FloatInterface constructor, are read at
 * each activation; a rate of 1 leaves that stat untouched. Attack is scaled by a handler on one of
 * four attack events. Recovery is scaled at once or at each round end depending on turnStatus, and
 * HP through the HP multiplier manager keyed by this object. Instances with the same id other than
 * -1 are queued in static dictionaries, so only one of them applies its effect at a time, and
 * deactivating the active one activates the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class SO_IncreaseAbilityV4 : PlayerMonsterSkillOutcome {
	private GetPlayersObj _getPlayersObj;
	private FloatInterface _floatInterfaceAttack;
	private FloatInterface _floatInterfaceRecover;
	private FloatInterface _floatInterfaceHp;
	private SkillCondition _skillcondition;

	/// <summary>
	/// Fixed rates; any rate left at 1 is not applied.
	/// </summary>
	public SO_IncreaseAbilityV4(PlayerMonsterGetType type, int[] args, float attackRate, float recoverRate = 1F, float hpRate = 1F, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, int attackSequence = 0):base(type, args) {
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_hpRate = hpRate;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_attackSequence = attackSequence;
	}

	/// <summary>
	/// Variant whose attack multiplier grows with _skillcondition's count and is capped at
	/// maxAttackRate.
	/// </summary>
	public SO_IncreaseAbilityV4(PlayerMonsterGetType type, int[] args, SkillCondition skillcondition, float maxAttackRate, float attackRate, float recoverRate = 1F, float hpRate = 1F, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, int attackSequence = 0):base(type, args) {
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_hpRate = hpRate;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_skillcondition = skillcondition;
		_maxAttackRate = maxAttackRate;
		_attackSequence = attackSequence;
	}

	/// <summary>
	/// Rates start at 1 and are replaced in _Activate by each FloatInterface that is not null.
	/// </summary>
	public SO_IncreaseAbilityV4(PlayerMonsterGetType type, int[] args, FloatInterface floatInterfaceAttack, FloatInterface floatInterfaceRecover = null, FloatInterface floatInterfaceHp = null, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, int attackSequence = 0):base(type, args) {
		_floatInterfaceAttack = floatInterfaceAttack;
		_floatInterfaceRecover = floatInterfaceRecover;
		_floatInterfaceHp = floatInterfaceHp;
		_attackRate = 1;
		_recoverRate = 1;
		_hpRate = 1;
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn; 
		_attackSequence = attackSequence;
	}

	private float _attackRate {
		get {return _e_attackRate.Value;}
		set {_e_attackRate.Value = value;}
	}
	private float _recoverRate {
		get {return _e_recoverRate.Value;}
		set {_e_recoverRate.Value = value;}
	}
	private float _hpRate {
		get {return _e_hpRate.Value;}
		set {_e_hpRate.Value = value;}
	}
	private int _id {
		get {return _e_id.Value;}
		set {_e_id.Value = value;}
	}
	private float _maxAttackRate {
		get {return _e_maxAttackRate.Value;}
		set {_e_maxAttackRate.Value = value;}
	}
	private OBDEZA.MFloatParam _e_attackRate = new OBDEZA.MFloatParam();
	private OBDEZA.MFloatParam _e_recoverRate = new OBDEZA.MFloatParam();
	private OBDEZA.MFloatParam _e_hpRate = new OBDEZA.MFloatParam();
	private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
	private OBDEZA.MFloatParam _e_maxAttackRate = new OBDEZA.MFloatParam();

	/// <summary>
	/// Stored as 0 or 1 in an OBDEZA.MIntParam. Tells whether the recover rate is currently
	/// applied, so it is applied and undone at most once each.
	/// </summary>
	private bool _isRecoverMultiplied {
		get {return !(_e_isRecoverMultiplied.Value == 0);}
		set {_e_isRecoverMultiplied.Value = value ? 1 : 0;}
	}
	private OBDEZA.MIntParam _e_isRecoverMultiplied = new OBDEZA.MIntParam(0);
	private int _attackSequence {
		get {return _e_attackSequence.Value;}
		set {_e_attackSequence.Value = value;}
	}
	private OBDEZA.MIntParam _e_attackSequence = new OBDEZA.MIntParam();

	//簽同一個id的不互相影響
	private static Dictionary<int, List<SO_IncreaseAbilityV4>> _noRepeatSO;
	private static Dictionary<int, List<bool>> _noRepeatSO_isActivated;

	protected override void _Activate() {
		//設定參數
		if(_floatInterfaceAttack != null) {_attackRate = _floatInterfaceAttack.Value;}
		if(_floatInterfaceRecover != null) {_recoverRate = _floatInterfaceRecover.Value;}
		if(_floatInterfaceHp != null) {_hpRate = _floatInterfaceHp.Value;}

		//為了避免同id因為diProject被重複啟動多個，須檢查
		if(_id != -1) {
			// Both dictionaries are created lazily, and ReInit is hooked once per creation so they
			// are dropped when gameplay exits.
			if(_noRepeatSO == null) {
				SkillInstance.exitGameplayEvent += ReInit;
				_noRepeatSO = new Dictionary<int, List<SO_IncreaseAbilityV4>>();
				_noRepeatSO_isActivated = new Dictionary<int, List<bool>>();
			}
			if(_noRepeatSO.ContainsKey(_id)) {
				int index = _noRepeatSO[_id].IndexOf(this);
				//沒有簽過同id的技能
				if(index == -1) {
					_noRepeatSO[_id].Add(this);
					_noRepeatSO_isActivated[_id].Add(false);
					return;
				}
				//第二次簽訂同id，或重新簽訂technology技能
				else {
					// Reached when _DeActivate of the active instance re-runs _Activate on the
					// next one in line, which becomes active and applies its effect.
					_noRepeatSO_isActivated[_id][index] = true;
				}
			}
			else {
				_noRepeatSO.Add(_id, new List<SO_IncreaseAbilityV4>());
				_noRepeatSO[_id].Add(this);
				_noRepeatSO_isActivated.Add(_id, new List<bool>());
				_noRepeatSO_isActivated[_id].Add(true);
			}
		}
		
		//設定數值
		if(_getPlayersObj == null) {Set(_caster);SetOri(_caster);}
		else {
			_getPlayersObj.SetPlayerMonsterInstance(_caster);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}

		// Starts cleared so MultiplyRecover applies the rate.
		_isRecoverMultiplied = false;
		
		//添加技能觸發事件
		if(_attackRate != 1F) {
			// _attackSequence chooses which attack event runs the handler; any value other than 1,
			// 2 or 3 uses the main event.
			switch(_attackSequence) {
				case 0:
				default:
					SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
					break;
				case 1:
					SkillInstance.performPlayerAttack1Event += PerformPlayerAttackFunc;
					break;
				case 2:
					SkillInstance.performPlayerAttack2Event += PerformPlayerAttackFunc;
					break;
				case 3:
					SkillInstance.performPlayerAttack3Event += PerformPlayerAttackFunc;
					break;
			}
		}
		//如果這是降低回復力的技能，會在開始/結束回合時採用不同的技能結算
		if(_recoverRate != 1F) {
			// Without turnStatus the recover change is applied at once; otherwise it is rechecked
			// at every round end.
			if(turnStatus == null){MultiplyRecover();}
			else {SkillInstance.endWholeRoundEvent += UpdateRecoverDuringEndWholeRound;}
		}
		if(_hpRate != 1F) {SetHp();}
		if(_skillcondition != null){_skillcondition.Activate(_caster);}
	}

	protected override void _DeActivate() {
		// Unregisters this instance, removing at the same index in both lists so they stay
		// aligned.
		if(_id != -1 && _noRepeatSO[_id].Contains(this)){
			int index = _noRepeatSO[_id].IndexOf(this);
			// An inactive instance never applied anything, so after unregistering it returns
			// before the undo steps below.
			bool isEndTurn = _noRepeatSO_isActivated[_id][index];
			_noRepeatSO[_id].Remove(this);
			_noRepeatSO_isActivated[_id].RemoveAt(index);
			//如果這個id已經被另一個技能取代了話，就沒有必要做下去了
			if(!isEndTurn) {return;}
			//如果還有沒解除的，就把isActivated調成true
			if(_noRepeatSO[_id].Count > 0) {
				// Promotes the next queued instance by re-running its _Activate, which finds it
				// already registered and marks it active.
				_noRepeatSO[_id][0]._Activate();
			} else {
				//不須呼叫DeActivate，因為DeActivate太複雜
				_noRepeatSO.Remove(_id);
				_noRepeatSO_isActivated.Remove(_id);
			}
		}
		if(_skillcondition != null) {_skillcondition.DeActivate();}
		// Unsubscribes from the event chosen by _attackSequence whether or not _Activate
		// subscribed, which it skips when the attack rate is 1.
		switch(_attackSequence) {
			case 0:
			default:
				SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
				break;
			case 1:
				SkillInstance.performPlayerAttack1Event -= PerformPlayerAttackFunc;
				break;
			case 2:
				SkillInstance.performPlayerAttack2Event -= PerformPlayerAttackFunc;
				break;
			case 3:
				SkillInstance.performPlayerAttack3Event -= PerformPlayerAttackFunc;
				break;
		}
		// Does nothing unless the flag shows the recover rate is in effect.
		UnMultiplyRecover();
		SkillInstance.endWholeRoundEvent -= UpdateRecoverDuringEndWholeRound;
		for(int i = 0; i < availablePlayerMonsterInstance.Length; i++){
			availablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Remove(this);
		}
	}

	private void SetHp() {
		for(int i = 0; i < availablePlayerMonsterInstance.Length; i++){
			availablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Multiply(_hpRate, this);
		}
	}

	private void PerformPlayerAttackFunc() {
		if(!_isValidDelegate()) {return;}
		bool isActivated = false;
		for(int i = 0; i < availablePlayerMonsterInstance.Length; i++) {
			// A rate of 0 blocks the attack outright; because aim power becomes 0, the scaling
			// branch below is skipped for that monster.
			if(_attackRate == 0F) {
				availablePlayerMonsterInstance[i].blockAttackThisRound = true;
				availablePlayerMonsterInstance[i].mData.mAimPower = 0;
				availablePlayerMonsterInstance[i].JumpDigital();
				isActivated = true;
			}
			// Monsters with aim power of 0.1 or less are not scaled.
			if(availablePlayerMonsterInstance[i].mData.mAimPower > 0.1F) {
				float newAttackRate = _attackRate;
				if(_skillcondition != null) {
					// Example: _attackRate 0.5 and GetInt 3 give 1 + 1.5 = 2.5; with
					// _maxAttackRate 2 the multiplier is 2.
					newAttackRate = 1 + _attackRate * _skillcondition.GetInt();
					newAttackRate = newAttackRate > _maxAttackRate ? _maxAttackRate : newAttackRate;
				}
				availablePlayerMonsterInstance[i].mData.mAimPower *= newAttackRate;
				availablePlayerMonsterInstance[i].JumpDigital();
				isActivated = true;
			}
		}
		if(isActivated) {
			// Set only when some monster was changed; for passive skills the sound and
			// UsePassiveSkill follow.
			Labyrinth.delayPlayerAttack = true;
			if(_isPassiveSkill) {
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
				_caster.UsePassiveSkill();
			}
		}
	}
	/// <summary>
	/// Applies the recover rate while the skill is valid and reverts it otherwise, rechecked at
	/// each round end.
	/// </summary>
	private void UpdateRecoverDuringEndWholeRound(){
		if(_isValidDelegate()) {
			MultiplyRecover();
		} else {
			UnMultiplyRecover();
		}
	}
	private void MultiplyRecover() {
		if(!_isRecoverMultiplied) {
			for(int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++) {
				// A zero rate uses an absolute override keyed by this object instead of
				// multiplying, so the undo path never divides by zero.
				if(_recoverRate == 0F) {
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.SetAbs(0F, 0, this);
				} else {
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier *= _recoverRate;
				}
			}
			_isRecoverMultiplied = true;
		}
	}
	private void UnMultiplyRecover() {
		if(_isRecoverMultiplied) {
			for(int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++) {
				if(_recoverRate == 0F) {
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
				} else {
					oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier /= _recoverRate;
				}
			}
			_isRecoverMultiplied = false;
		}
	}
	//當出戰玩家的技能退出發動後，重置
	private void ReInit(ref bool skipEnd) {
		// Detaches itself and drops both dictionaries, so the next _Activate with an id rebuilds
		// them and hooks this reset again.
		SkillInstance.exitGameplayEvent -= ReInit;
		if(_noRepeatSO != null) {
			_noRepeatSO.Clear();
			_noRepeatSO = null;
		}
		if(_noRepeatSO_isActivated != null) {
			_noRepeatSO_isActivated.Clear();
			_noRepeatSO_isActivated = null;
		}
	}
}
