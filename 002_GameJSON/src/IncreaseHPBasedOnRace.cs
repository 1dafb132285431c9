/*
 * A passive skill that multiplies HP for team monsters of one race, optionally narrowed to one
 * element, through mHPMultiplierManager with this skill as owner. Activate and DeActivate run the
 * same race and element test over Labyrinth.LevelPlayerMonster, one adding the multiplier and the
 * other removing it with Remove(this), so both must see the same team for the entries to match.
 */
using UnityEngine;

public class IncreaseHPBasedOnRace : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_addedHP = new OBDEZA.MFloatParam();

    private int _race { get { return _e_race.Value; } set { _e_race.Value = value; } }
    private int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }
    private float _addedHP { get { return _e_addedHP.Value; } set { _e_addedHP.Value = value; } }

    /// <summary>
    /// An element of -1 disables the element filter; any other value must also pass IsElement.
    /// </summary>
    public IncreaseHPBasedOnRace(int race, float increasePercent, int element = -1)
    {
        _increasePercent = increasePercent;
        _race = race;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) // race
            {
                // For example, with the race matched and _element at -1, a monster of any element
                // gets Multiply(1.3, this).
                if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplierManager.Multiply(_increasePercent, this);
                }
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) // race
            {
                if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplierManager.Remove(this);
                }
            }
        }
    }

}
