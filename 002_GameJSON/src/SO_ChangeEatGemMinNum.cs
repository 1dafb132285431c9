/*
 * Temporarily changes how many gems must be matched, both per element (matchCountForEachElement)
 * and per group (matchCountForEachGroup) in Puzzle.protectedData, and later undoes the change.
 * ActualActivate writes the new counts and records each entry's difference from its old value in
 * changeValue and changeValueTotalGroup. Reset subtracts those differences to restore the counts.
 * With _isApplyOnDropGem set, the change is applied on activation and undone on deactivation;
 * otherwise it is applied at finger-up after a move and undone before new gems fall or before the
 * round ends. When a maximum eat amount is given, eaten gems are counted per element and the
 * effect deactivates itself once any element reaches that maximum.
 */
using System.Linq;
using UnityEngine;

public class SO_ChangeEatGemMinNum : SkillOutcome
{

    /// <summary>
    /// Each alteration amount is held in an OBDEZA.MIntParam and is read and written only through
    /// the int property of the same element name below. In additive mode the amount is added to the
    /// count; in direct mode it replaces the count, and -1 leaves that element alone.
    /// </summary>
    private readonly OBDEZA.MIntParam _e_waterAlterMinNum = new OBDEZA.MIntParam();
    private readonly OBDEZA.MIntParam _e_fireAlterMinNum = new OBDEZA.MIntParam();
    private readonly OBDEZA.MIntParam _e_grassAlterMinNum = new OBDEZA.MIntParam();
    private readonly OBDEZA.MIntParam _e_lightAlterMinNum = new OBDEZA.MIntParam();
    private readonly OBDEZA.MIntParam _e_darkAlterMinNum = new OBDEZA.MIntParam();
    private readonly OBDEZA.MIntParam _e_heartAlterMinNum = new OBDEZA.MIntParam();

    private int _waterAlterMinNum { get { return _e_waterAlterMinNum.Value; } set { _e_waterAlterMinNum.Value = value; } }
    private int _fireAlterMinNum { get { return _e_fireAlterMinNum.Value; } set { _e_fireAlterMinNum.Value = value; } }
    private int _grassAlterMinNum { get { return _e_grassAlterMinNum.Value; } set { _e_grassAlterMinNum.Value = value; } }
    private int _lightAlterMinNum { get { return _e_lightAlterMinNum.Value; } set { _e_lightAlterMinNum.Value = value; } }
    private int _darkAlterMinNum { get { return _e_darkAlterMinNum.Value; } set { _e_darkAlterMinNum.Value = value; } }
    private int _heartAlterMinNum { get { return _e_heartAlterMinNum.Value; } set { _e_heartAlterMinNum.Value = value; } }


    /// <summary>
    /// Per-element differences (new count minus old count) written by the last ActualActivate and
    /// subtracted by Reset; index 0 is never set. When the effect is not applied, this is allocated
    /// as zeros, so Reset then changes nothing.
    /// </summary>
    private int[] changeValue;
    /// <summary>
    /// The same kind of differences for matchCountForEachGroup, used by Reset in the same way.
    /// </summary>
    private int[] changeValueTotalGroup;

