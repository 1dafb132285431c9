/*
 * Grants extra attacks to a set of player monsters while this on/off skill is on, and runs
 * attached condition and outcome lists when it turns on and off. Turning on binds the caster to
 * the frequency source, subscribes to the start-of-player-round event when a frequency is given,
 * then activates conditions and outcomes. At each round start the extra attacks granted last time
 * are removed, the target set is rebuilt from the stored get-type and args or from the
 * GetPlayersObj, and fresh extra attacks are added at the current frequency. Turning off removes
 * the granted attacks before unsubscribing and tearing down the lists. Only the final frequency is
 * saved and loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraAttackOnOffAS : OnOffActiveSkill{
	/// <summary>
	/// Source of how many extra attacks each target gets; when null, the round-start handler is
	/// never subscribed, so no extra attacks are granted.
	/// </summary>
	private FloatInterface _frequency;
	private SkillCondition[] _skillCondition;
	private SkillOutcome[] _skillOutcome;
	private SkillCondition[] _skillConditionWhenDeActivate;
	private SkillOutcome[] _skillOutcomeWhenDeActivate;
	private GetPlayersObj _getPlayersObj;
	/// <summary>
	/// -1 disables the cap applied in ActiveExtraAttack.
	/// </summary>
	private OBDEZA.MIntParam _e_maxFrequency = new OBDEZA.MIntParam();
	/// <summary>
	/// Number of attacks granted by the last ActiveExtraAttack; DeActiveExtraAttack removes exactly
	/// this many per target, so it must still match what was added when removal runs.
	/// </summary>
	private OBDEZA.MIntParam _e_finalFrequency = new OBDEZA.MIntParam();
	private OBDEZA.MBoolParam _e_isForceExtraFullAttack = new OBDEZA.MBoolParam(false);
	private OBDEZA.MIntParam _e_powerType = new OBDEZA.MIntParam();
	/// <summary>
	/// Optional table indexed by a target's own element, giving the element its extra attacks use;
	/// null keeps the target's own element.
	/// </summary>
	public OBDEZA.MIntArray _overrideAttackElement;

	private OBDEZA.MIntParam _e_activateSkillcomesType = new OBDEZA.MIntParam();
	private OBDEZA.MIntParam _e_activateSkillConditionType = new OBDEZA.MIntParam();

	private PlayerMonsterInstance _playerMonsterInstance;	

	private int _maxFrequency { get { return _e_maxFrequency.Value; } set { _e_maxFrequency.Value = value; } }
	private int _finalFrequency { get { return _e_finalFrequency.Value; } set { _e_finalFrequency.Value = value; } }
	private bool _isForceExtraFullAttack { get { return _e_isForceExtraFullAttack.Value; } set { _e_isForceExtraFullAttack.Value = value; } }
	private int _powerType { get { return _e_powerType.Value; } set { _e_powerType.Value = value; } }

	private int _activateSkillOutcomesType { get { return _e_activateSkillcomesType.Value; } set { _e_activateSkillcomesType.Value = value; } }
	private int _activateSkillConditionType { get { return _e_activateSkillConditionType.Value; } set { _e_activateSkillConditionType.Value = value; } }

	/// <summary>
	/// The base always gets WHOLE_TEAM with null args; the real target type and args are kept in
	/// _type and _args and used by Set and SetOri when no GetPlayersObj is given.
	/// </summary>
	public ExtraAttackOnOffAS(PlayerMonsterGetType type, int[] args, IconIndex iconIndex, FloatInterface frequency, GetPlayersObj getPlayersObj = null, SkillCondition[] skillCondition = null, SkillOutcome[] skillOutcome = null, SkillCondition[] skillConditionWhenDeActivate = null, SkillOutcome[] skillOutcomeWhenDeActivate = null, int maxFrequency = -1, bool isForceExtraFullAttack = false, int powerType = -1, int[] overrideAttackElement = null, int activateSkillConditionType = -1, int activateSkillOutcomesType = -1, ActiveSkill offActiveSkill = null) : base (PlayerMonsterGetType.WHOLE_TEAM, null){
		_type = type;
		_args = args;

		onOffASGroup = OnOffASGroup.ExtraAttackOnOffAS;
		activeSkillType = ActiveSkillType.BUFF;
		onIconIndex = iconIndex;

		_frequency = frequency;
		_getPlayersObj = getPlayersObj;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		_skillConditionWhenDeActivate = skillConditionWhenDeActivate;
		_skillOutcomeWhenDeActivate = skillOutcomeWhenDeActivate;
		_maxFrequency = maxFrequency;
		_isForceExtraFullAttack = isForceExtraFullAttack;
		_powerType = powerType;
		if(overrideAttackElement != null){
			_overrideAttackElement = new OBDEZA.MIntArray (overrideAttackElement);
		}

		_activateSkillConditionType = activateSkillConditionType;
		_activateSkillOutcomesType = activateSkillOutcomesType;
		_offActiveSkill = offActiveSkill;
	}

	protected void Set(PlayerMonsterInstance playerMonsterInstance){
		availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
	}

	protected void SetOri(PlayerMonsterInstance playerMonsterInstance){
		oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance, GetPlayersOption.None);
	}

	/// <summary>
	/// Conditions are activated before outcomes because ActivateSkillOutcome asks the condition at
	/// the same index whether it is valid. The switch has only a default branch, so every condition
	/// type takes the same path.
	/// </summary>
	protected override void ActivateToOn (PlayerMonsterInstance playerMonster){
		_playerMonsterInstance = playerMonster;
		if(_frequency != null){
			_frequency.SetPlayerMonsterInstance(_playerMonsterInstance);
			_frequency.Activate();
			SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		}

		switch (_activateSkillConditionType){
		default:
			ActivateSkillCondition();
			break;
		}
		ActivateSkillOutcome();
	}

	/// <summary>
	/// Attacks are removed first, while availablePlayerMonsterInstance and _finalFrequency still
	/// describe what was granted; if the frequency were deactivated or the targets rebuilt first,
	/// the wrong entries could be removed.
	/// </summary>
	protected override void ActivateToOff(){
		DeActiveExtraAttack();
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		DeActivateSkillCondition();
		DeActivateSkillOutcome();
		if(_frequency != null){
			_frequency.DeActivate();
		}
	}

	/// <summary>
	/// The deactivation lists are activated and then torn down straight away, so they act once each
	/// time the skill turns off.
	/// </summary>
	protected override void ActivateToOffAction(){
		ActivateSkillConditionWhenDeActivate ();
		ActivateSkillOutcomeWhenDeActivate ();
		DeActivateSkillConditionWhenDeActivate ();
		DeActivateSkillOutcomeWhenDeActivate ();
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
	public void DeActivateSkillCondition(){
		if(_skillCondition != null && _skillCondition.Length > 0){
			for(int i=0; i<_skillCondition.Length; i++){
				if(_skillCondition[i] != null){
					_skillCondition[i].DeActivate();
				}
			}
		}
	}

	/// <summary>
	/// Outcome i is gated only by condition i; if the condition array is shorter or that entry is
	/// null, the outcome runs unconditionally. With 3 outcomes and one invalid condition at index
	/// 0, only outcomes 1 and 2 activate. Outcomes that are already active are not activated again.
	/// </summary>
	public void ActivateSkillOutcome(){
		if(_skillOutcome != null && _skillOutcome.Length > 0){
			for(int i=0; i<_skillOutcome.Length; i++){
				if(_skillOutcome[i] != null){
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
	/// Only outcomes that report being active are deactivated, so calling this twice is harmless
	/// for the outcomes.
	/// </summary>
	public void DeActivateSkillOutcome(){
		if(_skillOutcome != null && _skillOutcome.Length > 0){
			for(int i=0; i<_skillOutcome.Length; i++){
				if(_skillOutcome[i] != null && _skillOutcome[i].GetIsActivated()){
					_skillOutcome[i].DeActivate();
				}
			}
		}
	}

	public void ActivateSkillConditionWhenDeActivate(){
		if(_skillConditionWhenDeActivate != null && _skillConditionWhenDeActivate.Length > 0){
			for(int i=0; i<_skillConditionWhenDeActivate.Length; i++){
				if(_skillConditionWhenDeActivate[i] != null){
					_skillConditionWhenDeActivate[i].Activate(_playerMonsterInstance);
				}
			}
		}
	}
	public void DeActivateSkillConditionWhenDeActivate(){
		if(_skillConditionWhenDeActivate != null && _skillConditionWhenDeActivate.Length > 0){
			for(int i=0; i<_skillConditionWhenDeActivate.Length; i++){
				if(_skillConditionWhenDeActivate[i] != null){
					_skillConditionWhenDeActivate[i].DeActivate();
				}
			}
		}
	}

	/// <summary>
	/// Uses the same index pairing as ActivateSkillOutcome, but against the deactivation lists.
	/// </summary>
	public void ActivateSkillOutcomeWhenDeActivate(){
		if(_skillOutcomeWhenDeActivate != null && _skillOutcomeWhenDeActivate.Length > 0){
			for(int i=0; i<_skillOutcomeWhenDeActivate.Length; i++){
				if(_skillOutcomeWhenDeActivate[i] != null){
					if(_skillConditionWhenDeActivate != null && _skillConditionWhenDeActivate.Length > i && _skillConditionWhenDeActivate[i] != null && !_skillConditionWhenDeActivate[i].IsValid()){
						continue;
					}
					if(!_skillOutcomeWhenDeActivate[i].GetIsActivated()){
						_skillOutcomeWhenDeActivate[i].Activate(null, _playerMonsterInstance, false);
					}
				}
			}
		}
	}
	public void DeActivateSkillOutcomeWhenDeActivate(){
		if(_skillOutcomeWhenDeActivate != null && _skillOutcomeWhenDeActivate.Length > 0){
			for(int i=0; i<_skillOutcomeWhenDeActivate.Length; i++){
				if(_skillOutcomeWhenDeActivate[i] != null && _skillOutcomeWhenDeActivate[i].GetIsActivated()){
					_skillOutcomeWhenDeActivate[i].DeActivate();
				}
			}
		}
	}

	/// <summary>
	/// The frequency is truncated, then capped: 2.7 gives 2, and 3.9 with a cap of 2 gives 3 and
	/// then 2. Each target is flagged as having extra attacks under this skill as the key and gets
	/// _finalFrequency ExtraAttackData entries.
	/// </summary>
	private void ActiveExtraAttack(){
		_finalFrequency = (int)_frequency.Value;
		if(_maxFrequency != -1 && _finalFrequency > _maxFrequency){
			_finalFrequency = _maxFrequency;
		}
		if(availablePlayerMonsterInstance != null){
			for(int i=0; i<availablePlayerMonsterInstance.Length; i++){
				availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);
				for(int j=0; j<_finalFrequency; j++){
					// When an override table is set, the target's element must be a valid index
					// into it.
					int elem = _overrideAttackElement == null ? availablePlayerMonsterInstance[i].mData.mElement : _overrideAttackElement[availablePlayerMonsterInstance[i].mData.mElement];
					availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(elem, 1f, true, _isForceExtraFullAttack, _powerType));
				}
			}
		}
	}

	/// <summary>
	/// Entries are removed only for targets whose flag SetFalse reports as cleared under this
	/// skill, and the removal builds ExtraAttackData with the same arguments used when adding, one
	/// per granted attack.
	/// </summary>
	private void DeActiveExtraAttack(){
		if(availablePlayerMonsterInstance != null){
			for(int i=0; i<availablePlayerMonsterInstance.Length; i++){
				if(availablePlayerMonsterInstance[i].haveExtraAttack.SetFalse(this)){
					for(int j=0; j<_finalFrequency; j++){
						int elem = _overrideAttackElement == null ? availablePlayerMonsterInstance[i].mData.mElement : _overrideAttackElement[availablePlayerMonsterInstance[i].mData.mElement];
						availablePlayerMonsterInstance[i].extraAttackElement.Remove(new ExtraAttackData(elem, 1f, true, _isForceExtraFullAttack, _powerType));
					}
				}
			}
		}
	}

	/// <summary>
	/// Removal must run before the targets are rebuilt, otherwise monsters that leave the target
	/// set would keep their extra attacks. With a GetPlayersObj, both the current and original
	/// lists refer to the same array.
	/// </summary>
	private void StartProcessPlayerRoundFunc(){
		DeActiveExtraAttack();
		if(_getPlayersObj == null){
			Set(_playerMonsterInstance);
			SetOri(_playerMonsterInstance);
		}else{
			_getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}
		ActiveExtraAttack();
	}

	/// <summary>
	/// Only _finalFrequency is stored; the target list is rebuilt at the next round start.
	/// </summary>
	public override void _Save(int[] _intArray, ref int _intArrayCounter){
		_intArray[_intArrayCounter++] = _finalFrequency; 
	}

	public override void _Load(int[] _intArray, ref int _intArrayCounter){
		_finalFrequency = _intArray[_intArrayCounter++];
	}



}
