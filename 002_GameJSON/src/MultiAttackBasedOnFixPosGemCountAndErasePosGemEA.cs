/*
 * Before each enemy round, takes from the given BombGemV2EA the number of gems carrying a bomb,
 * caps it, and removes all bombs. When this enemy attacks, that number becomes extra attacks 0.2 s
 * apart, and the count is cleared afterwards.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// multi atk based on num of fix pos gem on borad
/// </summary>
public class MultiAttackBasedOnFixPosGemCountAndErasePosGemEA : NewEnemyAttribute
{
    private int _hitNum = 0;
    private BombGemV2EA _bombGemV2EA;
    private readonly int _maxNum;

    public MultiAttackBasedOnFixPosGemCountAndErasePosGemEA(BombGemV2EA bombGemV2EA, int maxNum = -1)
    {
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        _bombGemV2EA = bombGemV2EA;
        _maxNum = maxNum;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON024);
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
        SkillInstance.startProcessEnemyRoundEvent += CountAndEreaseFixPosGem;
    }

    private void CountAndEreaseFixPosGem()
    {
        // A null bomb source gives 0 hits. A maxNum of zero or less caps at 999; for example, 4
        // bombs with maxNum 2 give 2.
        _hitNum = _bombGemV2EA != null ? Mathf.Clamp(_bombGemV2EA.GetNumGemWithBomb(),  0, _maxNum > 0 ? _maxNum : 999) : 0;

        // Bombs are removed only after counting, so the count reflects the board before clearing.
        if(_bombGemV2EA != null)
            _bombGemV2EA.RemoveAllBomb(false);
    }

    protected override void _DeActivate()
    {
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.startProcessEnemyRoundEvent -= CountAndEreaseFixPosGem;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
                return;
            // Each extra hit adds 0.2 s; for example, 2 hits add 0.4 s.
            additionalSeparateTime += 0.2f * _hitNum;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
        }
    }

    IEnumerator StartAdditionalEnemyAttack()
    {
        for (int i = 0; i < _hitNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // Hits are skipped while the enemy is dead, dying or hidden, but still use up their
            // delay.
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
        _hitNum = 0;
    }
}
