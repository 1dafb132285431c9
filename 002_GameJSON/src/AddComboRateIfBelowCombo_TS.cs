/// <summary>
/// Sets the shared Labyrinth threshold below which another combo multiplier applies, adds
/// _addPercent to that multiplier, and locks Puzzle's combo damage multiplier with this skill as
/// the owner.
/// </summary>
public class AddComboRateIfBelowCombo_TS : PartySkill
{
    OBDEZA.MIntParam _e_belowThisCombo = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_addPercent = new OBDEZA.MFloatParam();

    public AddComboRateIfBelowCombo_TS(int belowThisCombo, float addPercent)
    {
        // Stored one lower than passed in, so a belowThisCombo of 5 is kept as 4 and written to
        // Labyrinth as 4.
        _belowThisCombo = belowThisCombo - 1;
        _addPercent = addPercent;
    }

    int _belowThisCombo
    {
        get { return _e_belowThisCombo; }
        set { _e_belowThisCombo.Value = value; }
    }

    float _addPercent
    {
        get { return _e_addPercent; }
        set { _e_addPercent.Value = value; }
    }

    protected override void _Activate()
    {
        Labyrinth.belowThisComboUseOtherComboMultiplier = _belowThisCombo;
        // Added rather than assigned, so several such skills stack their percentages on the shared
        // multiplier.
        Labyrinth.comboMultiplierIfBelowCombo += _addPercent;
        Puzzle.instance.lockComboDamageMultiplier.SetTrue(this);
    }
}
