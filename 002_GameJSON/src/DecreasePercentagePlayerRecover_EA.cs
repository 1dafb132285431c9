/*
 * While active, each player monster's recover is replaced with its original recover times
 * _percentage, and deactivation calls Remove(this) on each one's recover manager.
 */
using UnityEngine;

public class DecreasePercentagePlayerRecover_EA : NewEnemyAttribute {
    float _percentage;
    public DecreasePercentagePlayerRecover_EA(float percentage)
    {
        _percentage = percentage;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON200);
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            // Owned by this attribute so Remove(this) can find it; e.g. mOriRecover 300 at 0.5
            // gives 150.
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.SetAbs(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * _percentage, -1, this);
        }
    }

    protected override void _DeActivate()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
        }
    }
}
