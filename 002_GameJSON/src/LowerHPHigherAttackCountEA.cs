/*
 * Gives this enemy extra attacks as its HP fraction drops below a list of thresholds, and
 * strengthens a field effect to match. GetAdditionalAttackCount counts how many leading thresholds
 * the HP fraction is below. When the enemy attacks, SeparateEnemyAttackFunc adds 0.2 s of
 * separation per extra attack and starts a coroutine that fires those attacks 0.2 s apart. After
 * each hit on the enemy, the field effect is tuned again to the current count.
 */
using System.Collections;
using UnityEngine;

public class LowerHPHigherAttackCountEA : NewEnemyAttribute
{
    private readonly OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private readonly OBDEZA.MFloatParam[] _lowerThanHPPercentOneMoreAttack;
    private readonly IconIndex _iconIndex;

    public LowerHPHigherAttackCountEA(int id,float[] lowerThanHPPercentOneMoreAttack,IconIndex iconIndex=IconIndex.NONE)
    {
        _id = id;
        // A missing or empty list becomes {1.1}. Any HP fraction up to 1 is below 1.1, so the
        // enemy then always gets one extra attack.
        if (lowerThanHPPercentOneMoreAttack == null || lowerThanHPPercentOneMoreAttack.Length == 0)
        {
            lowerThanHPPercentOneMoreAttack = new float[]{1.1f};
        }
        _lowerThanHPPercentOneMoreAttack = new OBDEZA.MFloatParam[lowerThanHPPercentOneMoreAttack.Length];
        for (var i = 0; i < _lowerThanHPPercentOneMoreAttack.Length; i++)
        {
            _lowerThanHPPercentOneMoreAttack[i] = new OBDEZA.MFloatParam();
            _lowerThanHPPercentOneMoreAttack[i].Value = lowerThanHPPercentOneMoreAttack[i];
        }
        // Setting the parameter to null changes only the local copy.
        lowerThanHPPercentOneMoreAttack = null;
        _iconIndex = iconIndex;        
    }

    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    protected override void _Activate()
    {
        if (_iconIndex == IconIndex.NONE)
        {
            _enemyInstance.DisplayBossIcon(IconIndex.ICON018);
        }
        else
        {
            _enemyInstance.DisplayBossIcon(_iconIndex);
        }
        InitEffect();
        SkillInstance.finishHurtEnemyEvent += FinishHurtEnemyFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
    }

    protected override void _DeActivate()
    {
        DeActivateEffect();
        SkillInstance.finishHurtEnemyEvent -= FinishHurtEnemyFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }


    protected void InitEffect()
    {
        // The effect is placed at the enemy's x and z, at the enemy foot height, and rotated to
        // EffectPos_T.
        fieldEffectGO = (GameObject)Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));
        // GetComponentsInChildren puts the root's own Transform at index 0, so index 1 is the
        // first descendant.
        fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
        fieldAnimate.ChangeColor();
        fieldEffectGO.transform.Translate(0f, 0f, 1f);
        fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        SetFieldAnimateSpeedAndAlpha();
    }
    protected void DeActivateEffect()
    {
        // Deactivation does nothing if the effect was never set up.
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

    private FieldAnimation fieldAnimate;
    private GameObject fieldEffectGO;

    private float rate = 1.2f;
    private float speed = 0.15f;
    private float alphaPercent = 0.3515625f;
    private float life = 2f;
    private float size = 20f;
    protected void SetFieldAnimateSpeedAndAlpha()
    {
        // The ratio runs from 1/(n+1) up to 1 and does not measure HP. With three thresholds and
        // one extra attack it is 2/4 = 0.5. That gives speed 0.575, alpha 0.60546875, rate 2.85,
        // life 1.5 and size 21.75.
        var currentHPPercent = (float)(GetAdditionalAttackCount() + 1) / (float)(_lowerThanHPPercentOneMoreAttack.Length + 1);
        fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * currentHPPercent, alphaPercent + 0.5078125f * currentHPPercent, rate + 3.3f * currentHPPercent, life - 1f * currentHPPercent, size + 3.5f * currentHPPercent);
    }

    protected void FinishHurtEnemyFunc(EnemyInstance ei)
    {
        if (_enemyInstance == ei)
        {
            SetFieldAnimateSpeedAndAlpha();
        }
    }

    protected void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            // The count is taken before the block check. A blocked attribute type returns before
            // any time is added or any attack is started.
            var additionalAttackCount = GetAdditionalAttackCount();
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
            {
                return;
            }
            // 0.2 s per extra attack matches the wait between attacks in the coroutine.
            additionalSeparateTime += 0.2f * (float)additionalAttackCount;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(additionalAttackCount));
        }
    }
    protected IEnumerator StartAdditionalEnemyAttack(int additionalHitNum)
    {
        // Each extra attack waits first. A dead, dying or hidden enemy skips that attack, but the
        // loop keeps going.
        for (var i = 0; i < additionalHitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
            {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
            }
        }
    }

    protected int GetAdditionalAttackCount()
    {
        var currentHPPercent = _enemyInstance.mData.mCurrentHP / _enemyInstance.mData.mMaxHP;
        var additionalAttackCount = 0;
        for (var i = 0; i < _lowerThanHPPercentOneMoreAttack.Length; i++)
        {
            // Counting stops at the first threshold the HP fraction is not below, so list the
            // thresholds from highest to lowest. With {0.5, 0.25} and HP at 30%: 0.3 < 0.5 gives a
            // count of 1, then 0.3 ≥ 0.25 stops the loop, so the result is 1.
            if (currentHPPercent >= _lowerThanHPPercentOneMoreAttack[i].Value)
            {
                break;
            }
            additionalAttackCount++;
        }
        return additionalAttackCount;
    }
}
