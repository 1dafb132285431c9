/*
 * Adds attack to this enemy in proportion to how long the player dragged gems. Move start records
 * the time, and the first finger-up after it adds the bonus to the enemy's attack manager. Round
 * end or deactivation removes the bonus.
 */
using UnityEngine;

public class MoreMoveGemTimeMoreEnemyAttack : NewEnemyAttribute
{
    private readonly float _timeInterval;

    private readonly float _attackIncreasePerTimeInterval;

    private float startMoveGemTime;

    private float addedDamage;

    /// <summary>
    /// Ensures the bonus is added at most once until it is removed, and that removal happens only
    /// if it was added.
    /// </summary>
    private bool isAddedDamage;

    private bool startedMoveGem;

    public MoreMoveGemTimeMoreEnemyAttack(float timeInterval, float attackIncreasePerTimeInterval)
    {
        _timeInterval = timeInterval;
        _attackIncreasePerTimeInterval = attackIncreasePerTimeInterval;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON119);
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        if (isAddedDamage)
        {
            _enemyInstance.mData.mAttackManager.Remove(this);
            isAddedDamage = false;
        }
    }

    private void StartMoveGemFunc()
    {
        startedMoveGem = true;
        startMoveGemTime = Time.time;
    }

    private void FingerUpFunc()
    {
        if (startedMoveGem)
        {
            startedMoveGem = false;
            if (!isAddedDamage)
            {
                // Multiplies the whole intervals of drag time by the increase; for example,
                // interval 2 and increase 0.1 with a 5.3 s drag give 2 intervals and 0.2.
                addedDamage = (int)((Time.time - startMoveGemTime) / _timeInterval) * _attackIncreasePerTimeInterval;
                isAddedDamage = true;
                _enemyInstance.mData.mAttackManager.Add(addedDamage, this);
            }
        }
    }

    private void EndWholeRoundFunc()
    {
        startedMoveGem = false;
        if (isAddedDamage)
        {
            _enemyInstance.mData.mAttackManager.Remove(this);
            isAddedDamage = false;
        }
    }
}
