/*
 * A passive skill that multiplies mRecoverMultiplier by _increasePercent for team monsters whose
 * mElement equals the configured element, and divides it back on DeActivate. It keeps no list of
 * affected monsters, so both methods rerun the element test on Labyrinth.LevelPlayerMonster.
 */
using UnityEngine;

public class IncreaseRecoverBasedOnElement : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();

    private int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    public IncreaseRecoverBasedOnElement(int element, float increasePercent)
    {
        _increasePercent = increasePercent;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
            {
                // For example, 1.0 × 1.5 = 1.5, and the division in DeActivate returns it to 1.0.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _increasePercent;
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _increasePercent;
            }
        }
    }

}
