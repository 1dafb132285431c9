/*
 * Turns gems of the configured element into bombs at each enemy round start. The boss is healed a
 * fraction of its max HP for each bomb not cleared by an erase gem, capped per whole round. All
 * bombs are removed when this enemy dies. Nothing is subscribed unless dqx is a BombGemV2EA.
 */
using UnityEngine;
using OBDEZA;
public class SO_ChangeHeartToAbsorbBombBoss:SkillOutcome{
    private BombGemV2EA bossSkill;
    private readonly int _element;
    private readonly float _healPercentPerErase;
    private readonly float _maxHealPercentPerRound;
    private float healedPercentThisRound;
    public SO_ChangeHeartToAbsorbBombBoss(int element, float healPercentPerErase, float maxHealPercentPerRound)
    {
        _element = element;
        _healPercentPerErase = healPercentPerErase;
        _maxHealPercentPerRound = maxHealPercentPerRound;
    }
        
    protected override void _Activate(){
        bossSkill = dqx as BombGemV2EA;
        if (bossSkill == null)
            return;
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyRoundFunc;
        bossSkill.erasedBombEvent += ErasedBombFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        _enemyInstance.dieEvent += DieFunc;
    }

    protected override void _DeActivate(){
        if (bossSkill == null)
            return;
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyRoundFunc;
        bossSkill.erasedBombEvent -= ErasedBombFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void StartProcessEnemyRoundFunc()
    {
        // Walks the last 30 gem indices backwards. index % 6 and index / 6 split each index into
        // the two coordinates CreateBomb takes, so index 29 gives (5, 4).
        int index = Puzzle.numOfPuzzleGem - 1;
        for(int i = 0; i < 30; i++){
            if (Puzzle.instance.puzzleGems [index].element == _element) {
                bossSkill.CreateBomb (index % 6, index / 6);
            }
            index--;
        }
    }

    private void ErasedBombFunc(bool isErasedByEraseGem)
    {
        // With 0.1 per erase and a cap of 0.25, the first two erases heal 0.1 each. The third
        // raises the total to 0.3 and heals 0.1 - 0.05 = 0.05. A fourth is skipped because 0.3 is
        // not below 0.25, so the round heals exactly 0.25 of max HP.
        if (!isErasedByEraseGem && healedPercentThisRound < _maxHealPercentPerRound) {
            healedPercentThisRound += _healPercentPerErase;
            if (healedPercentThisRound <= _maxHealPercentPerRound) {
                _enemyInstance.Heal (_healPercentPerErase * _enemyInstance.mData.mMaxHP);
            } else {
                _enemyInstance.Heal ((_healPercentPerErase - (healedPercentThisRound - _maxHealPercentPerRound))  * _enemyInstance.mData.mMaxHP);
            }
        }
    }

    private void EndWholeRoundFunc()
    {
        // Reset at every whole-round end, so the cap applies per round.
        healedPercentThisRound = 0;
    }
        
    private void DieFunc(EnemyInstance enemyInstance)
    {
        bossSkill.RemoveAllBomb (false);
    }
}
