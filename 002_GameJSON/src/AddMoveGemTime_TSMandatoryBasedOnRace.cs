/*
 * Adds move time that grows with the number of level monsters of one race. The time is applied
 * through a Puzzle time callback, which is registered only if the optional condition holds at
 * activation.
 */
using UnityEngine;
using System.Linq;
using OBDEZA;

/// <summary>
/// Default 1 second for each move
/// </summary>
public class AddMoveGemTime_TSMandatoryBasedOnRace : PartySkill
{
    private SkillCondition _skillCondition;
    private bool _activated;

    private MIntParam _e_race = new MIntParam();
    private MFloatParam _e_baseAddedTime = new MFloatParam();
    private MFloatParam _e_addTimeRate = new MFloatParam();

    public AddMoveGemTime_TSMandatoryBasedOnRace(int race, float baseAddedTime = 0f, float addTimeRate = 1f, 
        SkillCondition skillCondition = null)
    {
        _race = race;
        _baseAddedTime = baseAddedTime;
        _addTimeRate = addTimeRate;
        _skillCondition = skillCondition;
    }

    private int _race
    {
        get { return _e_race.Value; }
        set { _e_race.Value = value; }
    }

    private float _baseAddedTime
    {
        get { return _e_baseAddedTime.Value; }
        set { _e_baseAddedTime.Value = value; }
    }

    private float _addTimeRate
    {
        get { return _e_addTimeRate.Value; }
        set { _e_addTimeRate.Value = value; }
    }
    

    protected override void _Activate()
    {
        if (_skillCondition != null)
            _skillCondition.Activate(0);
        if (_skillCondition == null || _skillCondition.IsValid())
        {
            // Marks the callback as registered, so DeActivate removes it only in that case.
            _activated = true;
            Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
        }
    }

    private void ChangeTimeFunc()
    {
        // Example: _addTimeRate 0.5, _baseAddedTime 1 and three monsters of _race give 1 + 1.5 =
        // 2.5 seconds. The count is taken each time the callback runs, so it follows the current
        // party.
        float raceBonusTime = _addTimeRate * Labyrinth.LevelPlayerMonster.Count(m => m.mData.race == _race);
        Puzzle.protectedData.timeBarCountDownTime += _baseAddedTime + raceBonusTime;
    }

    public override void DeActivate()
    {
       
        if (_skillCondition != null)
            _skillCondition.DeActivate();
        if (_activated)
        {
            Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
        }
    }
}
