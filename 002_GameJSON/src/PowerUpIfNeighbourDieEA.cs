/*
 * Gives an enemy a one-time power-up when another enemy in the battle zone dies. Death is checked
 * at the end of each whole round in which the player moved, or in which enemy rounds are forced
 * down. The default type multiplies the enemy's attack and defence. Type 1 instead replaces this
 * enemy's damage to the player with a fixed share of the player's max HP, raising that share and
 * multiplying defence on power-up. The living-enemy count from the previous check is kept so that
 * enemies removed from the battle zone also count as deaths. Game over, a successful retry and
 * deactivation remove the power-up, and Save and Load keep the flag and the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class PowerUpIfNeighbourDieEA : NewEnemyAttribute
{
    [MyLabel("編號"), LabelRead] private MIntParam _e_id = new MIntParam();
    [MyLabel("類型"), LabelRead] private MIntParam _e_type = new MIntParam();

    [MyLabel("傷害Buff"), LabelRead] private MFloatParam _e_argument0 = new MFloatParam();
    [MyLabel("血量Buff"), LabelRead] private MFloatParam _e_argument1 = new MFloatParam();
    [MyLabel("防禦Buff"), LabelRead] private MFloatParam _e_argument2 = new MFloatParam();
    [MyLabel("鄰怪數量(動態)"), LabelRead] private MIntParam _e_numEnemiesThisRound = new MIntParam();
    [MyLabel("玩家扣血比例(動態;依類型)"), LabelRead] private MFloatParam _e_damagePlayerHPPercent = new MFloatParam();

    private bool _powerUp;
    private GameObject fieldEffectGO;
    private FieldAnimation fieldAnimate;
    /// <summary>
    /// Base values for the field effect, each raised by a fixed step in InitFieldAnimation.
    /// </summary>
    private float rate = 1.2f, speed = 0.15f, alphaPercent = 35.15625f / 100.0f, life = 2.0f, size = 20.0f;

    /// <summary>
    /// argument0 is the attack multiplier for the default type, or the base HP share for type 1.
    /// argument1 is the defence multiplier or the powered HP share. argument2 is used only by type
    /// 1, as its defence multiplier.
    /// </summary>
    public PowerUpIfNeighbourDieEA(int id, int type, float argument0, float argument1 = 1.0f, float argument2 = 1.0f)
        : base()
    {
        _id = id;
        _type = type;
        _argument0 = argument0;
        _argument1 = argument1;
        _argument2 = argument2;
    }

    int _id { get { return _e_id.Value; } set { _e_id.Value = value; } }
    int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

    float _argument0 { get { return _e_argument0.Value; } set { _e_argument0.Value = value; } }
    float _argument1 { get { return _e_argument1.Value; } set { _e_argument1.Value = value; } }
    float _argument2 { get { return _e_argument2.Value; } set { _e_argument2.Value = value; } }
    int _numEnemiesThisRound { get { return _e_numEnemiesThisRound.Value; } set { _e_numEnemiesThisRound.Value = value; } }
    float _damagePlayerHPPercent { get { return _e_damagePlayerHPPercent.Value; } set { _e_damagePlayerHPPercent.Value = value; } }

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            switch (_type)
            {
                default:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON018);
                    break;

                case 1:
                    _enemyInstance.DisplayBossIcon(new IconIndex[] { IconIndex.ICON230, IconIndex.ICON018 });
                    SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
                    // Type 1 starts dealing the base share right away, before any neighbour dies.
                    _damagePlayerHPPercent = _argument0;
                    break;
            }

            // With only one enemy in the wave there is no neighbour to lose, so the round check
            // and the removal hooks are never subscribed.
            if (Game.runtimeData.currentWave.enemies.Count > 1)
            {
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                SkillInstance.gameOverEvent += RemovePowerUp;
                SkillInstance.retrySuccessEvent += RemovePowerUp;
            }

            if (RestoreGameplay.useNewEnemy)
            {
                UpdateNumEnemiesThisRound();
            }
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.gameOverEvent -= RemovePowerUp;
        SkillInstance.retrySuccessEvent -= RemovePowerUp;
        SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;

        RemovePowerUp();
    }

    private void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
    {
        // This applies only to attacks from the enemy that owns this attribute; a share of zero
        // leaves the damage untouched.
        if (enemyInstance == _enemyInstance && _damagePlayerHPPercent != 0.0f)
        {
            ignoreIncreaseDamage = true;
            ignoreReduceDamage = 2;
            ignoreSideEffect = true;
            // The ignore flags stop other modifiers from changing the result. Example: max HP 1000
            // and share 0.3 give damage -300.
            damage = -PlayerData.mMaxHP * _damagePlayerHPPercent;

            // At a share of 1.0 or more the damage gets one more point subtracted, so max HP 1000
            // gives -1001.
            if (_damagePlayerHPPercent >= 1.0f)
            {
                damage--;// -1
            }
        }
    }

    private void EndWholeRoundFunc()
    { 
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {

            // The count is refreshed only inside this branch, so once powered up, or once the
            // enemy is dead, _numEnemiesThisRound keeps its last value.
            if (_enemyInstance != null && !_enemyInstance.isDead && !_powerUp && PlayerData.mCurrentHP >= 1.0f)
            {
                bool neighbourDied = false;

                // Fewer enemies than the last counted living total means at least one has been
                // removed since the previous check.
                if (Labyrinth.BattleZoneEnemy.Count < _numEnemiesThisRound)
                {
                    neighbourDied = true;
                }
                else
                { 
                    for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                    {
                        // Otherwise it looks for another enemy still in the list with HP at or
                        // below zero; this enemy itself is skipped.
                        if (Labyrinth.BattleZoneEnemy[i] != null && Labyrinth.BattleZoneEnemy[i] != _enemyInstance && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP <= 0.0f)
                        {
                            neighbourDied = true;
                            break;
                        }
                    }
                }

                if (neighbourDied)
                {
                    PowerUp();
                }

                // The count includes this enemy and is taken after the check, so the next round
                // compares against the survivors of this one.
                UpdateNumEnemiesThisRound();
            }
        }
    }

    private void PowerUp()
    {
        if (_enemyInstance != null)
        {
            // The _powerUp guard keeps the multipliers from stacking when PowerUp is reached from
            // both a round check and a Load.
            if (!_powerUp)
            {
                switch (_type)
                {
                    default:
                        // The multipliers are registered with this as owner, which lets
                        // RemovePowerUp remove exactly these entries.
                        _enemyInstance.mData.mAttackManager.Multiply(_argument0, this);
                        _enemyInstance.mData.mDefenceManager.Multiply(_argument1, this);
                        break;

                    case 1:
                        _damagePlayerHPPercent = _argument1;
                        _enemyInstance.mData.mDefenceManager.Multiply(_argument2, this);
                        break;
                }

                InitFieldAnimation();
            }
            _powerUp = true;
        }
    }

    private void RemovePowerUp()
    {
        if (_enemyInstance != null)
        {
            if (_powerUp)
            {
                switch (_type)
                {
                    default:
                        _enemyInstance.mData.mAttackManager.Remove(this);
                        _enemyInstance.mData.mDefenceManager.Remove(this);
                        break;

                    case 1:
                        // Type 1 falls back to the base share rather than to zero, so the enemy
                        // keeps its unboosted HP-share damage.
                        _damagePlayerHPPercent = _argument0;
                        _enemyInstance.mData.mDefenceManager.Remove(this);
                        break;
                }

                RemoveFieldAnimation();
            }
            _powerUp = false;
        }
    }

    private void UpdateNumEnemiesThisRound()
    {
        // Counts non-null battle-zone enemies with HP above zero, including this one.
        _numEnemiesThisRound = 0;

        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (Labyrinth.BattleZoneEnemy[i] != null && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0.0f)
            {
                _numEnemiesThisRound++;
            }
        }
    }

    private void InitFieldAnimation()
    {
        // The field object is created once and reused on later power-ups; RemoveFieldAnimation
        // only shrinks it.
        if (fieldEffectGO == null || fieldAnimate == null)
        {
            fieldEffectGO = (GameObject)GameObject.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
            // GetComponentsInChildren includes the root's own Transform at index 0, so index 1 is
            // the first descendant, which must carry the FieldAnimation.
            fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
            fieldAnimate.ChangeColor();
            fieldEffectGO.transform.Translate(0, 0, 1);
            fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        }

        float power = 1.0f;
        // With power 1 the values become speed 1.0, alpha 0.859375, rate 4.5, life 1.0 and size
        // 23.5.
        fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * power, alphaPercent + 0.5078125f * power, rate + 3.3f * power, life - power, size + 3.5f * power);
    }

    private void RemoveFieldAnimation()
    {
        if (fieldAnimate != null)
        {
            fieldAnimate.mode = FieldAnimation.AnimateMode.Shrink;

            if (fieldAnimate.powerFiled_PS != null)
            {
                fieldAnimate.powerFiled_PS.Stop();
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // The layout is a length word of 2, followed by the power-up flag and the living-enemy
        // count.
        int infoCounter = saveArrayCounter++;
        saveArray[saveArrayCounter++] = _powerUp ? 1 : 0;
        saveArray[saveArrayCounter++] = _numEnemiesThisRound;
        saveArray[infoCounter] = saveArrayCounter - infoCounter - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int pId = 0;

            // Going through PowerUp reapplies the multipliers and the field effect instead of only
            // setting the flag.
            if (saveArray[pId++] == 1)
            {
                PowerUp();
            }
            _numEnemiesThisRound = saveArray[pId++];
        }
    }
}
