/*
 * Sums the HP of source player monsters and turns that sum into attack and recover bonuses on
 * target monsters, registered in their managers with this outcome as the key so they can be
 * removed later. It can also subtract the sum from the player's HP. Instances that share an id
 * other than -1 queue in static tables so that only one of them applies at a time. Deactivating
 * the applied instance promotes the next one, and an exit-gameplay handler clears the tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class SO_HpToAbility : PlayerMonsterSkillOutcome {
	private GetPlayersObj _getPlayersObj;
	private GetPlayersObj _getTargetPlayersObj;
	private SkillCondition _skillCondition;

	private OBDEZA.MIntParam _e_deductHp=new OBDEZA.MIntParam();
	/// <summary>
	/// The boolean settings are stored as 1 or 0 inside the int wrappers.
	/// </summary>
	private bool _deductHp{get{return _e_deductHp.Value != 0;}set{_e_deductHp.Value = value?1:0;}}
	private OBDEZA.MFloatParam _e_attackRate=new OBDEZA.MFloatParam();
	private float _attackRate{get{return _e_attackRate.Value;}set{_e_attackRate.Value=value;}}
	private OBDEZA.MFloatParam _e_recoverRate=new OBDEZA.MFloatParam();
	private float _recoverRate{get{return _e_recoverRate.Value;}set{_e_recoverRate.Value=value;}}
	private OBDEZA.MIntParam _e_id=new OBDEZA.MIntParam();
	private int _id{get{return _e_id.Value;}set{_e_id.Value=value;}}
	private OBDEZA.MIntParam _e_isRecoverMultiplied=new OBDEZA.MIntParam();
	private bool _isRecoverMultiplied{get{return _e_isRecoverMultiplied.Value != 0;}set{_e_isRecoverMultiplied.Value=value?1:0;}}
	private OBDEZA.MFloatParam _e_maxAttackRate=new OBDEZA.MFloatParam();
	private float _maxAttackRate{get{return _e_maxAttackRate.Value;}set{_e_maxAttackRate.Value=value;}}
	private OBDEZA.MFloatParam _e_maxRecoverRate=new OBDEZA.MFloatParam();
	private float _maxRecoverRate{get{return _e_maxRecoverRate.Value;}set{_e_maxRecoverRate.Value=value;}}
	private OBDEZA.MIntParam _e_isCountMultiplier=new OBDEZA.MIntParam();
	private bool _isCountMultiplier{get{return _e_isCountMultiplier.Value != 0;}set{_e_isCountMultiplier.Value=value?1:0;}}
	private OBDEZA.MFloatParam _e_totalValue=new OBDEZA.MFloatParam();
	private float _totalValue{get{return _e_totalValue.Value;}set{_e_totalValue.Value=value;}}
	/// <summary>
	/// The monsters that receive the bonuses; they are resolved in _Activate, either from
	/// _getTargetPlayersObj or through SetTarget.
	/// </summary>
	protected PlayerMonsterInstance[] targetPlayerMonsterInstance;
	private PlayerMonsterGetType _toType;
	private int[] _args2;


	public SO_HpToAbility(PlayerMonsterGetType fromType, int[] args, PlayerMonsterGetType toType, int[] args2, float attackRate=0,float recoverRate=0,bool deductHp=false, SkillCondition skillCondition=null, GetPlayersObj getPlayersObj=null, 
		GetPlayersObj getTargetPlayersObj=null, int id=-1, int numOfTurn=0, float maxAttackRate=0, float maxRecoverRate=0, bool isCountMultiplier=true):base(fromType, args) {
		this._toType=toType;
		this._args2=args2;
		this._attackRate=attackRate;
		this._recoverRate=recoverRate;
		this._deductHp=deductHp;
		this._skillCondition=skillCondition;
		this._getPlayersObj=getPlayersObj;
		this._getTargetPlayersObj=getTargetPlayersObj;
		this._id=id;
		this._numOfTurn=numOfTurn;
		this._maxAttackRate=maxAttackRate;
		this._maxRecoverRate=maxRecoverRate;
		this._isCountMultiplier=isCountMultiplier;

	}

	protected void SetTarget(PlayerMonsterInstance playerMonsterInstance) {
		// Chooses targets by _toType and _args2 relative to the given monster, usually the caster.
		targetPlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType (_toType, _args2, playerMonsterInstance, GetPlayersOption.None, null);
	}

	/// <summary>
	/// Per-id queue, with a parallel list of active flags in which index i of both lists refers to
	/// the same instance.
	/// </summary>
	static private Dictionary<int,List<SO_HpToAbility>> _noRepeatSO;
	static private Dictionary<int,List<bool>> _noRepeatSO_isActivated;

	public float GetAttackRate(){
		return _attackRate;
	}

	protected override void _Activate(){
		// An id of -1 opts out of the queue entirely and always applies.
		if (_id!=-1) {
			if (_noRepeatSO == null) {
				// ReInit is subscribed only when the tables are created, so there is one
				// subscription per lifetime of the tables.
				SkillInstance.exitGameplayEvent += ReInit;
				_noRepeatSO = new Dictionary<int, List<SO_HpToAbility>> ();
				_noRepeatSO_isActivated = new Dictionary<int, List<bool>> ();
			}
			if (_noRepeatSO.ContainsKey (_id)) {
				int idxIs=_noRepeatSO [_id].IndexOf (this);
				// Example: A (id 5) activates first and applies. B (id 5) then joins as inactive
				// and returns without applying. When A deactivates, B._Activate runs, finds itself
				// at index 0, is flagged active and applies.
				if (idxIs == -1) {
					_noRepeatSO [_id].Add (this);
					_noRepeatSO_isActivated [_id].Add (false);
					return;
				} else {
					_noRepeatSO_isActivated [_id] [idxIs] = true;
				}
			} else {
				_noRepeatSO.Add (_id, new List<SO_HpToAbility> ());
				_noRepeatSO [_id].Add (this);
				_noRepeatSO_isActivated.Add (_id, new List<bool> ());
				_noRepeatSO_isActivated [_id].Add (true);
			}
		}
		// Without a getter, the source monsters come from the base Set and SetOri; with a getter,
		// they come from the getter bound to the caster.
		if (_getPlayersObj==null) {
			Set (_caster);
			SetOri (_caster);
		} else {
			_getPlayersObj.SetPlayerMonsterInstance (_caster);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}
		if (_getTargetPlayersObj==null) {
			SetTarget(_caster);
		}else{
			_getTargetPlayersObj.SetPlayerMonsterInstance (_caster);
			targetPlayerMonsterInstance=_getTargetPlayersObj.Value;
		}
		_isRecoverMultiplied = false;
		// If the condition fails, targets are still resolved but no bonus or HP deduction happens.
		if (_skillCondition!=null){
			_skillCondition.Activate(_caster);
			if(_skillCondition.IsValid()==false)
				return;
		}
		SetTotalValue ();
	}

	protected override void _DeActivate(){
		// Only an instance that is still queued under its id takes part in the queue handover.
		if (_id!=-1 && _noRepeatSO [_id].Contains (this)) {
			int idxIs=_noRepeatSO[_id].IndexOf (this);
			bool isCurrentActivated=_noRepeatSO_isActivated [_id] [idxIs];
			_noRepeatSO [_id].Remove (this);
			// When the active one is removed, the next in the queue is applied. When the queue
			// empties, this id's entries are removed from the static tables.
			_noRepeatSO_isActivated [_id].RemoveAt (idxIs);
			// A queued instance that never became active returns here, skipping the condition and
			// bonus teardown below.
			if (isCurrentActivated == false)
				return;
			if (_noRepeatSO [_id].Count > 0) {
				// Promotion calls _Activate directly on the next instance, which sets its flag and
				// applies its bonuses.
				_noRepeatSO [_id] [0]._Activate ();
			} else {
				_noRepeatSO.Remove (_id);
				_noRepeatSO_isActivated.Remove (_id);
			}
		}
		if (_skillCondition!=null)
			_skillCondition.DeActivate ();
		RemoveTotalValue ();
	}

	/// <summary>
	/// Example: sources with HP 1000 at multiplier 1.5 and HP 800 at multiplier 1 give a total of
	/// 2300. With _attackRate 0.1, each target gets 230. With _maxAttackRate 1.2 and a target
	/// attack of 1000, 1230 exceeds 1200, so the bonus becomes 1000 × 0.2 = 200.
	/// </summary>
	private void SetTotalValue(){
		_totalValue = 0;

		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++) {
			if (_isCountMultiplier) {
				_totalValue += availablePlayerMonsterInstance [i].mData.mHP * availablePlayerMonsterInstance[i].mData.mHPMultiplier;
			} else {
				_totalValue += availablePlayerMonsterInstance [i].mData.mHP;
			} 
		}
		// Skipped during restore. The amount is clamped so the player keeps 1 HP; for example, a
		// total of 2300 against a current HP of 2000 deducts 1999. It is passed negated to
		// MinusPlayerHP.
		if (_deductHp && RestoreGameplay.isRestoring==false) {
			float temp=_totalValue;
			if (temp >= PlayerData.mCurrentHP) {
				temp = PlayerData.mCurrentHP - 1f;
			}
			Labyrinth.instance.MinusPlayerHP (-temp, false, false);
		}
		if (_attackRate != 0) {
			for(int i=0;i<targetPlayerMonsterInstance.Length;i++){
				float tempv = _totalValue * _attackRate;
				if (_maxAttackRate != 0) {
					if (tempv + targetPlayerMonsterInstance [i].mData.mAttack > targetPlayerMonsterInstance [i].mData.mAttack * _maxAttackRate)
						tempv = targetPlayerMonsterInstance [i].mData.mAttack * (_maxAttackRate - 1);
				}
				targetPlayerMonsterInstance[i].mData.mAttackManager.Add(tempv,this);
			}
		}

		if (_recoverRate != 0) {
			for(int i=0;i<targetPlayerMonsterInstance.Length;i++){
				float tempv = _totalValue * _recoverRate;
				if (_maxRecoverRate != 0) {
					if (tempv + targetPlayerMonsterInstance [i].mData.mRecover > targetPlayerMonsterInstance [i].mData.mRecover * _maxRecoverRate)
						tempv = targetPlayerMonsterInstance [i].mData.mRecover * (_maxRecoverRate - 1);
				}
				targetPlayerMonsterInstance[i].mData.mRecoverManager.Add(tempv,this);
			}
		}
	}

	/// <summary>
	/// Removes by owner key; when a rate is 0, nothing was added for it, so it is skipped.
	/// </summary>
	private void RemoveTotalValue(){
		if (_attackRate != 0) {
			for(int i=0;i<targetPlayerMonsterInstance.Length;i++){
				targetPlayerMonsterInstance[i].mData.mAttackManager.Remove(this);
			}
		}

		if (_recoverRate != 0) {
			for(int i=0;i<targetPlayerMonsterInstance.Length;i++){
				targetPlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
			}
		}
		_totalValue = 0;
	}

	/// <summary>
	/// Unsubscribes itself and nulls both tables, so the next _Activate with an id recreates them
	/// and subscribes again.
	/// </summary>
	private void ReInit(ref bool skipEnd){
		SkillInstance.exitGameplayEvent -= ReInit;
		if (_noRepeatSO != null) {
			_noRepeatSO.Clear ();
			_noRepeatSO = null;
		}
		if (_noRepeatSO_isActivated != null) {
			_noRepeatSO_isActivated.Clear ();
			_noRepeatSO_isActivated = null;
		}
	}
}
