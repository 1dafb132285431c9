/*
 * Gives an enemy a timed buff the first time it is hurt after activation. The buff spawns a field
 * effect, changes defence and attack through the enemy's managers with this attribute as owner,
 * and subscribes to round-end and, optionally, separate-attack events. _roundLeft counts down at
 * each whole-round end in which the player moved, and RemoveStatus undoes everything when it
 * reaches zero. While buffed, each separate attack by this enemy schedules one extra attack. Save
 * and Load keep the remaining round count so a reloaded game reapplies the buff.
 */
using UnityEngine;
using System.Collections;
using OBDEZA;
// 被攻击后，在数回合内自身伤害，防御增加，并且发动额外一次攻击

public class ChangeAbilityAfterBeingAttack_EA : NewEnemyAttribute
{
    /// <summary>
    /// Number of extra attacks scheduled per separate attack; StartAdditionalEnemyAttack loops this
    /// many times.
    /// </summary>
    const int _hitNum = 1;
    readonly int _initRound;
    /// <summary>
    /// -100 marks a buff that has not been triggered yet; once triggered, the count never returns
    /// to -100, so later hits do not start the buff again.
    /// </summary>
    int _roundLeft = -100;
    float rate = 1.2f;
    float speed = 0.15f;
    float alphaPercent = 0.3515625f;
    float life = 2f;
    float size = 20;
    /// <summary>
    /// Settings are kept in MFloatParam and MIntParam wrappers; the properties below read and write
    /// them, with the flags stored as 1 for true and 0 for false.
    /// </summary>
    MFloatParam _e_damagePercent = new MFloatParam();
    MFloatParam _e_defencePercent = new MFloatParam();
    MIntParam _e_isDamageAbsoluteValue = new MIntParam();
    MIntParam _e_isDefenceAbsoluteValue = new MIntParam();
    MIntParam _e_hasAdditionalAttack = new MIntParam();

    float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
    float _defencePercent { get { return _e_defencePercent.Value; } set { _e_defencePercent.Value = value; } }
    bool _isDamageAbsoluteValue { get { return _e_isDamageAbsoluteValue.Value != 0; } set { _e_isDamageAbsoluteValue.Value = value ? 1 : 0; } }
    bool _isDefenceAbsoluteValue { get { return _e_isDefenceAbsoluteValue.Value != 0; } set { _e_isDefenceAbsoluteValue.Value = value ? 1 : 0; } }
    bool _hasAdditionalAttack { get { return _e_hasAdditionalAttack.Value != 0; } set { _e_hasAdditionalAttack.Value = value ? 1 : 0; } }
    GameObject fieldEffectGO;
    FieldAnimation fieldAnimate;
    /// <summary>
    /// The two percents are used as multipliers or as absolute values depending on the matching
    /// flag, which AddStatus checks.
    /// </summary>
    public ChangeAbilityAfterBeingAttack_EA(int initRound, float damagePercent = 20f, float defencePercent = 20f, bool isDamageAbsoluteValue = false, bool isDefenceAbsoluteValue = false, bool hasAdditionalAttack = true)
    {
        _initRound = initRound;
        _damagePercent = damagePercent;
        _defencePercent = defencePercent;
        _isDamageAbsoluteValue = isDamageAbsoluteValue;
        _isDefenceAbsoluteValue = isDefenceAbsoluteValue;
        _hasAdditionalAttack = hasAdditionalAttack;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON018);
        SkillInstance.finishHurtEnemyEvent += FinishHurtEnemyFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.finishHurtEnemyEvent -= FinishHurtEnemyFunc;
        // RemoveStatus also runs when the buff never started; DeActivateEffect then returns early,
        // and removing an unsubscribed handler from a C# event does nothing.
        RemoveStatus();
    }

    void InitEffect()
    {
        fieldEffectGO = (GameObject)Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
        // GetComponentsInChildren includes the root's own Transform at index 0, so index 1 is the
        // first descendant, which carries the FieldAnimation.
        fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
        fieldAnimate.ChangeColor();
        fieldEffectGO.transform.Translate(0, 0, 1);
        fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        float newBuffValue = 1f;
        // With newBuffValue 1 these arguments are speed 1.0, alpha 0.859375, rate 4.5, life 1 and
        // size 23.5.
        fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * newBuffValue, alphaPercent + 0.5078125f * newBuffValue, rate + 3.3f * newBuffValue, life - 1 * newBuffValue, size + 3.5f * newBuffValue);
    }

    void DeActivateEffect()
    {
        // No effect exists when the buff never started or when AddStatus skipped it for a dead
        // enemy.
        if (fieldAnimate == null)
        {
            return;
        }
        fieldAnimate.mode = 2;
        if (fieldAnimate.powerFiled_PS == null)
        {
            return;
        }
        fieldAnimate.powerFiled_PS.Stop();
    }

    void FinishHurtEnemyFunc(EnemyInstance enemyInstance)
    {
        // Only a hit on this attribute's own enemy, and only before the first trigger, starts the
        // buff.
        if (enemyInstance == _enemyInstance && _roundLeft == -100)
        {
            _roundLeft = _initRound;
            AddStatus();
        }
    }

    void AddStatus()
    {
        // For a dead enemy nothing is applied, but _roundLeft was already set, so the buff cannot
        // trigger later.
        if (_enemyInstance.mData.mCurrentHP <= 0)
        {
            return;
        }
        InitEffect();
        if (!_isDefenceAbsoluteValue)
        {
            // Passing this as the owner lets RemoveStatus take back exactly these modifiers.
            _enemyInstance.mData.mDefenceManager.Multiply(_defencePercent, this);
        }
        else
        {
            _enemyInstance.mData.mDefenceManager.SetAbs(_defencePercent, 0, this);
        }
        if (!_isDamageAbsoluteValue)
        {
            _enemyInstance.mData.mAttackManager.Multiply(_damagePercent, this);
        }
        else
        {
            _enemyInstance.mData.mAttackManager.SetAbs(_damagePercent, 0, this);
        }
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        if (_hasAdditionalAttack)
        {
            SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        }
    }

    void RemoveStatus()
    {
        DeActivateEffect();
        _enemyInstance.mData.mDefenceManager.Remove(this);
        _enemyInstance.mData.mAttackManager.Remove(this);
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    void EndWholeRoundFunc()
    {
        // Rounds in which the player did not move are not counted.
        if (!Puzzle.protectedData.haveMoved)
        {
            return;
        }
        _roundLeft--;
        // Example: with initRound 3, moved rounds take the count to 2, 1 and 0, and the buff ends
        // at the third.
        if (_roundLeft <= 0)
        {
            RemoveStatus();
        }
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            // When this attribute type is blocked, neither the extra time nor the extra attack is
            // added.
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
            {
                return;
            }
            // The 0.2 s added here matches the wait before the extra attack in
            // StartAdditionalEnemyAttack.
            additionalSeparateTime += 0.2f;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
        }
    }

    IEnumerator StartAdditionalEnemyAttack()
    {
        for (int i = 0; i < _hitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // Checked after the wait, because the enemy may die or be hidden during it.
            if (_enemyInstance.isDead || _enemyInstance.waitingToDie || _enemyInstance.hided)
            {
                yield break;
            }
            Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes two ints, a 1 and then the round count, advancing the counter by two.
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = _roundLeft;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
        {
            return;
        }
        // The round count is read from the first element of the array passed in.
        _roundLeft = saveArray[0];
        // Only a positive count reapplies the buff; an untriggered (-100) or used-up count leaves
        // it off.
        if (_roundLeft > 0)
        {
            AddStatus();
        }
    }
}
