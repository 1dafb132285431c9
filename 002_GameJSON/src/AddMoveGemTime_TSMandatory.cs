/*
 * Changes the move timer through a Puzzle time callback, but only if the optional SkillCondition
 * holds at activation; the condition is not checked again later. The amount comes from a
 * FloatInterface, which is always added, or from a float that is either added or, with
 * isFixedTime, assigned outright.
 */
using UnityEngine;
using OBDEZA;

/// <summary>
/// Default 1 second for each move
/// </summary>
public class AddMoveGemTime_TSMandatory : PartySkill
{
    private FloatInterface _floatInterface;
    private SkillCondition _skillCondition;
    private bool _activated;
    private bool _isFixedTime;

    private MFloatParam _e_addedTime = new MFloatParam();

    public AddMoveGemTime_TSMandatory(FloatInterface addedTime, 
        SkillCondition skillCondition = null)
    {
        _floatInterface = addedTime;
        _skillCondition = skillCondition;
    }

    public AddMoveGemTime_TSMandatory(float addedTime,
        SkillCondition skillCondition = null, bool isFixedTime = false)
    {
        _addedTime = addedTime;
        _skillCondition = skillCondition;
        _isFixedTime = isFixedTime;
    }

    private float _addedTime
    {
        get { return _e_addedTime.Value; }
        set { _e_addedTime.Value = value; }
    }

    protected override void _Activate()
    {
        if (_skillCondition != null)
            _skillCondition.Activate(0);
        if (_floatInterface != null)
            _floatInterface.Activate(null);
        if (_skillCondition == null || _skillCondition.IsValid())
        {
            // _activated records that the callback was added, so DeActivate removes only what was
            // registered.
            _activated = true;
            Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
        }
    }

    private void ChangeTimeFunc()
    {
        if (_floatInterface != null)
        {
            Puzzle.protectedData.timeBarCountDownTime += _floatInterface.Value;
        }
        else
        {
            // Fixed mode replaces the timer value, so 5 sets it to 5 whatever it was before;
            // otherwise 5 is added to the current value.
            if (_isFixedTime)
                Puzzle.protectedData.timeBarCountDownTime = _addedTime;
            else
                Puzzle.protectedData.timeBarCountDownTime += _addedTime;
        }
    }

    public override void DeActivate()
    {
        if (_skillCondition != null)
            _skillCondition.DeActivate();
        if (_floatInterface != null)
            _floatInterface.DeActivate();
        if (_activated)
        {
            Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
        }
    }
}
