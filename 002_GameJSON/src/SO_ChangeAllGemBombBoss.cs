/*
 * Once _FreezeAction has subscribed it, and until _UnFreezeAction removes it, each enemy round
 * start recolors every puzzle gem to one random element.
 */
using UnityEngine;
using OBDEZA;
public class SO_ChangeAllGemBombBoss:SO_HaveErasedBombGemBoss{
    public SO_ChangeAllGemBombBoss()
    {
    }
    protected override void _FreezeAction(){
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyFunc;
    }
    protected override void _UnFreezeAction(){
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyFunc;
    }

    private void StartProcessEnemyFunc()
    {
        // Drawn once per round, so all gems get the same element.
        int randomRange = RandLib.Range (1, 7, 7);

        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++) {
            Puzzle.instance.puzzleGems[i].changeElement (randomRange, 16);
        }
    }
}
