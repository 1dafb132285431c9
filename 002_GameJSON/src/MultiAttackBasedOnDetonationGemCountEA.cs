/*
 * Before each enemy round, counts board gems with either detonation status and caps that count.
 * When this enemy attacks, it queues that many extra attacks 0.2 s apart, then clears the count.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

/// <summary>
/// multi atk based on num of detonation gem on borad
/// </summary>
public class MultiAttackBasedOnDetonationGemCountEA : NewEnemyAttribute
{
    private int _hitNum = 0;
    private readonly int _maxNum;

    public MultiAttackBasedOnDetonationGemCountEA(int maxNum = -1)
    {
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        _maxNum = maxNum;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON024);
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
        SkillInstance.startProcessEnemyRoundEvent += CountDetonationGemCount;
    }

    private void CountDetonationGemCount()
    {
        // Counts non-null gems that carry either version of the detonation status.
        _hitNum = Puzzle.instance.puzzleGems.Count(g => g != null && (g.HaveStatus<DetonationGemStatus_V2>()||g.HaveStatus<DetonationGemStatus>()));
        // A maxNum of zero or less caps at 999. Example: maxNum 3 with 5 gems gives 3.
        _hitNum = Mathf.Clamp(_hitNum, 0, _maxNum > 0 ? _maxNum : 999);
    }

    protected override void _DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.startProcessEnemyRoundEvent -= CountDetonationGemCount;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
                return;
            // Extends the attack window to match the extra-attack schedule: 3 hits add 0.6 s.
            additionalSeparateTime += 0.2f * _hitNum;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
        }
    }

    IEnumerator StartAdditionalEnemyAttack()
    {
        for (int i = 0; i < _hitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // A hit skipped because the enemy is dead, dying or hidden still uses up its 0.2 s
            // slot.
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
        // Cleared so that a later attack without a fresh count adds nothing.
        _hitNum = 0;
    }
}
