/*
 * Grants extra attacks to a set of player monsters for as long as the status lasts, choosing that
 * set again each time the gem-move start event fires. Activate subscribes the handler; each firing
 * removes the entries added last time, picks targets afresh and adds new ones, and DeActivate
 * removes them and unsubscribes. Save writes a flat int record that the save-array constructor
 * reads back in the same order, recovering the unsaved settings from the skill definition found by
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtraAttackStatus_V2 : PlayerStatus
{
	int _comboCount;
	int _frequency;
	OBDEZA.MIntParam _e_powerType = new OBDEZA.MIntParam();
	int _powerType{
		get{
			return this._e_powerType.Value;
		}
		set{
			this._e_powerType.Value = value;
		}
	}
	IconIndex _iconIndex;
	SkillOutcome _skillOutcome;
	readonly bool _isForceExtraFullAttack;
	readonly PlayerMonsterGetType _type;
	readonly int[] _args;
	/// <summary>
	/// When set, this is indexed by a monster's own mElement to give the element its extra attacks
	/// use.
	/// </summary>
	OBDEZA.MIntArray _overrideAttackElement;
	/// <summary>
	/// Optional target picker; when present it replaces the type and args lookup in
	/// StartMoveGemFunc.
	/// </summary>
	GetPlayersObj _getPlayersObj;
	/// <summary>
	/// Current targets; null until the gem-move start event first fires, so deactivating before
	/// then removes nothing.
	/// </summary>
	protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
	protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

	public ExtraAttackStatus_V2(PlayerMonsterInstance playerMonsterInstance, PlayerMonsterGetType type, int[] args,
		IconIndex iconIndex, int numOfTurn, int frequency, int id, GetPlayersObj getPlayersObj = null,
		SkillOutcome skillOutcome = null, bool isForceExtraFullAttack = false, int powerType = -1, int[] grouping = null,
		int[] overrideAttackElement = null){
		
		this._playerMonsterInstance = playerMonsterInstance;
		this._type = type;
		this._args = args;
		this.turnLeft = numOfTurn;
		this._iconIndex = iconIndex;
		this._frequency = frequency;
		this.id = id;
		this._iconIndex = iconIndex;
		this._skillOutcome = skillOutcome;
		this._isForceExtraFullAttack = isForceExtraFullAttack;
		this._powerType = powerType;
		this.grouping = grouping;
		if(overrideAttackElement != null){
			this._overrideAttackElement = new OBDEZA.MIntArray(overrideAttackElement);
		}
	}

	/// <summary>
	/// Reads the fields in Save's order, skipping the value Save writes first; outcome, type, args,
	/// picker and override table are not saved but copied from the ExtraAttackAS_V2 in the skill
	/// built from id, and stay unset when none is found.
	/// </summary>
	public ExtraAttackStatus_V2(int[] saveArray, ref int saveArrayCounter){
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		this._frequency = saveArray[saveArrayCounter++];
		this._iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		this._isForceExtraFullAttack = saveArray[saveArrayCounter++] == 1;
		this._powerType = saveArray[saveArrayCounter++];
		int groupingCount = saveArray[saveArrayCounter++];
		this.grouping = new int[groupingCount];
		for (int i = 0; i < groupingCount; ++i)
		{
			this.grouping[i] = saveArray[saveArrayCounter++];
		}

		ActiveSkill skill = ActiveSkill.SkillInit(this.id);
		var exAt = SkillInstance.GetActiveSkillFromMultiActiveSkill<ExtraAttackAS_V2>(skill);
		if(exAt != null){
			this._skillOutcome = exAt._skillOutcome;
			this._type = exAt._type;
			this._args = exAt._args;
			this._getPlayersObj = exAt._getPlayersObj;
			if(exAt._overrideAttackElement != null){
				this._overrideAttackElement = new OBDEZA.MIntArray(exAt._overrideAttackElement);
			}
		}
	}

	protected void Set(PlayerMonsterInstance playerMonsterInstance){
		this.availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType (this._type, this._args, playerMonsterInstance, GetPlayersOption.None, null);
	}

	protected void SetOri(PlayerMonsterInstance playerMonsterInstance){
		this.oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType (this._type, this._args, playerMonsterInstance, GetPlayersOption.None, null);
	}

	public override void Activate()
	{
		// No targets are chosen here; extra attacks appear only once the gem-move start event
		// fires.
		this.iconIndex = this._iconIndex;
		SkillInstance.startMoveGemEvent += StartMoveGemFunc;
		if (this._skillOutcome != null) {
			this._skillOutcome.Activate (null, this._playerMonsterInstance, false);
		}
	}

	void DeActiveExtraAttack(){
		// Deactivate existing ones
		if(this.availablePlayerMonsterInstance != null){
			for(int i=0; i<this.availablePlayerMonsterInstance.Length; ++i){
				// Entries are removed only when SetFalse(this) returns true; Remove receives newly
				// built values with the same arguments ActiveExtraAttack uses, so the element
				// choice in both loops must stay identical.
				if(this.availablePlayerMonsterInstance[i].haveExtraAttack.SetFalse(this) == true){
					for(int c=0;c<this._frequency;++c)
					{
						int overridedElement = this._overrideAttackElement == null? 
							this.availablePlayerMonsterInstance[i].mData.mElement : this._overrideAttackElement[this.availablePlayerMonsterInstance[i].mData.mElement];
						this.availablePlayerMonsterInstance[i].extraAttackElement.Remove(new ExtraAttackData(overridedElement, 1, true, this._isForceExtraFullAttack, this._powerType));
					}
				}
			}
		}
	}

	void ActiveExtraAttack(){
		// Activate new ones
		if(this.availablePlayerMonsterInstance != null){
			for(int i=0; i<this.availablePlayerMonsterInstance.Length; ++i){
				this.availablePlayerMonsterInstance[i].haveExtraAttack.SetTrue(this);
				for(int c=0;c<this._frequency;++c)
				{
					int overridedElement = this._overrideAttackElement == null? 
						this.availablePlayerMonsterInstance[i].mData.mElement : this._overrideAttackElement[this.availablePlayerMonsterInstance[i].mData.mElement];
					// With _frequency 2 and no override, a monster of element 3 gets two
					// ExtraAttackData(3, 1, true, ...) entries; if the override table holds 5 at
					// index 3, both use element 5.
					this.availablePlayerMonsterInstance[i].extraAttackElement.Add(new ExtraAttackData(overridedElement, 1, true, this._isForceExtraFullAttack, this._powerType));
				}
			}
		}
	}

	public override void DeActivate() {
		// Entries are removed before unsubscribing, so nothing added by the last event outlives
		// the status.
		DeActiveExtraAttack ();
		SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
		if (this._skillOutcome != null) {
			this._skillOutcome.DeActivate ();
		}
	}

	void StartMoveGemFunc(){
		// Removing the previous grant first stops entries from piling up across events.
		DeActiveExtraAttack ();
		if (this._getPlayersObj == null) {
			this.Set(this._playerMonsterInstance);
			this.SetOri (this._playerMonsterInstance);
		} else {
			this._getPlayersObj.SetPlayerMonsterInstance (this._playerMonsterInstance);
			this.availablePlayerMonsterInstance = this._getPlayersObj.Value;
			this.oriAvailablePlayerMonsterInstance = this.availablePlayerMonsterInstance;
		}
		ActiveExtraAttack ();
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// Grouping is stored as its length followed by its items, which the save-array constructor
		// reads the same way.
		saveArray[saveArrayCounter++] = 95;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this._frequency;
		saveArray[saveArrayCounter++] = (int)this._iconIndex;
		saveArray[saveArrayCounter++] = this._isForceExtraFullAttack?1:0;
		saveArray[saveArrayCounter++] = this._powerType;
		saveArray[saveArrayCounter++] = this.grouping.Length;
		for (int i = 0; i < this.grouping.Length; ++i) {
			saveArray [saveArrayCounter++] = this.grouping[i];
		}
	}
}
