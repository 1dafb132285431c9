/*
 * A passive skill that multiplies mRecoverMultiplier by _increasePercent for team monsters of one
 * race on Activate and divides it back on DeActivate. Both methods match with IsRace over the
 * current team and keep no stored list.
 */
using UnityEngine;

public class IncreaseRecoverBasedOnRace : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();

    private int _race { get { return _e_race.Value; } set { _e_race.Value = value; } }
    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    public IncreaseRecoverBasedOnRace(int race, float increasePercent)
    {
        _increasePercent = increasePercent;
        _race = race;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) // race
            {
                // Stacks multiplicatively with other recover skills: 1.5 here and 2 from another
                // give 3, and each division removes only its own factor.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _increasePercent;
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) // race
            {
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _increasePercent;
            }
        }
    }

}
