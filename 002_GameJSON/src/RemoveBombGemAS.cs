/*
 * Removes up to _numBombToBeRemove bombs from continuous-bomb-gem attributes. It visits the
 * selected targets first, then the battle-zone enemies, then the force-loaded attributes, sharing
 * one counter across the three lists and saving the game on every exit path. The skill is usable
 * only while some puzzle gem carries an appended icon.
 */
using UnityEngine;

public class RemoveBombGemAS : ActiveSkill
{
    private readonly int _numBombToBeRemove;

    public RemoveBombGemAS(int numBombRemove)
    {
        _numBombToBeRemove = numBombRemove;
    }

    public override bool CheckCanUse()
    {
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].HaveAppendIcon())
            {
                return true;
            }
        }

        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        int numOfBombRemoved = 0;
        for (int i = 0; i < Labyrinth.numSelectedTarget; i++)
        {
            // The limit is checked before each target; once it is reached, the method saves and
            // returns.
            if (numOfBombRemoved < _numBombToBeRemove)
            {
                if (Labyrinth.allSelectedTargets[i].mData.enemyAttribute != null
                    && Labyrinth.allSelectedTargets[i].mData.enemyAttribute.enemyAttributeType ==
                    EnemyAttributeType.continuousBombGem)
                {
                    // The empty loop removes one bomb per pass until the limit is hit or
                    // RemoveOneBomb returns false. For example, with a limit of 3 and an enemy
                    // holding 2 bombs, two are removed, the third call returns false, and the
                    // count moves on at 2.
                    for (;
                         numOfBombRemoved < _numBombToBeRemove &&
                         ((BombGemV2EA)Labyrinth.allSelectedTargets[i].mData.enemyAttribute).RemoveOneBomb();
                         numOfBombRemoved++)
                    {
                    }
                }
            }
            else
            {
                RestoreGameplay.SaveGame(false);
                return;
            }
        }

        // An enemy that is both selected and in the battle zone is visited twice; the second visit
        // removes more only while RemoveOneBomb still succeeds.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (numOfBombRemoved < _numBombToBeRemove)
            {
                if (Labyrinth.BattleZoneEnemy[i].mData.enemyAttribute != null
                    && Labyrinth.BattleZoneEnemy[i].mData.enemyAttribute.enemyAttributeType ==
                    EnemyAttributeType.continuousBombGem)
                {
                    for (;
                         numOfBombRemoved < _numBombToBeRemove &&
                         ((BombGemV2EA)Labyrinth.BattleZoneEnemy[i].mData.enemyAttribute).RemoveOneBomb();
                         numOfBombRemoved++)
                    {
                    }
                }
            }
            else
            {
                RestoreGameplay.SaveGame(false);
                return;
            }
        }

        // Force-loaded attributes are reached only if the limit is still open after both enemy
        // lists.
        for (int i = 0; i < ForceLoad.forceLoadedEnemyAttribute.Count; i++)
        {
            if (numOfBombRemoved < _numBombToBeRemove)
            {
                if (ForceLoad.forceLoadedEnemyAttribute[i].enemyAttributeType ==
                    EnemyAttributeType.continuousBombGem)
                {
                    for (;
                         numOfBombRemoved < _numBombToBeRemove &&
                         ((BombGemV2EA)ForceLoad.forceLoadedEnemyAttribute[i]).RemoveOneBomb();
                         numOfBombRemoved++)
                    {
                    }
                }
            }
            else
            {
                RestoreGameplay.SaveGame(false);
                return;
            }
        }

        // Reached when the limit was never hit, including when all three lists are empty.
        RestoreGameplay.SaveGame(false);
    }
}
