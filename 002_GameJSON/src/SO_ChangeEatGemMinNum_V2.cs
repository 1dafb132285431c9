/*
 * On activation, the per-element minimum match counts (indexes 1 to 6) are shifted by six deltas
 * and raised to a floor where they fall below it. The net change per element is recorded. A
 * per-group target is then built, either from the same deltas applied to the current group counts
 * or from an override array. Group counts above their target are lowered to it, and that change is
 * recorded too. Deactivation subtracts both recorded changes, so it depends on arrays written by
 * _Activate.
 */
using MH = OBDEZA;

public class SO_ChangeEatGemMinNum_V2 : SkillOutcome
{
	/// <summary>
	/// Net change per element after the floor is applied. Index 0 is left at zero because every
	/// loop starts at 1.
	/// </summary>
	int[] changeValue;
	int[] changeValueTotalGroup;
	/// <summary>
	/// Per-group override targets. A null or empty array means the targets are derived from the
	/// deltas instead.
	/// </summary>
	MH.MIntParam[] _e_overrideMatchCountForEachGroup;
	MH.MIntParam _e_waterAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_fireAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_grassAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_lightAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_darkAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_heartAlterMinNum = new MH.MIntParam();
	MH.MIntParam _e_minNumForEachElement = new MH.MIntParam();
	MH.MIntParam _e_minNumForEachGroup = new MH.MIntParam();

