/*
 * Skill outcome that biases which element a puzzle drop pool yields. It hands two callbacks to
 * Puzzle.ActivateChangeDropChanceSkill: the activate callback saves the current pool and swaps in
 * a built one, and the deactivate callback restores the saved copy. With specialType 0 the
 * callbacks are registered as soon as the outcome activates. Otherwise registration waits for an
 * eaten combo and is released at the end of a round in which a move happened. _DeActivate
 * unsubscribes both events and releases any live registration.
 */
using UnityEngine;


public class SO_IncreaseElementDropChance : SkillOutcome
{
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MFloatParam _e_targetDropChance = new OBDEZA.MFloatParam();

    /// <summary>
    /// Set only when a pool was actually replaced, so DeactivateChangeDropChance restores only
    /// after a real change; it is cleared again on restore.
    /// </summary>
    bool _increasedDropChance = false;

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private float _targetDropChance
    {
        get { return _e_targetDropChance.Value; }
        set { _e_targetDropChance.Value = value; }
    }

    //_element 1 - 6
    public SO_IncreaseElementDropChance(int element, float targetDropChance = 0.25f, int priority = 174, int specialType = 0)
    {
        // targetDropChance must equal one of the exact values tested in ActivateChangeDropChance,
        // or the pool is left as it is.
        _element = element;
        _targetDropChance = targetDropChance;
        _priority = priority;
        _specialType = specialType;
    }

    int _priority;
    int _specialType;

    /// <summary>
    /// Handle returned by Puzzle.ActivateChangeDropChanceSkill; non-null while the callbacks are
    /// registered, and the null check in EatComboFunc keeps a second combo from registering twice.
    /// </summary>
    ChangeDropChanceObject changeDropChanceObject;

    protected override void _Activate()
    {
        // Nonzero special types defer registration to combo events instead of registering now.
        if (_specialType != 0)
        {
            SkillInstance.eatComboEvent += EatComboFunc;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
        else
        {
            changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, _priority);
        }
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        if (_isValidDelegate())
        {
            if (changeDropChanceObject == null)
            {
                changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChangeDropChance, DeactivateChangeDropChance, _priority);
            }
        }
    }
    void EndWholeRoundFunc()
    {
        // Registration ends only at a round end where haveMoved is set, so a round without a move
        // keeps it in place.
        if (Puzzle.protectedData.haveMoved)
        {
            if (changeDropChanceObject != null)
            {
                Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
                changeDropChanceObject = null;
            }
        }
    }

    protected override void _DeActivate()
    {
        // Removing a handler that was never added is a no-op in C#, so this also runs for
        // specialType 0.
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        if (changeDropChanceObject != null)
        {
            Puzzle.DeActivateChangeDropChanceSkill(changeDropChanceObject);
            changeDropChanceObject = null;
        }
    }


    OBDEZA.MIntParam[] _originalDropArray;

    private void ActivateChangeDropChance(ref int[] dropChance, int col)
    {
        _increasedDropChance = true;
        // The pool is copied entry by entry before any replacement, because the ref parameter is
        // reassigned below and the old array would otherwise be lost.
        _originalDropArray = new OBDEZA.MIntParam[dropChance.Length];
        for (int i = 0; i < _originalDropArray.Length; ++i)
        {
            _originalDropArray[i] = new OBDEZA.MIntParam();
            _originalDropArray[i].Value = dropChance[i];
        }
        // Special types 1 to 3 install fixed pools that ignore _element and _targetDropChance.
        if (_specialType == 1)
        {
            dropChance = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 3, 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6 };
            return;
        }
        if (_specialType == 2)
        {
            dropChance = new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 4, 4, 4, 5, 5, 5, 6, 6, 6 };
            return;
        }
        if (_specialType == 3)
        {
            dropChance = new int[] { 1, 1, 2, 2, 3, 3, 4, 5, 6, 6, 6, 6 };
            return;
        }

        // Each branch builds a pool in which _element's share matches the target; here 18 uniform
        // entries plus 5 extra give _element 8 of 23, about 0.35.
        if (_targetDropChance == 0.35f)
        {
            dropChance = new int[] { 1, 2, 3, 4, 5, 6,
                                    1, 2, 3, 4, 5, 6,
                                    1, 2, 3, 4, 5, 6,
                                    _element, _element, _element, _element, _element
                                     };
        }
        else if (_targetDropChance == 0.25f)
        {
            // 20 entries with _element appearing 3 + 2 = 5 times: 5/20 = 0.25.
            dropChance = new int[] { 1, 2, 3, 4, 5, 6,
                                    1, 2, 3, 4, 5, 6,
                                    1, 2, 3, 4, 5, 6,
                                    _element, _element
                                     };
        }
        else if (_targetDropChance == 0.2f)
        {
            // With _element in 1–6, 16 passes over the five other elements fill 80 slots and 20
            // copies of _element fill the rest, giving 20/100.
            dropChance = new int[100];
            int index = 0;
            for (int i = 0; i < 16; ++i)
            {
                for (int j = 1; j < 7; ++j)
                {
                    if (j != _element)
                    {
                        dropChance[index] = j;
                        index++;
                    }
                }
            }


            for (int i = 0; i < 20; ++i)
            {
                dropChance[index++] = _element;
            }
        }
        else if (_targetDropChance == 0.1f)
        {
            // 9 × 5 = 45 other entries plus 5 of _element fill the 50 slots exactly, so 5/50 =
            // 0.1.
            dropChance = new int[50];
            int index = 0;
            for (int i = 0; i < 9; ++i)
            {
                for (int j = 1; j < 7; ++j)
                {
                    if (j != _element)
                    {
                        dropChance[index] = j;
                        index++;
                    }
                }
            }

            for (int i = 0; i < 5; ++i)
            {
                dropChance[index++] = _element;
            }
        }
        else if (_targetDropChance == 0.05f)
        {
            // 19 × 5 = 95 other entries plus 5 of _element fill 100 slots: 5/100 = 0.05.
            dropChance = new int[100];
            int index = 0;
            for (int i = 0; i < 19; ++i)
            {
                for (int j = 1; j < 7; ++j)
                {
                    if (j != _element)
                    {
                        dropChance[index] = j;
                        index++;
                    }
                }
            }


            for (int i = 0; i < 5; ++i)
            {
                dropChance[index++] = _element;
            }
        }
        else if (_targetDropChance == 0.3f)
        {
            // Seven of each element (42 entries) plus 8 more of _element gives 7 + 8 = 15 of 50,
            // which is 0.3.
            System.Collections.Generic.List<int> lst = new System.Collections.Generic.List<int>();
            for (int i = 1; i < 7; ++i)
            {
                for (int j = 0; j < 7; ++j)
                {
                    lst.Add(i);
                }
            }
            for (int i = 0; i < 8; ++i)
            {
                lst.Add(_element);
            }
            dropChance = lst.ToArray();
            lst.Clear();
            lst = null;
        }
        else
        {
            // Any other target leaves the pool untouched and clears the flag so deactivation does
            // not overwrite it with the saved copy.
            _increasedDropChance = false;
        }
    }

    private void DeactivateChangeDropChance(ref int[] dropChance, int col)
    {
        if (_increasedDropChance)
        {
            _increasedDropChance = false;
            // A fresh array is built from the saved values, which also undoes any change in pool
            // length.
            dropChance = new int[_originalDropArray.Length];
            for (int i = 0; i < dropChance.Length; ++i)
            {
                dropChance[i] = _originalDropArray[i].Value;
            }
        }
    }

}
