/// <summary>
/// Grants extra combos as gems are eaten: activation adds EatComboFunc to the static eatComboEvent
/// and, if asked, locks the combo damage multiplier with this skill as owner. While
/// Puzzle.instance.extraCombo is under the limit, only an eat of the configured element can raise
/// it, by one, after a roll against _chance. Once the limit is reached, an eat of any element
/// raises it after a roll against _chanceForOverLimit. The tuning values sit in OBDEZA parameter
/// wrappers behind private properties.
/// </summary>
public class AddExtraComboBaseOnElement_TS : PartySkill
{
    OBDEZA.MIntParam _e_additionalComboLimit = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_chance = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_chanceForOverLimit = new OBDEZA.MIntParam();
    readonly bool _fixededComboDamageMultiplier;

    public AddExtraComboBaseOnElement_TS(int element, int additionalComboLimit, int chance = 100,
                            int chanceForOverLimit = -1,
                            bool fixededComboDamageMultiplier = false)
    {
        _chance = chance;
        _element = element;
        _additionalComboLimit = additionalComboLimit;
        _chanceForOverLimit = chanceForOverLimit;
        _fixededComboDamageMultiplier = fixededComboDamageMultiplier;
    }

    int _additionalComboLimit
    {
        get { return _e_additionalComboLimit; }
        set { _e_additionalComboLimit.Value = value; }
    }

    int _chance
    {
        get { return _e_chance; }
        set { _e_chance.Value = value; }
    }

    int _element
    {
        get { return _e_element; }
        set { _e_element.Value = value; }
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

    void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem,
                      ref float percent, ref float additonalPercentToMagnitude)
    {
        // extraCombo is shared with the other extra-combo skills, so with a limit of 3 the
        // element-based gain stops once any source has brought it to 3.
        if (Puzzle.instance.extraCombo < _additionalComboLimit) 
        {
            if (element == _element
                && RandLib.Range(0,100) < _chance)
            {
                ++Puzzle.instance.extraCombo;
            }
        }
        else
        {
            // Past the limit the element filter no longer applies, and only _chanceForOverLimit
            // decides.
            if (RandLib.Range(0,100) < _chanceForOverLimit)
            {
                ++Puzzle.instance.extraCombo;
            }
        }
    }
}