    public SO_ChangeEatGemMinNum_V2(int waterAlterMinNum, int fireAlterMinNum, int grassAlterMinNum, int lightAlterMinNum, int darkAlterMinNum, int heartAlterMinNum, int[] overrideMatchCountForEachGroup = null, int minNumForEachElement = 2, int minNumForEachGroup = 2)
    {
        _waterAlterMinNum = waterAlterMinNum;
        _fireAlterMinNum = fireAlterMinNum;
        _grassAlterMinNum = grassAlterMinNum;
        _lightAlterMinNum = lightAlterMinNum;
        _darkAlterMinNum = darkAlterMinNum;
        _heartAlterMinNum = heartAlterMinNum;
        _overrideMatchCountForEachGroup = overrideMatchCountForEachGroup;
        _minNumForEachElement = minNumForEachElement;
        _minNumForEachGroup = minNumForEachGroup;
    }
	int _waterAlterMinNum { get { return _e_waterAlterMinNum.Value; } set { _e_waterAlterMinNum.Value = value; } }
	int _fireAlterMinNum { get { return _e_fireAlterMinNum.Value; } set { _e_fireAlterMinNum.Value = value; } }
	int _grassAlterMinNum { get { return _e_grassAlterMinNum.Value; } set { _e_grassAlterMinNum.Value = value; } }
	int _lightAlterMinNum { get { return _e_lightAlterMinNum.Value; } set { _e_lightAlterMinNum.Value = value; } }
	int _darkAlterMinNum { get { return _e_darkAlterMinNum.Value; } set { _e_darkAlterMinNum.Value = value; } }
	int _heartAlterMinNum { get { return _e_heartAlterMinNum.Value; } set { _e_heartAlterMinNum.Value = value; } }
	int _minNumForEachElement { get { return _e_minNumForEachElement.Value; } set { _e_minNumForEachElement.Value = value; } }
	int _minNumForEachGroup { get { return _e_minNumForEachGroup.Value; } set { _e_minNumForEachGroup.Value = value; } }
	int[] _overrideMatchCountForEachGroup { get { return ArrayLib.ToIntArray(_e_overrideMatchCountForEachGroup); } set { ArrayLib.ToMHMIntParamArray(value, ref _e_overrideMatchCountForEachGroup); } }
	protected override void _Activate()
    {
        // Read before the edits so the net change can be measured against it.
        int[] originalElementArray = Puzzle.protectedData.matchCountForEachElement.GetArray();
        // Indexes 1 to 6 take the water, fire, grass, light, dark and heart deltas. Index 0 is not
        // touched.
        Puzzle.protectedData.matchCountForEachElement[1] += _waterAlterMinNum;
        Puzzle.protectedData.matchCountForEachElement[2] += _fireAlterMinNum;
        Puzzle.protectedData.matchCountForEachElement[3] += _grassAlterMinNum;
        Puzzle.protectedData.matchCountForEachElement[4] += _lightAlterMinNum;
        Puzzle.protectedData.matchCountForEachElement[5] += _darkAlterMinNum;
        Puzzle.protectedData.matchCountForEachElement[6] += _heartAlterMinNum;
        //改變後小於 2 恢復到 2
        for (int i = 1; i < Puzzle.protectedData.matchCountForEachElement.Length; i++)
        {
            if (Puzzle.protectedData.matchCountForEachElement[i] < _minNumForEachElement)
            {
                Puzzle.protectedData.matchCountForEachElement[i] = _minNumForEachElement;
            }
        }
        //紀錄增減了多少
        changeValue = new int[Puzzle.protectedData.matchCountForEachElement.Length];
        for (int i = 1; i < changeValue.Length; i++)
        {
            // Storing the clamped difference makes undo exact. For example, a value of 3 with a
            // delta of -2 becomes 1, the floor lifts it to 2, and changeValue is -1, so
            // deactivation restores 3.
            changeValue[i] = Puzzle.protectedData.matchCountForEachElement[i] - originalElementArray[i];
        }
		int[] groupTarget;
		if (_overrideMatchCountForEachGroup == null || _overrideMatchCountForEachGroup.Length <= 0)
        {
            // Here the deltas go into a local array, not the live group counts. It only serves as
            // the target below.
            int[] matchCountForEachTotalGroup = Puzzle.protectedData.matchCountForEachGroup.GetArray();
            matchCountForEachTotalGroup[1] += _waterAlterMinNum;
            matchCountForEachTotalGroup[2] += _fireAlterMinNum;
            matchCountForEachTotalGroup[3] += _grassAlterMinNum;
            matchCountForEachTotalGroup[4] += _lightAlterMinNum;
            matchCountForEachTotalGroup[5] += _darkAlterMinNum;
            matchCountForEachTotalGroup[6] += _heartAlterMinNum;
            //改變後小於 2 恢復到 2
            for (int i = 1; i < matchCountForEachTotalGroup.Length; i++)
            {
                if (matchCountForEachTotalGroup[i] < _minNumForEachGroup)
                {
                    matchCountForEachTotalGroup[i] = _minNumForEachGroup;
                }
            }
            groupTarget = matchCountForEachTotalGroup;
        }
        else
        {
            int[] matchCountForEachTotalGroup = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
            for (int i = 0; i < matchCountForEachTotalGroup.Length; i++)
            {
                // A negative override entry keeps the current group count as that group's target.
                // Unlike the other loops, this one starts at index 0.
                if (_overrideMatchCountForEachGroup[i] < 0)
                {
                    matchCountForEachTotalGroup[i] = Puzzle.protectedData.matchCountForEachGroup[i];
                }
                else
                {
                    matchCountForEachTotalGroup[i] = _overrideMatchCountForEachGroup[i];
                }
            }
            // The resolved targets replace the override. A later activation therefore reuses these
            // numbers instead of reading current counts for the negative entries.
            _overrideMatchCountForEachGroup = groupTarget = matchCountForEachTotalGroup;
        }
        int[] originalTotalElementArray = Puzzle.protectedData.matchCountForEachGroup.GetArray();
        for (int i = 1; i < Puzzle.protectedData.matchCountForEachGroup.Length; i++)
        {
            // Group counts are only lowered, never raised. A count of 5 with a target of 3 becomes
            // 3, a change of -2. A count of 2 with a target of 3 is left alone.
            if (Puzzle.protectedData.matchCountForEachGroup[i] > groupTarget[i])
            {
                Puzzle.protectedData.matchCountForEachGroup[i] = groupTarget[i];
            }
        }
        //紀錄增減了多少
        changeValueTotalGroup = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
        for (int i = 1; i < changeValueTotalGroup.Length; i++)
        {
            changeValueTotalGroup[i] = Puzzle.protectedData.matchCountForEachGroup[i] - originalTotalElementArray[i];
        }
    }
    protected override void _DeActivate()
    {
        // Only the recorded net changes are undone, so edits made by other code in between stay in
        // place.
        for (int i = 1; i < changeValue.Length; i++)
        {
            Puzzle.protectedData.matchCountForEachElement[i] -= changeValue[i];
        }
        for (int i = 1; i < changeValueTotalGroup.Length; i++)
        {
            Puzzle.protectedData.matchCountForEachGroup[i] -= changeValueTotalGroup[i];
        }
    }
}
