/*
 * A passive skill that multiplies the HP of team monsters of one element through each monster's
 * mHPMultiplierManager. Activate registers the multiplier with this skill as owner; DeActivate
 * removes it from monsters that pass the same test.
 */
using UnityEngine;
using System.Collections.Generic;

public class IncreaseHPBasedOnElement : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();

    private int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    public IncreaseHPBasedOnElement(int element, float increasePercent)
    {
        _increasePercent = increasePercent;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Compares mElement directly rather than calling IsElement; each match gets
            // Multiply(_increasePercent, this), e.g. 1.2.
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplierManager.Multiply(_increasePercent, this);
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // The same element test selects the monsters whose entry for this skill is removed.
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mHPMultiplierManager.Remove(this);
            }
        }
    }

}
