/*
 * Sets the attack and recovery of every monster of one race from the highest original values among
 * monsters of another race, times a percent. Activate finds those maxima over
 * Labyrinth.LevelPlayerMonster and adds entries to each target's attack and recovery managers. A
 * static list of races already handled decides whether the target's own original value is offset
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OBDEZA;

public class ModifyAbility : PassiveSkill2
{
    MFloatParam _e_dropElement = new MFloatParam();
    MFloatParam _e_attackPercent = new MFloatParam();
    MFloatParam _e_hpPercent = new MFloatParam();
    MFloatParam _e_recoverPercent = new MFloatParam();
	int _addValueRace;
	int _raceForCal;
	bool _isFirstTime = true;
	
	/// <summary>
	/// Static, so it is shared by all instances, and each constructor replaces it with an empty
	/// list.
	/// </summary>
	static List<int> _checkRepectVal;

    public ModifyAbility(int addValueRace, int raceForCal , float attackPercent, float hpPercent = 1, float recoverPercent = 1)
    {
		_addValueRace = addValueRace;
		_raceForCal = raceForCal;
        _attackPercent = attackPercent;
        _hpPercent = hpPercent;
        _recoverPercent = recoverPercent;
		_isFirstTime = false;
		_checkRepectVal = new List<int>();
    }
    
    float _dropElement { get { return _e_dropElement.Value; } set { _e_dropElement.Value = value; } }
    float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }
    float _hpPercent { get { return _e_hpPercent.Value; } set { _e_hpPercent.Value = value; } }
    float _recoverPercent { get { return _e_recoverPercent.Value; } set { _e_recoverPercent.Value = value; } }

    public override void Activate(PlayerMonsterInstance caster)
    {
		// Read once here, so on the first activation for a race both the attack block and the
		// recovery block offset the original values, even though the attack block records the race
		// first.
		_isFirstTime = _checkRepectVal.IndexOf(_addValueRace) == -1;
        //attack percent		
        if (_attackPercent > 0)
        {
			// Starts at -1, so if no monster has _raceForCal the value stays -1 and the 0.1 check
			// below skips the change.
			float baseAttackVal = -1;
			foreach (PlayerMonsterInstance p in Labyrinth.LevelPlayerMonster) 
			{
                if (p.mData.race == _raceForCal)
				{
				    if (p.mData.mOriAttack > baseAttackVal) 
				    {
					    baseAttackVal = p.mData.mOriAttack;
                    }    
				}
			}
			
			if (baseAttackVal > 0.1f)
			{
				foreach (PlayerMonsterInstance p in Labyrinth.LevelPlayerMonster) 
				{
					if (p.mData.race == _addValueRace)
					{
						// On the first time only, adds the negative of the original attack before
						// adding the new value; a best attack of 1000 with percent 0.5 adds 500.
						if (_isFirstTime) {p.mData.mAttackManager.Add(-p.mData.mOriAttack, this);}
						p.mData.mAttackManager.Add(baseAttackVal * _attackPercent, this);
					}
				}
				
				if (_checkRepectVal.IndexOf(_addValueRace) == -1)
				{
				    _checkRepectVal.Add(_addValueRace);
				}
			}
		}

        //recovery percent
        if (_recoverPercent > 0)
        {
			// recoverPercent defaults to 1, so unless set otherwise this block runs and copies the
			// best recovery unchanged.
			float baseRecoverVal = -1;
			foreach (PlayerMonsterInstance p in Labyrinth.LevelPlayerMonster) 
			{
                if (p.mData.race == _raceForCal)
				{
				    if (p.mData.mOriRecover > baseRecoverVal) 
				    {
					    baseRecoverVal = p.mData.mOriRecover;
                    }    
				}
			}
			
			if (baseRecoverVal > 0.1f)
			{
				foreach (PlayerMonsterInstance p in Labyrinth.LevelPlayerMonster) 
				{
					if (p.mData.race == _addValueRace)
					{
						if (_isFirstTime) {p.mData.mRecoverManager.Add(-p.mData.mOriRecover, this);}
						p.mData.mRecoverManager.Add(baseRecoverVal * _recoverPercent, this);
					}
				}
				
				if (_checkRepectVal.IndexOf(_addValueRace) == -1)
				{
				    _checkRepectVal.Add(_addValueRace);
				}
			}
        }
    }
    
    /// <summary>
    /// Empty, so the entries Activate added to the managers are not removed here.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance caster)
    {
    }
}
