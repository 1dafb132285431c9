/*
 * Makes this enemy strike again several times after each of its attacks. The number of extra hits
 * grows by one for every round in which it attacked, up to a cap. The attack handler lengthens the
 * separation time and starts a coroutine that fires the extra attacks 0.2 s apart. The
 * end-of-round handler advances the count. The field effect's animation scales with the hit count
 * relative to the cap. The count is saved and loaded, and it can be reset on game over or retry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreAttackTimeMoreMultiAttack : NewEnemyAttribute
{
    public MoreAttackTimeMoreMultiAttack(int initialHitNum = 1,
        int maxMultiAttackTime = 10, bool willResetIfPlayerDied = false)
    {
        _initialHitNum = initialHitNum;
        _maxHitMultiAttactTime = maxMultiAttackTime;
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        _willResetIfPlayerDied = willResetIfPlayerDied;
    }

    /// <summary>
    /// This counts rounds with at least one attack, not single attacks, because the per-round flag
    /// limits it to one increment per round.
    /// </summary>
    private int numTimeEnemyAttacked = 0;
    private bool isAttackedThisRound = false;
    private readonly bool _willResetIfPlayerDied;
    private int _maxHitMultiAttactTime;
    private int _initialHitNum;
    /// <summary>
    /// With an initial value of 1 after 3 counted rounds this is min(4, 10) = 4; from 9 rounds on
    /// it stays at 10.
    /// </summary>
    private int HitNum
    {
        get
        {
            return Mathf.Min(_initialHitNum + numTimeEnemyAttacked, _maxHitMultiAttactTime);
        }
    }

    private FieldAnimation fieldAnimate;
    private GameObject fieldEffectGO;

    /// <summary>
    /// These are the effect's base values; SetFieldAnimateSpeedAndAlpha adds amounts that grow with
    /// the hit ratio.
    /// </summary>
    private float rate = 1.2f;
    private float speed = 0.15f;
    private float alphaPercent = 45f / 128f;
    private float life = 2f;
    private float size = 20f;

    protected override void _Activate()
    {
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // The reset hooks are only added when the option is on, but deactivation removes them
        // regardless.
        if (_willResetIfPlayerDied)
        {
            SkillInstance.gameOverEvent += RetrySuccessFunc;
            SkillInstance.retrySuccessEvent += RetrySuccessFunc;
        }

        // This creates fieldAnimate, which Load and the reset handler use through
        // SetFieldAnimateSpeedAndAlpha, so both rely on activation having run first.
        InitEffect();
    }

    protected override void _DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
        SkillInstance.gameOverEvent -= RetrySuccessFunc;

        DeActivateEffect();
    }

    private void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack,
        ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance != _enemyInstance)
            return;

        if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
            return;

        // This matches the coroutine's 0.2 s per extra hit: 3 hits add 0.6 s.
        additionalSeparateTime += 0.2f * HitNum;
        CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());

        isAttackedThisRound = true;
    }

    private IEnumerator StartAdditionalEnemyAttack()
    {
        for (int i = 0; i < HitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // Each extra hit checks the enemy's state again, so an enemy killed or hidden partway
            // through skips the remaining hits.
            if(!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
    }

    private void RetrySuccessFunc()
    {
        if (_willResetIfPlayerDied)
            numTimeEnemyAttacked = 0;
        // The effect is refreshed here so it matches the count after a reset.
        SetFieldAnimateSpeedAndAlpha();
    }

    private void InitEffect()
    {
        fieldEffectGO = (GameObject)Instantiate(Resources.Load("LittleHPMoreAttackEffect"),
            new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z),
            Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
        fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
        fieldAnimate.ChangeColor();
        fieldEffectGO.transform.Translate(0f, 0f, 1f);
        fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

        SetFieldAnimateSpeedAndAlpha();
    }

    private void DeActivateEffect()
    {
        // These null checks let deactivation run even if the effect or its particle system was
        // never created.
        if (fieldAnimate == null)
            return;
        fieldAnimate.mode = 2;
        if (fieldAnimate.powerFiled_PS == null)
            return;
        fieldAnimate.powerFiled_PS.Stop();
    }

    private void EndWholeRoundFunc()
    {
        if (isAttackedThisRound)
        {
            // The count advances once per round, whatever the number of attacks made that round.
            numTimeEnemyAttacked++;
            isAttackedThisRound = false;
        }

        Labyrinth.CalculateDisplayKiller();

        // The attribute deactivates itself once the enemy's HP reaches zero at the end of a round.
        if (_enemyInstance.mData.mCurrentHP <= 0)
        {
            DeActivate();
            return;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Two slots are written, a 1 followed by the round count, and the shared counter advances
        // by two.
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = numTimeEnemyAttacked;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray == null)
            return;
        // The count is read from index 0 of the array passed in, and the effect is then refreshed
        // to match it.
        numTimeEnemyAttacked = saveArray[0];
        SetFieldAnimateSpeedAndAlpha();
    }

    private void SetFieldAnimateSpeedAndAlpha()
    {
        float percent = 0f;
        // With a hit count of 4 and a cap of 10 the ratio is 0.4, giving a speed of 0.49, a life
        // of 1.6 and a size of 21.4.
        percent = (float)HitNum / (float)_maxHitMultiAttactTime;
        if (percent > 1f)
            percent = 1f;

        fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 130f / 256f * percent,
                        rate + 3.3f * percent, life - percent, size + 3.5f * percent);
    }
}
