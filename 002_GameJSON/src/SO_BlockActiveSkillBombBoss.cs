/*
 * Adds 2 block to randomly chosen player monsters for each bomb cleared other than by an erase
 * gem. Bombs cleared after gem movement starts are counted and paid out when the enemy attack
 * runs. Bombs cleared at any other time apply at once.
 */
using System;
using UnityEngine;
using OBDEZA;
public class SO_BlockActiveSkillBombBoss:SO_HaveErasedBombGemBoss{
    private int numOfErasedBomb;
    private bool isBeforeEnemyAttack;
    public SO_BlockActiveSkillBombBoss()
    {
    }

    protected override void _Activate(){
        base._Activate ();
        if (bossSkill == null) { return; }
        bossSkill.erasedBombEvent += ErasedBombFunc;
        SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
    }

    protected override void _DeActivate(){
        base._DeActivate ();
        if (bossSkill == null) { return; }
        bossSkill.erasedBombEvent -= ErasedBombFunc;
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
    }

    private void StartMoveGemFunc()
    {
        isBeforeEnemyAttack = true;
    }

    /// <summary>
    /// isBeforeEnemyAttack is set by StartMoveGemFunc and cleared by PerformEnemyAttackFunc, so it
    /// decides between deferring and applying now.
    /// </summary>
    private void ErasedBombFunc(bool isErasedByEraseGem)
    {
        if (!isErasedByEraseGem) {
            if(isBeforeEnemyAttack)
                numOfErasedBomb += 1;
            else
                Labyrinth.LevelPlayerMonster [RandLib.Range (0, Labyrinth.LevelPlayerMonster.Count,1)].AddBlock (2);
        }
    }

    /// <summary>
    /// Three counted bombs give three separate random picks, so one monster can receive 2 block
    /// more than once.
    /// </summary>
    private void PerformEnemyAttackFunc()
    {
        for (int i = 0; i < numOfErasedBomb; i++) {
            Labyrinth.LevelPlayerMonster [RandLib.Range (0, Labyrinth.LevelPlayerMonster.Count,1)].AddBlock (2);
        }
        isBeforeEnemyAttack = false;
        numOfErasedBomb = 0;
    }
}
