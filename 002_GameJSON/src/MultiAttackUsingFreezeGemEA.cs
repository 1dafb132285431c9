/*
 * When this enemy attacks, removes the freeze status from 30 board slots and counts the removals.
 * That count, capped at _max, becomes extra attacks 0.2 s apart, unless the multiple-attack type
 * is blocked.
 */
using System.Collections;
using UnityEngine;

//Remove the freeze status of the first 30 gems, trigger x extra enemy attacks, capped at max
//x = num of freeze gem found
public class MultiAttackUsingFreezeGemEA : NewEnemyAttribute
{
    private int _max;

    public MultiAttackUsingFreezeGemEA(int max)
    {
        enemyAttributeType = EnemyAttributeType.multipleAttack;
        _max = max;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON024);
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
    }

    protected override void _DeActivate()
    {
         SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // Runs on every enemy's attack event; only this enemy's attack clears freeze status.
        if (enemyInstance != _enemyInstance)
            return;
        int freezeGemFound = 0;
        // In 8-column mode, the 30 scanned slots start at 18, covering 18 to 47; otherwise they
        // cover 0 to 29.
        bool is8ColumnMode = (Puzzle.vertLineCount == 8);
        for (int i = 0; i < 30; i++)
        {
            int fixedIndex = i;
            if (is8ColumnMode)
                fixedIndex += 18;
            // Expects the board to hold a gem in every scanned slot.
            PuzzleGem puzzleGem_i = Puzzle.protectedInstance.puzzleGems[fixedIndex];
            if (puzzleGem_i.HaveStatus<FreezeGemStatus>())
            {
                puzzleGem_i.RemoveStatus<FreezeGemStatus>();
                freezeGemFound++;
            }
        }
        freezeGemFound = Mathf.Clamp(freezeGemFound, freezeGemFound, _max);//not exceed the set value
        if (enemyInstance == _enemyInstance && freezeGemFound > 0)
        {
            // The block check comes after the scan, so freezes are cleared even when the extra
            // attacks are blocked.
            if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
                return;
            // Example: 4 freezes found with _max 3 gives 3 extra attacks and 0.6 s added.
            additionalSeparateTime += 0.2f * freezeGemFound;
            CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(freezeGemFound));
        }
    }

    IEnumerator StartAdditionalEnemyAttack(int attackNum)
    {
        for (int i = 0; i < attackNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // Hits are skipped while the enemy is dead, dying or hidden, but still use up their
            // delay.
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
        }
    }
}
