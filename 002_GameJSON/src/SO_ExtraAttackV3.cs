/*
 * Grants extra attacks to player monsters by adding ExtraAttackData entries to each target's
 * extraAttackElement list and setting haveExtraAttack, then later removes equal entries. With type
 * 2, the attacks are added at the player-attack event, or at its after-sync form in coop mode.
 * Otherwise, with validity checking, they are added at round start or at the attack event if
 * _isValidDelegate passes; without validity checking they are added at once on activation. Removal
 * happens at the end of a round in which the player moved or the enemy round was reduced, and on
 * deactivation. With checkOthersHaveActivatedSkill, the targets are instead the monsters that used
 * an active skill, collected through events and kept across Save and Load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AutoJSON]
public partial class SO_ExtraAttackV3 : SkillOutcome
{
	/// <summary>
	/// Each numeric field is held in a OBDEZA param and read through the property below, so
	/// assign through the property rather than the param.
	/// </summary>
	OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_powerType = new OBDEZA.MIntParam();
	OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	OBDEZA.MIntParam _e_extraAttackCount = new OBDEZA.MIntParam();
	
	int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
	int _element { get {return _e_element.Value;} set {_e_element.Value = value;} }
	int _powerType { get { return _e_powerType.Value; } set { _e_powerType.Value = value; } }
	float _damagePercent { get {return _e_damagePercent.Value;} set { _e_damagePercent.Value = value; } }
	int _extraAttackCount { get {return _e_extraAttackCount.Value;} set {_e_extraAttackCount.Value = value;} }
	
	/// <summary>
	/// Set when ActualActivate gives any target entries. ActualDeActivate removes entries only
	/// while this is true, so a second removal with no add in between removes nothing.
	/// </summary>
	bool _addedExtraAttack;
	readonly bool _considerDefence;
	readonly bool _checkValidity;
	readonly GetPlayersObj _getPlayersObj;
	readonly SkillCondition _skillCondition;
	/// <summary>
	/// These are the current targets. _playerMonstersPosition holds their arrayIndex values in the
	/// same order, so that Save can write positions and Load can rebuild the array from
	/// Labyrinth.LevelPlayerMonster.
	/// </summary>
	PlayerMonsterInstance[] _playerMonsterInstance;
	List<int> _playerMonstersPosition = new List<int>();
	bool _triggerAtPerformPlayerAttack1EventForType1;
	bool _showHint;
	bool _checkOthersHaveActivatedSkill;
	SkillOutcome _skillOutcomeAtEndWholeRound;
	FloatInterface _overrideExtraAttackCount;
	/// <summary>
	/// The random elements rolled for element -5, kept in the order they were added, so that
	/// removal can rebuild exactly the same entries.
	/// </summary>
	List<int> extraAttackRandomElement = new List<int>();
	
	public SO_ExtraAttackV3
	(
		int type = 1,
		int element = -1,
		float damagePercent = 1.0f,
		int extraAttackCount = 1,
		bool considerDefence = true,
		GetPlayersObj getPlayersObj = null,
		bool checkValidity = true,
		SkillCondition skillCondition = null,
		bool triggerAtPerformPlayerAttack1EventForType1 = false,
		bool showHint = false,
		bool checkOthersHaveActivatedSkill = false,
		SkillOutcome skillOutcomeAtEndWholeRound = null,
		FloatInterface overrideExtraAttackCount = null
	)
	{
		_type = type;
		_element = element;
		_considerDefence = considerDefence;
		_getPlayersObj = getPlayersObj;
		_checkValidity = checkValidity;
		_skillCondition = skillCondition;
		_damagePercent = damagePercent;
		_extraAttackCount = extraAttackCount;
		_overrideExtraAttackCount = overrideExtraAttackCount;
		_triggerAtPerformPlayerAttack1EventForType1 = triggerAtPerformPlayerAttack1EventForType1;
		_showHint = showHint;
		_checkOthersHaveActivatedSkill = checkOthersHaveActivatedSkill;
		_skillOutcomeAtEndWholeRound = skillOutcomeAtEndWholeRound;
		// The condition is activated again in _Activate, and ActualActivate deactivates it right
		// after reading its count.
		if(_skillCondition !=  null)
		{
			_skillCondition.Activate(_caster);
		}
		// These handlers are subscribed when the object is built, not on activation. _DeActivate
		// leaves them in place; only MonsterStartMergeOrIntegrationFunc removes them.
		if(checkOthersHaveActivatedSkill)
		{
			SkillInstance.afterSkillCancelEvent += AfterSkillCancelEvent;
			SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
			SkillInstance.monsterStartMergeOrIntegrationEvent += MonsterStartMergeOrIntegrationFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc2;
		}
	}

	
	/// <summary>
	/// Drops every handler the constructor added, and the end-of-round outcome handler too.
	/// </summary>
	void MonsterStartMergeOrIntegrationFunc()
	{
		SkillInstance.monsterStartMergeOrIntegrationEvent -= MonsterStartMergeOrIntegrationFunc;
		SkillInstance.afterSkillCancelEvent -= AfterSkillCancelEvent;
		SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc2;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc3;
	}
	
	/// <summary>
	/// Subscribes the collector again after a skill is cancelled. Even if it runs more than once
	/// for the same skill use, an activator already collected is skipped.
	/// </summary>
	void AfterSkillCancelEvent()
	{
		SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
	}
	
	void BeforeUseActiveSkillFunc(PlayerMonsterInstance activator)
	{
		// Adds each activator only once. For example, with targets [A], activator B gives [A, B]
		// and appends B's arrayIndex to the positions, while A again changes nothing.
		if(_playerMonsterInstance !=  null)
		{
			if(!_playerMonsterInstance.Contains(activator))
			{
				_playerMonstersPosition.Add(activator.arrayIndex);
				var temp = new PlayerMonsterInstance[_playerMonsterInstance.Length + 1];
				_playerMonsterInstance.CopyTo(temp, 0);
				temp[_playerMonsterInstance.Length] = activator;
				_playerMonsterInstance = temp.ToArray();
			}
		}
		else
		{
			_playerMonstersPosition.Add(activator.arrayIndex);
			_playerMonsterInstance = new[]{activator};
		}
	}

	/// <summary>
	/// Layout: the flag (1 or 0), then, only if the flag is set, the target count followed by one
	/// arrayIndex per target. Load reads the same fields in the same order. For example, two
	/// targets at positions 0 and 2 write 1, 2, 0, 2; no targets write 1, 0.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _checkOthersHaveActivatedSkill?1:0;
		if(_checkOthersHaveActivatedSkill)
		{
			saveArray[saveArrayCounter++] = _playerMonsterInstance !=  null? _playerMonsterInstance.Count():0;
			if(_playerMonsterInstance !=  null)
			{
				foreach(int i in _playerMonstersPosition)
				{
					saveArray[saveArrayCounter++] = i;
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the layout Save wrote. A count of 0 leaves the targets as they were. The flag read
	/// here replaces the constructor's value, but the event subscriptions made in the constructor
	/// stay as they are.
	/// </summary>
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_checkOthersHaveActivatedSkill = saveArray[saveArrayCounter++] ==  1?true:false;
		if(_checkOthersHaveActivatedSkill)
		{
			int length = saveArray[saveArrayCounter++];
			if(length > 0)
			{
				PlayerMonsterInstance[] temp = new PlayerMonsterInstance[length];
				for(int i = 0; i < length; i++)
				{
					_playerMonstersPosition.Add(saveArray[saveArrayCounter]);
					// Each saved position is used both as the stored position and as the index
					// into Labyrinth.LevelPlayerMonster. The counter advances only on this second
					// read.
					temp[i] = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
				}
				_playerMonsterInstance = temp;
			}
		}
	}
	
	protected override void _Activate()
	{
		// Drops elements rolled by an earlier activation before any new ones are recorded.
		extraAttackRandomElement.Clear();
		if(_caster ==  null)
		{
			return;
		}
		if(_overrideExtraAttackCount !=  null)
		{
			_overrideExtraAttackCount.Activate();
		}
		// Type 2 skips the validity check and adds the attacks whenever the player-attack event
		// fires.
		if(_type ==  2)
		{
			if(Game.runtimeData.isCoopMode)
			{
				SkillInstance.performPlayerAttackAfterSync1Event += ActualActivate;
			}
			else
			{
				SkillInstance.performPlayerAttack1Event += ActualActivate;
			}
			SkillInstance.endWholeRoundEvent +=EndWholeRoundFunc;
		}
		else if(_checkValidity)
		{
			if(_triggerAtPerformPlayerAttack1EventForType1)
			{
				SkillInstance.performPlayerAttack1Event += StartProcessPlayerRoundFunc;
			}
			else
			{
				SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
			}
			
			SkillInstance.endWholeRoundEvent +=EndWholeRoundFunc;
		}
		else
		{
			// Without validity checking no end-of-round handler is subscribed, so these attacks
			// stay until _DeActivate.
			ActualActivate();
		}
		if(_skillCondition !=  null)
		{
			_skillCondition.Activate(_caster);
		}

		if(_showHint && _playerMonsterInstance !=  null)
		{
			// This uses _playerMonsterInstance only if it was already filled before activation, for
			// example by Load or by collected activators.
			_playerMonsterInstance.ToList().ForEach(m => {
				SkillInstance.DisplayPlayerFaceHint(m);
			});
		}

		if(_skillOutcomeAtEndWholeRound !=  null)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc3;
		}
	}
	
	protected override void _DeActivate()
	{
		if(_caster ==  null)
		{
			return;
		}
		if(_overrideExtraAttackCount !=  null)
		{
			_overrideExtraAttackCount.DeActivate();
		}
		// Entries are removed before the handlers. Removing a handler that was never added has no
		// effect, so each possible subscription is removed whatever path _Activate took.
		ActualDeActivate();
		if(Game.runtimeData.isCoopMode)
		{
			SkillInstance.performPlayerAttackAfterSync1Event -= ActualActivate;
		}
		else
		{
			SkillInstance.performPlayerAttack1Event -= ActualActivate;
		}
		SkillInstance.endWholeRoundEvent -=EndWholeRoundFunc;
		SkillInstance.performPlayerAttack1Event -= StartProcessPlayerRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		SkillInstance.endWholeRoundEvent -=EndWholeRoundFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc3;

		if(_showHint && _playerMonsterInstance !=  null)
		{
			_playerMonsterInstance.ToList().ForEach(m => {
				SkillInstance.DisplayPlayerFaceHint(m);
			});
		}
	}
	
	void StartProcessPlayerRoundFunc()
	{
		if(_isValidDelegate())
		{
			ActualActivate();
		}
	}
	
	void EndWholeRoundFunc3()
	{
		if(_skillOutcomeAtEndWholeRound !=  null)
		{
			_skillOutcomeAtEndWholeRound.Activate(null, _caster, false);
		}
	}
	
	/// <summary>
	/// In collected-activator mode the round ends by removing the attacks and forgetting the
	/// collected monsters, so the next round collects from scratch.
	/// </summary>
	void EndWholeRoundFunc2()
	{
		if(Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			if(_checkOthersHaveActivatedSkill)
			{
				ActualDeActivate();
				_playerMonsterInstance = null;
				_playerMonstersPosition.Clear();
			}
		}
	}
	
	void EndWholeRoundFunc()
	{
		if(Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			ActualDeActivate();
		}
	}
	
	/// <summary>
	/// _powerType copies _type into every entry. The attack count comes from the override, then
	/// from the condition, which wins if both are set. Targets are either the collected activators
	/// or, otherwise, the GetPlayersObj result for the caster, or the caster alone.
	/// </summary>
	void ActualActivate()
	{
		_powerType = _type;
		if(_overrideExtraAttackCount !=  null)
		{
			_extraAttackCount = (int)_overrideExtraAttackCount.Value;
		}
		if(_skillCondition !=  null)
		{
			_extraAttackCount = _skillCondition.GetInt();
		}
		// Caps the entries added per target. For example, a condition value of 45 gives 30 attacks
		// per target.
		if(_extraAttackCount > 30)
		{
			_extraAttackCount = 30;
		}
		if(_skillCondition !=  null)
		{
			// The condition is read once per application and then switched off; _Activate switches
			// it on again on the next activation.
			_skillCondition.DeActivate();
		}
		if(!_checkOthersHaveActivatedSkill)
		{
			if(_getPlayersObj != null)
			{
				_getPlayersObj.SetPlayerMonsterInstance(_caster);
				_playerMonsterInstance = _getPlayersObj.Value;
			}
			else
			{
				_playerMonsterInstance = new []{_caster};
			}
		}
		if(_playerMonsterInstance !=  null)
		{
			for(int index = 0; index < _playerMonsterInstance.Length; index++)
			{
				if(_playerMonsterInstance[index] != null)
				{
					_addedExtraAttack = true;
					_playerMonsterInstance[index].haveExtraAttack.SetTrue(this);
					for(int i = 0; i < _extraAttackCount; i++)
					{
						// Element -1 uses the target's own element. Element -5 rolls 1 to 5, since
						// Random.Range with ints excludes its upper bound. Any other value is used
						// as given.
						if(_element ==  -1)
						{
							_playerMonsterInstance[index].extraAttackElement.Add(new ExtraAttackData(_playerMonsterInstance[index].mData.mElement, _damagePercent, _considerDefence, false, _powerType));
						}
						else
						if(_element ==  -5)
						{
							int temp = Random.Range(1, 6);
							extraAttackRandomElement.Add(temp);
							_playerMonsterInstance[index].extraAttackElement.Add(new ExtraAttackData(temp, _damagePercent, _considerDefence, false, _powerType));
						}
						else
						{
							_playerMonsterInstance[index].extraAttackElement.Add(new ExtraAttackData(_element, _damagePercent, _considerDefence, false, _powerType));
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes entries by building ExtraAttackData values with the same arguments used when adding:
	/// element, _damagePercent, _considerDefence, false and _powerType, with the same
	/// _extraAttackCount per target. For -5, the rolled elements are used in the order they were
	/// added, target by target, which matches the adding loop.
	/// </summary>
	void ActualDeActivate()
	{
		if(_addedExtraAttack && _playerMonsterInstance !=  null)
		{
			int aerCounter = 0;
			for(int index = 0; index < _playerMonsterInstance.Length; index++)
			{
				if(_playerMonsterInstance[index] != null)
				{
					_playerMonsterInstance[index].haveExtraAttack.SetFalse(this);
					for(int i = 0; i < _extraAttackCount; i++)
					{
						if(_element ==  -1)
						{
							_playerMonsterInstance[index].extraAttackElement.Remove(new ExtraAttackData(_playerMonsterInstance[index].mData.mElement, _damagePercent, _considerDefence, false, _powerType));
						}
						else
						if(_element ==  -5)
						{
							_playerMonsterInstance[index].extraAttackElement.Remove(new ExtraAttackData(extraAttackRandomElement[aerCounter++], _damagePercent, _considerDefence, false, _powerType));
						}
						else
						{
							_playerMonsterInstance[index].extraAttackElement.Remove(new ExtraAttackData(_element, _damagePercent, _considerDefence, false, _powerType));
						}
					}
				}
			}
		}
		// Cleared even when nothing was removed, so the next activation starts with no rolled
		// elements.
		extraAttackRandomElement.Clear();
		_addedExtraAttack = false;
	}
}
