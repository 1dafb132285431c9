/*
 * Makes one enemy strengthen all the others. On activation it shows its icons and multiplies the
 * attack and defence of every other non-null enemy in Labyrinth.BattleZoneEnemy, registering each
 * change with this instance as owner so _DeActivate can withdraw exactly those changes. It also
 * spawns a field effect under each buffed enemy, and hooks that enemy's dieEvent so the effect
 * stops when the enemy dies. Types 1 and 2 also heal the other enemies at the end of each whole
 * round.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffOtherEnemyEA : NewEnemyAttribute
{
    private GameObject fieldEffectGO;
    private float rate = 1.2f;
    private float speed = .15f;
    /// <summary>
    /// Sums to 0.3515625, the starting alpha handed to SetSpeedAndAlpha.
    /// </summary>
    private float alphaPercent = .125f+.2265625f;
    private float life = 2.0f;
    private float size = 20f;
    /// <summary>
    /// One entry per buffed enemy, found again through GetEnemyInstance when that enemy's effect is
    /// removed.
    /// </summary>
    private List<FieldAnimation> fieldAnimate = new List<FieldAnimation>();

    /// <summary>
    /// Only the value is held here; the private properties below read and write it.
    /// </summary>
    private OBDEZA.MFloatParam _e_buffAttackPercent = new OBDEZA.MFloatParam();//I_, Debug
    private OBDEZA.MFloatParam _e_buffDefencePercent = new OBDEZA.MFloatParam();//I_
    private OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();//I, I_ //0:normal,1:boss,2:old boss

    /// <summary>
    /// A factor of 1 means no change: _Activate and _DeActivate skip that manager whenever the
    /// factor equals 1f.
    /// </summary>
    public BuffOtherEnemyEA(float buffAttackPercent = 1, float buffDefencePercent = 1, int type = 0)
    {
        _buffAttackPercent = buffAttackPercent;
        _buffDefencePercent = buffDefencePercent;
        _type = type;
    }

    private float _buffAttackPercent { get { return _e_buffAttackPercent.Value; } set { _e_buffAttackPercent.Value = value; } }//I_, Debug
    private float _buffDefencePercent { get { return _e_buffDefencePercent.Value; } set { _e_buffDefencePercent.Value = value; } }//I_
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }//I, I_ //0:normal,1:boss,2:old boss

    protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            switch (_type)
            {
                case 1:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON018, IconIndex.ICON082);
                    break;
                case 2:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON018, IconIndex.ICON082);
                    break;
                default:
                    _enemyInstance.DisplayBossIcon(IconIndex.ICON018);
                    break;
            }

            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                EnemyInstance enemyInstance_ = Labyrinth.BattleZoneEnemy[i];
                if (enemyInstance_ != null)
                {
                    // The holder itself is never buffed, never gets a field effect and is never
                    // healed.
                    if (enemyInstance_ != _enemyInstance)
                    {
                        if (_buffAttackPercent != 1f)
                        {
                            enemyInstance_.mData.mAttackManager.Multiply(_buffAttackPercent, this);
                        }
                        if (_buffDefencePercent != 1f)
                        {
                            enemyInstance_.mData.mDefenceManager.Multiply(_buffDefencePercent, this);
                        }


                        // Hooking dieEvent before the effect is spawned means a later death
                        // removes this enemy's animation.
                        enemyInstance_.dieEvent += RemoveFieldAnimation;
                        InitFieldAnimation(enemyInstance_);
                    }
                }
            }

            // Only types 1 and 2 get the end-of-round heal; type 0 subscribes nothing here.
            switch (_type)
            {
                case 1:
                case 2:
                    SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                    break;
            }
        }
    }
    /// <summary>
    /// Walks the zone list as it is now, so only enemies still present lose their buffs;
    /// Remove(this) withdraws just the multipliers this instance added.
    /// </summary>
    protected override void _DeActivate()
    {
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            EnemyInstance enemyInstance_ = Labyrinth.BattleZoneEnemy[i];
            if (enemyInstance_ != null)
            {
                if (enemyInstance_ != _enemyInstance)
                {
                    if (_buffAttackPercent != 1f)
                    {
                        enemyInstance_.mData.mAttackManager.Remove(this);
                    }
                    if (_buffDefencePercent != 1f)
                    {
                        enemyInstance_.mData.mDefenceManager.Remove(this);
                    }



                    enemyInstance_.dieEvent -= RemoveFieldAnimation;
                    RemoveFieldAnimation(enemyInstance_);
                }
            }
        }
        // Runs for every type; removing a handler that was never added leaves the event unchanged.
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }
    private void EndWholeRoundFunc()
    {
        // Heals only on rounds where the player moved or enemy rounds are being reduced. For
        // example, with max HP 800, type 1 heals 400 and type 2 heals 800; type 0 stays at 0 and
        // skips the loop.
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            float percentAmount = 0;
            switch (_type)
            {
                case 1:
                    percentAmount = .5f;
                    break;
                case 2:
                    percentAmount = 1;
                    break;
            }
            if (percentAmount > 0)
            {
                for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                {
                    EnemyInstance enemyInstance_ = Labyrinth.BattleZoneEnemy[i];
                    if (enemyInstance_ != null)
                    {
                        if (enemyInstance_ != _enemyInstance)
                        {
                            enemyInstance_.Heal(enemyInstance_.mData.mMaxHP * percentAmount);
                        }
                    }
                }
            }
        }
    }

    private void InitFieldAnimation(EnemyInstance enemyInstance)
    {
        fieldEffectGO = (GameObject)GameObject.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(enemyInstance.effectPos.x, SkillEffect.enemyFootY, enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
        // Index 0 of GetComponentsInChildren is the root's own Transform, so index 1 is the first
        // child, which must carry the FieldAnimation.
        FieldAnimation fieldAnimate_ = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
        fieldAnimate_.enabled = true;
        fieldAnimate_.powerFiled_PS.Play();
        fieldEffectGO.transform.Translate(0, 0, 1);
        fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

        // With percentFromZero at 0 every added term vanishes, so the call passes speed 0.15,
        // alpha 0.3515625, rate 1.2, life 2 and size 20.
        float percentFromZero = 0;
        fieldAnimate_.SetSpeedAndAlpha(speed + 0.85f * percentFromZero, alphaPercent + 0.5078125f * percentFromZero, rate + 3.3f * percentFromZero, life - percentFromZero, size + 3.5f * percentFromZero);
        fieldAnimate_.SetEnemyInstance(enemyInstance);
        fieldAnimate.Add(fieldAnimate_);
    }
    /// <summary>
    /// Called from dieEvent and from _DeActivate; only the first matching animation is handled
    /// before the break, so a second call for the same enemy finds no match.
    /// </summary>
    private void RemoveFieldAnimation(EnemyInstance enemyInstance)
    {
        for (int i = 0; i < fieldAnimate.Count; i++)
        {
            FieldAnimation fieldAnimate_ = fieldAnimate[i];
            if (fieldAnimate_ != null)
            {
                if (fieldAnimate_.GetEnemyInstance() == enemyInstance)
                {
                    fieldAnimate_.mode = 2;
                    if (fieldAnimate_.powerFiled_PS != null)
                    {
                        fieldAnimate_.powerFiled_PS.Stop();
                    }
                    fieldAnimate.Remove(fieldAnimate_);
                    break;
                }
            }
        }
    }
}