    /// <summary>
    /// Optional per-group target counts; a negative entry keeps that group's current count. After
    /// the first ActualActivate that uses it, the resolved array (negatives replaced) is stored
    /// back here.
    /// </summary>
    private OBDEZA.MIntParam[] _e_overrideMatchCountForEachGroup;
    private int[] _overrideMatchCountForEachGroup
    {
        get { return _e_overrideMatchCountForEachGroup.ToIntArray(); }
        set { value.ToMHMIntParamArray(ref _e_overrideMatchCountForEachGroup); }
    }

    
    /// <summary>
    /// Per-element running total of magnitudes from eat-gem events since the last ActualActivate,
    /// compared against _maxEatAmount; a _maxEatAmount of -1 turns the counting off.
    /// </summary>
    private int[] _currentEatAmount;
    private int _maxEatAmount;
    /// <summary>
    /// Set when EatGemFunc has deactivated the effect for reaching the maximum, so the next
    /// _DeActivate call returns at once instead of unsubscribing and resetting again.
    /// </summary>
    private bool _alreadyDeactivedOverMaxAmount;
    private bool _checkIsValidDelegate;
    private bool _canBeNegative;
    private bool _directAssignValue;
    private bool _isApplyOnDropGem;
    //work only if "_isApplyOnDropGem" is false
    private bool _isEffectResetForNotDropGem;
    /// <summary>
    /// Only stores the settings; nothing touches the puzzle until _Activate runs.
    /// </summary>
    public SO_ChangeEatGemMinNum(int waterAlterMinNum, int fireAlterMinNum, int grassAlterMinNum, int lightAlterMinNum, int darkAlterMinNum, int heartAlterMinNum, int[] overrideMatchCountForEachGroup = null, int maxEatAmount = -1, bool checkIsValidDelegate = false, bool canBeNegative = false, bool directAssignValue = false, bool isApplyOnDropGem = true)
    {
        _directAssignValue = directAssignValue;
        _canBeNegative = canBeNegative;
        _checkIsValidDelegate = checkIsValidDelegate;
        _maxEatAmount = maxEatAmount;
        _waterAlterMinNum = waterAlterMinNum;
        _fireAlterMinNum = fireAlterMinNum;
        _grassAlterMinNum = grassAlterMinNum;
        _lightAlterMinNum = lightAlterMinNum;
        _darkAlterMinNum = darkAlterMinNum;
        _heartAlterMinNum = heartAlterMinNum;
        _overrideMatchCountForEachGroup = overrideMatchCountForEachGroup;
        _isApplyOnDropGem = isApplyOnDropGem;
    }

    protected override void _Activate()
    {
        // In drop-gem mode the counts change right away and stay changed until _DeActivate.
        if (_isApplyOnDropGem)
        {
            ActualActivate();
            return;
        }

        //call act func when 'dropping gem'
        changeValue = new int[Puzzle.protectedData.matchCountForEachElement.Length];
        changeValueTotalGroup = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
        // Game over and leaving gameplay detach the finger-up and exit handlers; finger-up applies
        // the change, and the round-end handler reverts it.
        SkillInstance.gameOverEvent += GameOverFunc;
        SkillInstance.actualExitGameplayEvent += GameOverFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    private void GameOverFunc()
    {
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.actualExitGameplayEvent -= GameOverFunc;
        SkillInstance.gameOverEvent -= GameOverFunc;
    }

    /// <summary>
    /// Ignores calls whose originalElement is not -1 and adds the magnitude to that element's
    /// total. Only calls counted as actually erased check whether any element's total has reached
    /// _maxEatAmount. Example: with a maximum of 10, eating 6 and then 5 erased fire gems brings
    /// fire to 11 and deactivates the effect.
    /// </summary>
    private void EatGemFunc(int magnitude, int numOfLv2, int element, Vector3 eatPos, bool fullCharge, ref float percent, ref float additionalPercentToMagnitude, int originalElement, bool countAsActualErased)
    {
        if (originalElement != -1)
            return;

        _currentEatAmount[element] += magnitude;

        if (countAsActualErased)
        {
            if (_maxEatAmount != -1
            && _currentEatAmount.Any(e => e >= _maxEatAmount))
            {
                // _DeActivate must run before the flag is set, because the flag makes _DeActivate
                // return early.
                _DeActivate();
                _alreadyDeactivedOverMaxAmount = true;
            }
        }
    }

    

    /// <summary>
    /// Applies the change once per move, and does nothing in drop-gem mode or when no move was
    /// made. It clears the reset flag so the round-end handler will revert this application, and it
    /// hooks the pre-drop handler so the change can be reverted earlier.
    /// </summary>
    private void FingerUpFunc()
    {
        if (!Puzzle.protectedData.haveMoved || _isApplyOnDropGem)
        {
            return;
        }

        _isEffectResetForNotDropGem = false;
        ActualActivate();
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    /// <summary>
    /// Reverts the change just before new gems fall, so the altered counts are in force only until
    /// then, and drops its own and the eat-gem subscriptions. Setting the reset flag keeps
    /// BeforeEndWholeRoundFunc from subtracting the same deltas a second time.
    /// </summary>
    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        if (Puzzle.protectedData.haveMoved && !_isApplyOnDropGem)
        {
            SkillInstance.eatGemEvent -= EatGemFunc;
            SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
            Reset();
            _isEffectResetForNotDropGem = true;
        }
    }

    private void ActualActivate()
    {
        // When a validity check is required and fails, the counts stay untouched and the deltas
        // become zeros, so a later Reset does nothing.
        if (_checkIsValidDelegate && !_isValidDelegate())
        {
            changeValue = new int[Puzzle.protectedData.matchCountForEachElement.Length];
            changeValueTotalGroup = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
            return;
        }

        _alreadyDeactivedOverMaxAmount = false;
        // Seven slots, indexed by the element passed to EatGemFunc.
        _currentEatAmount = new int[7];
        if (_maxEatAmount != -1)
        {
            SkillInstance.eatGemEvent += EatGemFunc;
        }

        // Snapshot taken before any write, so the per-element deltas can be computed below.
        int[] oldAllMCount = Puzzle.protectedData.matchCountForEachElement.GetArray();

        // Direct mode: an element is overwritten only if its alteration is not -1 and its current
        // count is at most 48. For example, water at 4 with _waterAlterMinNum 2 becomes 2, while
        // water at 50 is left as is.
        if (_directAssignValue)
        {
            if (_waterAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.WATER] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.WATER] = _waterAlterMinNum;

            if (_fireAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.FIRE] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.FIRE] = _fireAlterMinNum;

            if (_grassAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.GRASS] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.GRASS] = _grassAlterMinNum;

