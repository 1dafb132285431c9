/// <summary>
/// Grants extra combos as gems are eaten, for any element: activation adds EatComboFunc to the
/// static eatComboEvent and may lock the combo damage multiplier. Each eat raises
/// Puzzle.instance.extraCombo by one after a roll against _chance while it is under
/// _extraComboLimit, or against _chanceForOverLimit once it has reached the limit. The values live
/// in OBDEZA wrappers behind private properties.
/// </summary>
public class AddExtraCombo_TS : PartySkill
{
    OBDEZA.MIntParam _e_extraComboLimit = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_chance = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_chanceForOverLimit = new OBDEZA.MIntParam();
    readonly bool _fixededComboDamageMultiplier;

    public AddExtraCombo_TS(int extraComboLimit, int chance = 100,
                            int chanceForOverLimit = -1,
                            bool fixededComboDamageMultiplier = false)
    {
        _chance = chance;
        _extraComboLimit = extraComboLimit;
        _chanceForOverLimit = chanceForOverLimit;
        _fixededComboDamageMultiplier = fixededComboDamageMultiplier;
    }

    int _extraComboLimit
    {
        get { return _e_extraComboLimit; }
        set { _e_extraComboLimit.Value = value; }
    }

    int _chance
    {
        get { return _e_chance; }
        set { _e_chance.Value = value; }
    }

    int _chanceForOverLimit
    {
        get { return _e_chanceForOverLimit; }
        set { _e_chanceForOverLimit.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;

        if (_fixededComboDamageMultiplier)
        {
            Puzzle.instance.lockComboDamageMultiplier.SetTrue(this);
        }
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Compares against the shared extraCombo, so gains from other skills count toward this
        // limit as well.
        if (Puzzle.instance.extraCombo < _extraComboLimit) 
        {
            if (RandLib.Range(0,100) < _chance)
            {
                ++Puzzle.instance.extraCombo;
            }
        }
        else
        {
            // At or above the limit, only the over-limit chance can add further combos.
            if (RandLib.Range(0,100) < _chanceForOverLimit)
            {
                ++Puzzle.instance.extraCombo;
            }
        }
    }
}
