/*
 * Changes the move timer like the mandatory variant, but rechecks the optional condition at every
 * finger-down event and adds or removes the time callback to match. A FloatInterface or a float
 * supplies the amount. With _isFixedTime the timer is set rather than increased, though only the
 * float constructor can turn that flag on.
 */
using UnityEngine;
using OBDEZA;

/// <summary>
/// Default 1 second for each move
/// </summary>
public class AddMoveGemTime_TSMandatory_V2 : PartySkill
{
    private FloatInterface _floatInterface;
    private SkillCondition _skillCondition;
    private bool _activated;
    private bool _isFixedTime;

    private MFloatParam _e_addedTime = new MFloatParam();

    public AddMoveGemTime_TSMandatory_V2(FloatInterface addedTime, 
        SkillCondition skillCondition = null)
    {
        _floatInterface = addedTime;
        _skillCondition = skillCondition;
    }

    public AddMoveGemTime_TSMandatory_V2(float addedTime,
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
        // The time change is not registered at activation: FingerDownFunc, hooked here, adds or
        // removes it as each move starts.
        _activated = false;
        SkillInstance.fingerDownEvent += FingerDownFunc;
    }

	private void FingerDownFunc(int xIndex, int yIndex)
	{
		// With no condition, the callback is registered on the first finger-down and stays
		// registered.
		bool isValid = true;
		if (_skillCondition != null)
			isValid = _skillCondition.IsValid();
		if (isValid)
		{
			// _activated guards against adding the same callback twice or removing one that was
			// never added.
			if(!_activated)
			{
				_activated = true;
				Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
			}
		}
		else
		{
			if(_activated)
			{
				_activated = false;
				Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
			}
		}
	}

    private void ChangeTimeFunc()
    {
        if (_floatInterface != null)
        {
			if (_isFixedTime)
				Puzzle.protectedData.timeBarCountDownTime = _floatInterface.Value;
			else
            	Puzzle.protectedData.timeBarCountDownTime += _floatInterface.Value;
        }
        else
        {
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
        // The event is unhooked before the callback is removed, and _activated is reset so a later
        // activation starts from an unregistered state.
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        if (_activated)
        {
        	_activated = false;
            Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
        }
    }
}
