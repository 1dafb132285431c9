/*
 * A passive skill that, when activated, adds a fixed recover value with this skill as owner to
 * each team monster of the given race.
 */
using UnityEngine;

public class IncreaseFixedRecoverBasedOnRace : PassiveSkill2
{
    private readonly int _race;
    private readonly int _increaseValue;

    public IncreaseFixedRecoverBasedOnRace(int race, int increaseValue)
    {
        _increaseValue = increaseValue;
        _race = race;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // Race is tested once against the team present at Activate time.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(_increaseValue, this);
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {

    }
}
