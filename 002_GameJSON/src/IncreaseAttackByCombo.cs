/*
 * Scales an enemy's damage to the player by the combo count of the current round. The count is
 * captured on each combo-eaten event and used to pick a percent from threshold tiers when damage
 * is altered. The count and the percent are reset at the end of each whole round. When the count
 * is at or below the multi-attack threshold, the damage is halved and the enemy attacks one extra
 * time after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IncreaseAttackByCombo : NewEnemyAttribute
{
    float _increasePercent;
    readonly float[] _percent;
    readonly int[] _comboAmount;
    readonly int _multiAttacComboAmount;
    int _comboCount;

    public IncreaseAttackByCombo(float[] percent, int[] comboAmount, int multiAttacComboAmount = -1)
    {
        _percent = percent;
        _comboAmount = comboAmount;
        _multiAttacComboAmount = multiAttacComboAmount;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON027);
        SkillInstance.eatComboEvent += EatComboEvent;
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunction;
        SkillInstance.separateEnemyAttackEvent += EnemyAttack;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.endBattleZoneEvent += DeActivate;
    }

    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboEvent;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunction;
        SkillInstance.separateEnemyAttackEvent -= EnemyAttack;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    void EatComboEvent(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
                       ref float additonalPercentToMagnitude)
    {
        _comboCount = Puzzle.protectedData.comboTextDisplayNum;
    }

    void EnemyAttack(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime,
                     ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // The extra attack happens for this enemy only when the count is at or below the
        // multi-attack threshold, the same condition that halves its damage; with the default -1,
        // a count of zero or more never triggers it.
        if (enemyInstance != _enemyInstance || _comboCount > _multiAttacComboAmount)
        {
            return;
        }
        additionalSeparateTime += 0.2f;
        CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack(1));
    }

    void AlterToPlayerDamageFunction(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack,
                                     int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (_enemyInstance != enemyInstance || ignoreIncreaseDamage || enemyInstance.mData == null) return;
        // With thresholds {3, 6, 9} and percents {1.2, 1.5, 2}: a count of 2 picks 1.2; a count of
        // 5 fails the first tier and, being above 3 and below 9, picks 1.5; a count of 10 reaches
        // the last tier and, being above 6, picks 2. If no tier matches, the percent from the last
        // call or the round reset is kept.
        for (int i = 0; i < _comboAmount.Length; i++)
        {
            if (i == 0)
            {
                if (_comboCount <= _comboAmount[i])
                {
                    _increasePercent = _percent[i];
                    break;
                }
            }
            else if (i == _comboAmount.Length - 1)
            {
                if (_comboCount > _comboAmount[i - 1])
                {
                    _increasePercent = _percent[i];
                    break;
                }
            }
            else
            {
                // A count above the previous threshold and below the next one uses this percent.
                if (_comboCount > _comboAmount[i - 1] && _comboCount < _comboAmount[i + 1])
                {
                    _increasePercent = _percent[i];
                    break;
                }
            }
        }
        if (_comboCount <= _multiAttacComboAmount)
        {
            _increasePercent /= 2f;
        }
        damage *= _increasePercent;
    }

    void EndWholeRoundFunc()
    {
        _increasePercent = 1f;
        _comboCount = 0;
    }

    IEnumerator StartAdditionalEnemyAttack(
        int comboDifference //how many time need to attack
    )
    {
        for (int i = 0; i < comboDifference; i++)
        {
            // Each extra attack waits 0.2 seconds and is skipped if the enemy has died, is dying
            // or is hidden by then.
            yield return new WaitForSeconds(0.2f);
            if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
            {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance);
            }
        }
    }
}
