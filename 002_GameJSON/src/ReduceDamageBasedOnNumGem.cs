/*
 * Passive skill that lowers incoming enemy damage by a percent for each board gem of one element,
 * up to a cap. The gem count is read from the puzzle board, and how the board is scanned depends
 * on whether gems are being moved. Hits excluded by the ignore flags, or from enemies without
 * mData, pass unchanged.
 */
using OBDEZA;

public class ReduceDamageBasedOnNumGem : PassiveSkill2
{
    readonly float _redecePercentPerGem;
    readonly int _element;
    readonly float _maxReducePercent;

    PlayerMonsterInstance _caster;

    public ReduceDamageBasedOnNumGem(float reducePercentPerGem, float maxReducePercent, int element)
    {
        _redecePercentPerGem = reducePercentPerGem;
        _element = element;
        _maxReducePercent = maxReducePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
    }

    private void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)) return;

        if (enemyInstance.mData != null)
        {
            int correctElementNum = 0;
            // While gems move, every gem from 0 to numOfPuzzleGem - 1 is checked.
            if (Puzzle.duringMoveGem)
            {
                for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
                {
                    if (Puzzle.instance.puzzleGems[i].element == _element)
                    {
                        correctElementNum++;
                    }
                }
            }
            else
            {
                // Otherwise the last 30 slots are scanned backwards from numOfPuzzleGem - 1, so
                // numOfPuzzleGem must be at least 30.
                int currentIndex = Puzzle.numOfPuzzleGem - 1;
                for (int i = 0; i < 30; i++)
                {
                    if (Puzzle.instance.puzzleGems[currentIndex].element == _element)
                    {
                        correctElementNum++;
                    }
                    currentIndex--;
                }
            }
            if (!isTesting)
            {
                _caster.UsePassiveSkill();
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
            }
            // Example: 8 matching gems at 0.05 each give 0.4, capped at a max of 0.3, so damage
            // becomes 70 percent.
            float reduceP = correctElementNum * _redecePercentPerGem;
            if (reduceP > _maxReducePercent)
                reduceP = _maxReducePercent;
            damage = damage * (1f - reduceP);
        }
    }
}
