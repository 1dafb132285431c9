/*
 * Adds extra seconds to the puzzle move timer each time the timer-change callbacks run. The amount
 * is either a FloatInterface value or a fixed number from the constructor. The callback is
 * registered on activation and removed on deactivation, together with the interface.
 */
using UnityEngine;
using OBDEZA;

/// <summary>
/// Default 1 second for each move
/// </summary>
public class AddMoveGemTime_TS : PartySkill
{
    private FloatInterface _floatInterfaceAddedTime;
    private MFloatParam _e_addedTime = new MFloatParam();

    public AddMoveGemTime_TS(FloatInterface floatInterfaceAddedTime)
    {
        _floatInterfaceAddedTime = floatInterfaceAddedTime;
    }

    public AddMoveGemTime_TS(float addedTime)
    {
        _addedTime = addedTime;
    }

    private float _addedTime
    {
        get { return _e_addedTime.Value; }
        set { _e_addedTime.Value = value; }
    }

    protected override void _Activate()
    {
        if (_floatInterfaceAddedTime != null)
            _floatInterfaceAddedTime.Activate(null);
        // Registered with priority int.MaxValue; where it runs among other time callbacks depends
        // on how Puzzle orders these values.
        Puzzle.AddChangePuzzleTimeFunc(EndWholeRoundFunc, int.MaxValue);
    }

    public override void DeActivate()
    {
        if (_floatInterfaceAddedTime != null)
            _floatInterfaceAddedTime.DeActivate();
        Puzzle.RemoveChangePuzzleTimeFunc(EndWholeRoundFunc);
    }

    private void EndWholeRoundFunc()
    {
        if (_floatInterfaceAddedTime != null)
            Puzzle.protectedData.timeBarCountDownTime += _floatInterfaceAddedTime.Value;
        else
            Puzzle.protectedData.timeBarCountDownTime += _addedTime;
    }
}