            if (_lightAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.LIGHT] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.LIGHT] = _lightAlterMinNum;

            if (_darkAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.DARK] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.DARK] = _darkAlterMinNum;

            if (_heartAlterMinNum != -1 && Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.HEART] <= 48)
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.HEART] = _heartAlterMinNum;
        }
        else
        {
            // Additive mode: the amounts may be negative, so the loop below raises any result
            // under 1 back to 1. For example, fire 3 with -5 gives -2, which is clamped to 1.
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.WATER] += _waterAlterMinNum;
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.FIRE] += _fireAlterMinNum;
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.GRASS] += _grassAlterMinNum;
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.LIGHT] += _lightAlterMinNum;
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.DARK] += _darkAlterMinNum;
            Puzzle.protectedData.matchCountForEachElement[PuzzleBase.Element.HEART] += _heartAlterMinNum;
        }

        for (int i = 1; i < Puzzle.protectedData.matchCountForEachElement.Length; i++)
        {
            if (Puzzle.protectedData.matchCountForEachElement[i] < 1)
            {
                Puzzle.protectedData.matchCountForEachElement[i] = 1;
            }
        }

        // Delta per element; for example, fire going from 3 to 1 stores -2. Reset subtracts this
        // delta, so it undoes only this effect's share of whatever the count is at that time.
        changeValue = new int[Puzzle.protectedData.matchCountForEachElement.Length];
        for (int i = 1; i < changeValue.Length; i++)
        {
            changeValue[i] = Puzzle.protectedData.matchCountForEachElement[i] - oldAllMCount[i];
        }

        int[] groupTarget;
        // Without an override, the group targets are derived from the current group counts using
        // the same direct or additive rule and the same clamp to at least 1.
        if (_overrideMatchCountForEachGroup == null || _overrideMatchCountForEachGroup.Length <= 0)
        {
            int[] total = Puzzle.protectedData.matchCountForEachGroup.GetArray();

            if (_directAssignValue)
            {
                if (_waterAlterMinNum != -1 && total[PuzzleBase.Element.WATER] <= 48)
                total[PuzzleBase.Element.WATER] = _waterAlterMinNum;

                if (_fireAlterMinNum != -1 && total[PuzzleBase.Element.FIRE] <= 48)
                total[PuzzleBase.Element.FIRE] = _fireAlterMinNum;

                if (_grassAlterMinNum != -1 && total[PuzzleBase.Element.GRASS] <= 48)
                total[PuzzleBase.Element.GRASS] = _grassAlterMinNum;

                if (_lightAlterMinNum != -1 && total[PuzzleBase.Element.LIGHT] <= 48)
                total[PuzzleBase.Element.LIGHT] = _lightAlterMinNum;

                if (_darkAlterMinNum != -1 && total[PuzzleBase.Element.DARK] <= 48)
                total[PuzzleBase.Element.DARK] = _darkAlterMinNum;

                if (_heartAlterMinNum != -1 && total[PuzzleBase.Element.HEART] <= 48)
                total[PuzzleBase.Element.HEART] = _heartAlterMinNum;
            }
            else
            {
                total[PuzzleBase.Element.WATER] += _waterAlterMinNum;
                total[PuzzleBase.Element.FIRE] += _fireAlterMinNum;
                total[PuzzleBase.Element.GRASS] += _grassAlterMinNum;
                total[PuzzleBase.Element.LIGHT] += _lightAlterMinNum;
                total[PuzzleBase.Element.DARK] += _darkAlterMinNum;
                total[PuzzleBase.Element.HEART] += _heartAlterMinNum;
            }

            for (int i = 1; i < total.Length; i++)
            {   //ignore 0 because it is not attack gem
                if (total[i] < 1)
                {
                    total[i] = 1;
                }
            }

            groupTarget = total;
        }
        else
        {   //convert the size of setting array
            // Builds an array the size of the live group counts. A negative override entry takes
            // that group's current count; any other entry is used as the target.
            int[] total = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
            for (int i = 0; i < total.Length; i++)
            {
                if (_overrideMatchCountForEachGroup[i] < 0)
                {
                    total[i] = Puzzle.protectedData.matchCountForEachGroup[i];
                }
                else
                {
                    total[i] = _overrideMatchCountForEachGroup[i];
                }
            }

            // Because the resolved array is stored back, later activations see no negatives and
            // keep the group counts captured here.
            _overrideMatchCountForEachGroup = groupTarget = total;
        }

        // Snapshot of the group counts before the targets are applied from index 1 on, used for
        // the group deltas below.
        int[] oldMCount = Puzzle.protectedData.matchCountForEachGroup.GetArray();
        for (int i = 1; i < Puzzle.protectedData.matchCountForEachGroup.Length; i++)
        {
            // With _canBeNegative the target is written whether it raises or lowers the count;
            // otherwise only a lower target is written. For example, a group count of 3 with
            // target 2 becomes 2 (delta -1), and with target 5 it stays 3 (delta 0). In direct
            // mode a target of -1 is never written.
            if (_canBeNegative)
            {
                if (!_directAssignValue
                || groupTarget[i] != -1
                )
                Puzzle.protectedData.matchCountForEachGroup[i] = groupTarget[i];
            }
            else if (Puzzle.protectedData.matchCountForEachGroup[i] > groupTarget[i])
            {   //always change the set number to 'lower' minimun only
                if (!_directAssignValue
                  || groupTarget[i] != -1
                )
                Puzzle.protectedData.matchCountForEachGroup[i] = groupTarget[i];
            }
        }

        changeValueTotalGroup = new int[Puzzle.protectedData.matchCountForEachGroup.Length];
        for (int i = 1; i < changeValueTotalGroup.Length; i++)
        {
            changeValueTotalGroup[i] = Puzzle.protectedData.matchCountForEachGroup[i] - oldMCount[i];
        }

    }

    /// <summary>
    /// Returns early when a required validity check fails and changeValue is still null (nothing
    /// set up yet), and also after EatGemFunc has already deactivated the effect. Otherwise it
    /// detaches the eat, pre-drop and finger-up handlers. In drop-gem mode it also reverts the
    /// counts; in the other mode, reverting is left to the pre-drop and round-end handlers.
    /// </summary>
    protected override void _DeActivate()
    {
        
        if (!_isValidDelegate() && _checkIsValidDelegate && changeValue == null)
            return;

        if (_alreadyDeactivedOverMaxAmount)
            return;

        // still needed even _isValidDelegate() return false. Or after battle is still bounced. Case: There IS eat gem event after fingerup.
        // cannot remove _eatGemEvent when exited from gameplay
        SkillInstance.eatGemEvent -= EatGemFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;


        if (_isApplyOnDropGem)
        {
            Reset();
        }
    }

    /// <summary>
    /// Reverts at round end only if a move happened, the effect is in finger-up mode, and the
    /// pre-drop handler has not already reverted. It then unsubscribes itself, and FingerUpFunc
    /// subscribes it again for the next move.
    /// </summary>
    private void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved && !_isApplyOnDropGem && !_isEffectResetForNotDropGem)
        {
            Reset();
            _isEffectResetForNotDropGem = true;
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        }
    }

    /// <summary>
    /// Subtracts the recorded deltas from index 1 on without clearing them, so a second call would
    /// subtract them again; on the finger-up path, _isEffectResetForNotDropGem guards against that.
    /// </summary>
    private void Reset()
    {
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
