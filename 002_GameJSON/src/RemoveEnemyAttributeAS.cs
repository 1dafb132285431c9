/*
 * Force-deactivates enemy attributes of one type and counts each removal against _num. It checks
 * the selected targets first, then the battle-zone enemies, through ForceDeActivateBoss, and saves
 * the game on every exit path. The skill is usable while any enemy has the attribute.
 */
using UnityEngine;

public class RemoveEnemyAttributeAS : ActiveSkill
{
    private readonly EnemyAttributeType _enemyAttributeType;
    private readonly int _num; //1000 : no limit

    public RemoveEnemyAttributeAS(EnemyAttributeType enemyAttributeType, int num = 1000, bool _cannotBeBlocked = false)
    {
        cannotBeBlocked = _cannotBeBlocked;
        _enemyAttributeType = enemyAttributeType;
        _num = num;
    }

    public override bool CheckCanUse()
    {
        return SkillInstance.HaveEnemeyWithSpecificAttribute(_enemyAttributeType);
    }

    /// <summary>
    /// An already deactivated top-level attribute is skipped. Otherwise the attribute matches
    /// itself, or, for a MultiEnemyAttributeEA, each sub-attribute of the type is deactivated. The
    /// sub-attribute loop does not check the limit, so with _num 1 and a multi holding two matches,
    /// both are removed and the count ends at 2.
    /// </summary>
    public void ForceDeActivateBoss(EnemyInstance enemyInstance, ref int numRemoved)
    {
        if (enemyInstance.mData.enemyAttribute != null && !enemyInstance.mData.enemyAttribute.isDeActivated)
        {
            if (enemyInstance.mData.enemyAttribute.enemyAttributeType == _enemyAttributeType)
            {
                enemyInstance.mData.enemyAttribute.ForceDeActivate();
                numRemoved++;
            }
            else if (enemyInstance.mData.enemyAttribute.GetType() == typeof(MultiEnemyAttributeEA))
            {
                EnemyAttribute[] _enemyAttributes = ((MultiEnemyAttributeEA)enemyInstance.mData.enemyAttribute)._enemyAttributes;
                for (int j = 0; j < _enemyAttributes.Length; j++)
                {
                    if (_enemyAttributes[j].enemyAttributeType == _enemyAttributeType)
                    {
                        _enemyAttributes[j].ForceDeActivate();
                        numRemoved++;
                    }
                }
            }
        }
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        int numOfRemoved = 0;
        for (int i = 0; i < Labyrinth.numSelectedTarget; i++)
        {
            // The limit is checked only before each enemy, never inside one.
            if (numOfRemoved < _num)
            {
                ForceDeActivateBoss(Labyrinth.allSelectedTargets[i], ref numOfRemoved);
            }
            else
            {
                RestoreGameplay.SaveGame(false);
                return;
            }
        }

        // Enemies in both lists are visited twice; the isDeActivated check stops a top-level match
        // from being counted again.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (numOfRemoved < _num)
            {
                ForceDeActivateBoss(Labyrinth.BattleZoneEnemy[i], ref numOfRemoved);
            }
            else
            {
                RestoreGameplay.SaveGame(false);
                return;
            }
        }

        RestoreGameplay.SaveGame(false);
    }
}
