/*
 * Applies an enemy attribute effect to the enemy this outcome belongs to, either at once or when a
 * game event fires, as chosen by the activation time given to the constructor. Activation either
 * calls ActualActive directly or subscribes it, or a handler that leads to it, to the round-start,
 * round-end or damage event. Deactivation removes all three subscriptions and deactivates the
 * attribute. ActualActive, Save and Load share the _activated flag, and the attribute is built
 * lazily from the stored id when only the id constructor was used.
 */
using UnityEngine;

public class SO_EnemyAttribute : SkillOutcome {
    #region Main
    public EnemyAttribute _enemyAttribute;
    bool _activated = false;
    SkillActiviateTime _skillActiviateTime;

    OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    int _id {
        get {
            return _e_id.Value;
        }
        set {
            _e_id.Value = value;
        }
    }

    /// <summary>
    /// Leaves the attribute null; ActualActive, EnemyAttackEvent and Load build it from this id the
    /// first time they need it.
    /// </summary>
    public SO_EnemyAttribute(int id) {
        _id = id;
    }

    public SO_EnemyAttribute(EnemyAttribute enemyAttribute, SkillActiviateTime skillActiviateTime = SkillActiviateTime.None) {
        _enemyAttribute = enemyAttribute;
       _skillActiviateTime = skillActiviateTime;
    }

    #endregion

    #region state
    protected override void _Activate() {
        switch(_skillActiviateTime) {
            case SkillActiviateTime.None:
                ActualActive();
                break;
            case SkillActiviateTime.EnemyHPBelow_FirstOnly:
                SkillInstance.startProcessEnemyRoundEvent += ActualActive;
                break;
            case SkillActiviateTime.EnterBattleZone_And_EachRound:
                 // During a restore or monster merge the immediate activation is skipped, but the
                 // end-of-round subscription is still added.
                 if(!(RestoreGameplay.isRestoring || RestoreGameplay.isMergingMonster || RestoreGameplay.isIntegratingOrMergingMonster)) {
                    ActualActive();
                }
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
            case SkillActiviateTime.EnemyAttack:
                SkillInstance.alterToPlayerDamage2Event += EnemyAttackEvent;
                break;
            case SkillActiviateTime.EachRound:
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
        }
    }
    #endregion
    void ActualActive() { 
        switch(_skillActiviateTime) {
            // This variant fires at most once: after the first successful run, every later
            // round-start call returns here.
            case SkillActiviateTime.EnemyHPBelow_FirstOnly:
                if(_activated) {
                    return;
                }
                break;
            case SkillActiviateTime.EnterBattleZone_And_EachRound:
            case SkillActiviateTime.EachRound:                
                // For the repeating variants, a later run first lets a NewEnemyAttribute do its
                // semi-activation, then falls through to activate again.
                if(_activated && _isValidDelegate()) {
                    if(_enemyAttribute is NewEnemyAttribute ) {
                        (_enemyAttribute as NewEnemyAttribute)._SemiActivate();
                    }
                }
                break;
        } 
        // When the validity check fails, the flag is cleared and the game saved, so a loaded game
        // does not rebuild the attribute.
        if(!_isValidDelegate()) {
            _activated =false;
            RestoreGameplay.SaveGame(false);            
            return;
        }

        _activated = true;
        if(_enemyAttribute == null) {
            _enemyAttribute = EnemyAttribute.SkillInit(_id);
        }
        _enemyAttribute.Activate(_enemyInstance);
        RestoreGameplay.SaveGame(false);
    }

    void EndWholeRoundFunc() {
            // Round-end activation happens only in rounds where haveMoved is set.
            if (Puzzle.protectedData.haveMoved) {
                ActualActive();
            }
    }
    void EnemyAttackEvent(ref float damage, EnemyInstance enemyInstance, int element,bool directAttack,int ignoreReduceDamage,bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting) {
        // Only negative damage from this outcome's own enemy, outside testing, triggers this; the
        // attribute's activated state is cleared first so ActualActive applies it again.
        if (damage < 0 && enemyInstance == _enemyInstance && !isTesting) {
            if (_enemyAttribute == null) {
                _enemyAttribute = EnemyAttribute.SkillInit(_id);
            }
            _enemyAttribute.SetActivted( false);
            ActualActive();                   
        }
    }

    protected override void _DeActivate() {
        SkillInstance.startProcessEnemyRoundEvent -= ActualActive;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.alterToPlayerDamage2Event -= EnemyAttackEvent;
        if (_enemyAttribute is NewEnemyAttribute) {
            (_enemyAttribute as NewEnemyAttribute).DeActivate();
        } else if (_enemyAttribute != null) {
            bool justReturn = true;
            _enemyAttribute.DeActivate(ref justReturn);
        }
    }
    /// <summary>
    /// Writes one flag word, followed by the attribute's own data only while active; Load reads in
    /// the same order and must stay in step with it.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = _activated ? 1 : 0;
        if (_enemyAttribute != null && _activated) {
            _enemyAttribute.Save(saveArray, ref saveArrayCounter);

        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter) {
        _activated = saveArray[saveArrayCounter++]==1?true:false;
        if (_enemyAttribute == null && _activated) {
            _enemyAttribute = EnemyAttribute.SkillInit(_id);
        }
        if (_enemyAttribute != null && _activated) {
            // The attribute block starts with a count, and a zero count means nothing more was
            // stored. Example: flag 1, count 3, then three values moves the counter forward by
            // five words.
            if (saveArray[saveArrayCounter++] != 0) {
                int stop = saveArray[saveArrayCounter - 1];
                int[] saveSubArray = new int[stop];
                saveSubArray = ArrayLib.Extract(saveArray, saveArrayCounter, saveArray[saveArrayCounter - 1]);
                saveArrayCounter += saveArray[saveArrayCounter - 1];

                // A NewEnemyAttribute is given the enemy instance before its data is loaded.
                if(_enemyAttribute is NewEnemyAttribute) {
                    (_enemyAttribute as NewEnemyAttribute).SetEnemyInstance(_enemyInstance);
                }
                _enemyAttribute.Load(saveSubArray);
            }
        }
    }
}
