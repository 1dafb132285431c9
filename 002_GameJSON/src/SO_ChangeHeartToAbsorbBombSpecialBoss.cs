/*
 * Alternates between two actions each time this boss makes a separate attack. On even attack
 * counts it recolors one element present on the board; on odd counts it places bombs on gems of
 * the configured element. Bombs cleared other than by an erase gem heal the boss under a per-round
 * cap, and dying removes all bombs. Only the attack counter is saved, so the alternation survives
 * a reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;
public class SO_ChangeHeartToAbsorbBombSpecialBoss:SkillOutcome{
    private BombGemV2EA bossSkill;
    private readonly int _element;
    private readonly float _healPercentPerErase;
    private readonly float _maxHealPercentPerRound;
    private float healedPercentThisRound;
    private int enemyAttackedTime;
    public SO_ChangeHeartToAbsorbBombSpecialBoss(int element, float healPercentPerErase, float maxHealPercentPerRound)
    {
        _element = element;
        _healPercentPerErase = healPercentPerErase;
        _maxHealPercentPerRound = maxHealPercentPerRound;
    }
		
    protected override void _Activate(){
        bossSkill = dqx as BombGemV2EA;
        if (bossSkill == null)
            return;
        bossSkill.erasedBombEvent += ErasedBombFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        _enemyInstance.dieEvent += DieFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
    }

    protected override void _DeActivate(){
        if (bossSkill == null)
            return;
        bossSkill.erasedBombEvent -= ErasedBombFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    /// <summary>
    /// Same capped healing as the non-special variant. With 0.1 per erase and a 0.25 cap, erases
    /// heal 0.1, 0.1, then 0.05, then nothing until the round-end reset.
    /// </summary>
    private void ErasedBombFunc(bool isErasedByEraseGem)
    {
        if (!isErasedByEraseGem && healedPercentThisRound < _maxHealPercentPerRound) {
            healedPercentThisRound += _healPercentPerErase;
            if (healedPercentThisRound <= _maxHealPercentPerRound) {
                _enemyInstance.Heal (_healPercentPerErase * _enemyInstance.mData.mMaxHP);
            } else {
                _enemyInstance.Heal ((_healPercentPerErase - (healedPercentThisRound - _maxHealPercentPerRound))  * _enemyInstance.mData.mMaxHP);
            }
        }
    }

    private void SeparateEnemyAttackFunc (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack,
                                         ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, 
                                         ref float additionalSeparateTimeBeforeAttack)
    {
        // The event fires for every enemy, so attacks by other enemies must not advance the
        // counter.
        if (_enemyInstance != enemyInstance)
            return;

        // The counter starts at 0, so the first attack takes the recolor branch and the second
        // creates bombs.
        if (enemyAttackedTime % 2 != 0) {
            int index = Puzzle.numOfPuzzleGem - 1;
            for (int i = 0; i < 30; i++) {
                if (Puzzle.instance.puzzleGems [index].element == _element) {
                    // Scans the same last 30 gem indices as the recolor branch. index % 6 and
                    // index / 6 give the coordinates, e.g. index 23 gives (5, 3).
                    bossSkill.CreateBomb (index % 6, index / 6);
                }
                index--;
            }
        } else {
            // Seven slots indexed by element value. Gems of element 6 are skipped, so 6 is never a
            // candidate.
            bool[] elementExisted = new bool[7];
            int index = Puzzle.numOfPuzzleGem - 1;
            for (int i = 0; i < 30; i++) {
                if (Puzzle.instance.puzzleGems [index].element != 6)
                    elementExisted [Puzzle.instance.puzzleGems [index].element] = true;
                index--;
            }
            
            List<int> availArray = new List<int>(7);
            for (int i = 0; i < elementExisted.Length; i++) {
                if (elementExisted [i])
                    availArray.Add (i);
            }
            // If every scanned gem is element 6, the list is empty and nothing is recolored.
            if (availArray.Count > 0) {
                // Picks a random entry of the list. If elements 1 and 3 are present, the list is
                // [1, 3] and one of those is chosen.
                int chosenElement = availArray [RandLib.Range (0, availArray.Count,1)];
                // Passes the chosen element and 6 to Puzzle.SkillChangeElement.
                Puzzle.SkillChangeElement (chosenElement, 6, false, 16);
            }
        }

        // Advanced only for this boss's own attacks, once per attack whichever branch ran.
        enemyAttackedTime += 1;
    }

    private void EndWholeRoundFunc()
    {
        healedPercentThisRound = 0;
    }
		
    private void DieFunc(EnemyInstance enemyInstance)
    {
        bossSkill.RemoveAllBomb (false);
    }

    /// <summary>
    /// healedPercentThisRound is not written, so after Load the per-round heal total starts at
    /// zero.
    /// </summary>
    public override void Save (int[] saveArray, ref int saveArrayCounter)
    {
        saveArray [saveArrayCounter++] = enemyAttackedTime;
    }

    public override void Load (int[] saveArray, ref int saveArrayCounter)
    {
        enemyAttackedTime = saveArray [saveArrayCounter++];
    }
}
