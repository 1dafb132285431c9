/*
 * Boosts player monsters' attack power, and optionally their recover multiplier, by a factor that
 * grows as the player's HP falls. Activate picks the icon and subscribes handlers to SkillInstance
 * events. Attack events scale mAimPower directly. Finger-up events scale mRecoverMultiplier and
 * record the factor so the end-of-round handler can divide it back out. DeActivate unsubscribes
 * and runs that undo step once more, while Save writes a tagged int record whose later fields the
 * second constructor reads back in the same order.
 */
using UnityEngine;

public class LessBloodMoreAttackStatus_V2 : PlayerStatus
{
    private IconIndex _iconIndex;
    /// <summary>
    /// Optional top multipliers, with entry 0 for attack and entry 1 for recover; they are used
    /// only when exactly two entries exist, otherwise the min/max settings and _isIncreaseRecover
    /// decide.
    /// </summary>
    private OBDEZA.MFloatParam[] _attackAndRecoverRates;
    /// <summary>
    /// Each tuning value and flag lives in an OBDEZA param object and is reached only through the
    /// private property of the same name without the _e prefix.
    /// </summary>
    private OBDEZA.MFloatParam _e_maxIncreasePercentMinusMin = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_minIncreasePercent = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_increasePercentFactor = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MBoolParam _e_isIncreaseRecover = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_hasIncreasedRecover = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_fingerUpEvent = new OBDEZA.MBoolParam(false);
    private OBDEZA.MFloatParam _e_multipliedPercent = new OBDEZA.MFloatParam();

    // constructor
    public LessBloodMoreAttackStatus_V2(PlayerMonsterInstance playerMonsterInstance, float minIncreasePercent, float maxIncreasePercent,
                float increasePercentFactor, int numOfTurn, int id, int element, int[] grouping, bool isIncreaseRecover, IconIndex iconIndex,
                float[] attackAndRecoverRates)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _minIncreasePercent = minIncreasePercent;
        // Stores the span rather than the max; it reads _minIncreasePercent, so the min must be
        // set first. For min 1.0 and max 3.0 the span is 2.0.
        _maxIncreasePercentMinusMin = maxIncreasePercent - _minIncreasePercent;
        _increasePercentFactor = increasePercentFactor;
        _element = element;
        this.grouping = grouping;
        _isIncreaseRecover = isIncreaseRecover;
        _iconIndex = iconIndex;
        _attackAndRecoverRates = ArrayLib.ToMHMFloatParamArray(attackAndRecoverRates);
    }

    // save load constructor
    public LessBloodMoreAttackStatus_V2(int[] saveArray, ref int saveArrayCounter)
    {
        // Fields are read in the order Save writes them after its leading 102, advancing the
        // shared counter; the first value is an index into Labyrinth.LevelPlayerMonster.
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = saveArray[saveArrayCounter++];
        // Percents were saved times 100 and truncated, so only two decimals survive: 1.257 comes
        // back as 1.25.
        _maxIncreasePercentMinusMin = (float)saveArray[saveArrayCounter++] / 100f;
        _minIncreasePercent = (float)saveArray[saveArrayCounter++] / 100f;
        int count = saveArray[saveArrayCounter++];
        grouping = new int[count];
        for (int i = 0; i < grouping.Length; i++)
        {
            grouping[i] = saveArray[saveArrayCounter++];
        }
        _isIncreaseRecover = (saveArray[saveArrayCounter++] == 1) ? true : false;
        _iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        int length = saveArray[saveArrayCounter++];
        // A saved length of 0 yields an empty array, which Activate and PerformPlayerAttackFunc
        // treat like null because both require exactly two entries.
        float[] attackAndRecoverRates = new float[length];
        for (int i = 0; i < attackAndRecoverRates.Length; i++)
        {
            // Rates were saved as the ceiling of value times 1000, so 1.5 returns as 1.5 while
            // 1.2341 returns as 1.235.
            attackAndRecoverRates[i] = (float)saveArray[saveArrayCounter++] / 1000f;
        }
        _attackAndRecoverRates = ArrayLib.ToMHMFloatParamArray(attackAndRecoverRates);
        // Read last, matching the final slot Save writes with MxByte4.FloatToInt.
        _increasePercentFactor = OBDEZA.MxByte4.IntToFloat(saveArray[saveArrayCounter++]);
    }

    /// <summary>
    /// Span between max and min increase percent; it is ignored when two attack/recover rates are
    /// present.
    /// </summary>
    private float _maxIncreasePercentMinusMin
    {
        get { return _e_maxIncreasePercentMinusMin.Value; }
        set { _e_maxIncreasePercentMinusMin.Value = value; }
    }

    private float _minIncreasePercent
    {
        get { return _e_minIncreasePercent.Value; }
        set { _e_minIncreasePercent.Value = value; }
    }

    private float _increasePercentFactor
    {
        get { return _e_increasePercentFactor.Value; }
        set { _e_increasePercentFactor.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private bool _isIncreaseRecover
    {
        get { return _e_isIncreaseRecover.Value; }
        set { _e_isIncreaseRecover.Value = value; }
    }

    /// <summary>
    /// Set when a recover boost is applied, and cleared once EndWholeRoundFunc divides it out.
    /// </summary>
    private bool _hasIncreasedRecover
    {
        get { return _e_hasIncreasedRecover.Value; }
        set { _e_hasIncreasedRecover.Value = value; }
    }

    private bool _fingerUpEvent
    {
        get { return _e_fingerUpEvent.Value; }
        set { _e_fingerUpEvent.Value = value; }
    }

    private float _multipliedPercent
    {
        get { return _e_multipliedPercent.Value; }
        set { _e_multipliedPercent.Value = value; }
    }

    public override void Activate()
    {
        // An explicit icon wins; otherwise the icon follows whether the status boosts recover or
        // attack.
        if (_iconIndex != IconIndex.NONE)
        {
            iconIndex = _iconIndex;
        }
        else
        {
            if (_isIncreaseRecover == true)
            {
                iconIndex = IconIndex.ICON098;
            }
            else
            {
                iconIndex = IconIndex.ICON027;
            }
        }

        // With two rates, each effect is wired only if its rate exceeds 1, so both, one or neither
        // may run; without them exactly one effect is chosen by _isIncreaseRecover.
        if (_attackAndRecoverRates != null && _attackAndRecoverRates.Length == 2)
        {
            if (_attackAndRecoverRates[0].Value > 1)
            {
                SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
            }
            if (_attackAndRecoverRates[1].Value > 1)
            {
                SkillInstance.fingerUpEvent += FingerUpFunc;
                // Recover boosts applied on finger-up must be undone at end of round, so these two
                // handlers are subscribed together.
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            }
        }
        else
        {
            if (_isIncreaseRecover == true)
            {
                SkillInstance.fingerUpEvent += FingerUpFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            }
            else
            {
                SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
            }
        }
    }

    public override void DeActivate()
    {
        // All three handlers are removed, whichever ones Activate added.
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        // Divides out any recover multiplier still applied, so ending the status mid-round leaves
        // no boost behind.
        EndWholeRoundFunc();
    }

    private void FingerUpFunc()
    {
        // The flag steers PerformPlayerAttackFunc into its recover branch and is cleared right
        // after, so later attack events take the attack branch.
        _fingerUpEvent = true;
        PerformPlayerAttackFunc();
        _fingerUpEvent = false;
    }

    private void PerformPlayerAttackFunc()
    {
        float increasePercent;
        float ratio;
        // With two rates, ratio is chosen so the result runs from the min at full HP up to the
        // chosen rate at zero HP; for example, rate 2.5 and min 1.0 give ratio 1.5.
        if (_attackAndRecoverRates != null && _attackAndRecoverRates.Length == 2)
        {
            if (_fingerUpEvent == true)
            {
                ratio = _attackAndRecoverRates[1].Value - _minIncreasePercent;
            }
            else
            {
                ratio = _attackAndRecoverRates[0].Value - _minIncreasePercent;
            }
        }
        else
        {
            ratio = _maxIncreasePercentMinusMin;
        }
        // Power curve on the missing-HP fraction: with span 2.0, min 1.0, factor 2 and half the HP
        // missing, 2.0 * 0.5^2 + 1.0 = 1.5. A factor above 1 keeps the boost small until HP is
        // low.
        increasePercent = ratio * Mathf.Pow((PlayerData.mMaxHP - PlayerData.mCurrentHP) / PlayerData.mMaxHP, _increasePercentFactor) + _minIncreasePercent;
        if (_fingerUpEvent == true)
        {
            // Kept so EndWholeRoundFunc divides by the same value this call multiplies by.
            _multipliedPercent = increasePercent;
        }
        bool atk = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // An element of zero or less applies to every player monster; otherwise only monsters
            // of that element are affected.
            if (_element <= 0 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element) == true)
            {
                if (_fingerUpEvent == true)
                {
                    // Only a boost above 1 is applied, and applying it marks that an undo is owed.
                    if (_multipliedPercent > 1)
                    {
                        Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _multipliedPercent;
                        _hasIncreasedRecover = true;
                    }
                }
                else
                {
                    // Monsters whose aim power is 0.1 or less are skipped and get neither the
                    // boost nor the JumpDigital call.
                    if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                    {
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= increasePercent;
                        Labyrinth.LevelPlayerMonster[i].JumpDigital();
                        atk = true;
                    }
                }
            }
        }
        if (atk == true)
        {
            // Set only when at least one monster's attack was boosted.
            Labyrinth.delayPlayerAttack = true;
        }
    }

    private void EndWholeRoundFunc()
    {
        // After one undo the flag is cleared, so the extra call from DeActivate does not divide a
        // second time.
        if (_hasIncreasedRecover == true)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (_element <= 0 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element) == true)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _multipliedPercent;
                }
            }
            _hasIncreasedRecover = false;
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Record tag; the save-load constructor starts reading at the field after it.
        saveArray[saveArrayCounter++] = 102;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = (int)(_maxIncreasePercentMinusMin * 100);
        saveArray[saveArrayCounter++] = (int)(_minIncreasePercent * 100);
        saveArray[saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }
        saveArray[saveArrayCounter++] = _isIncreaseRecover ? 1 : 0;
        saveArray[saveArrayCounter++] = (int)_iconIndex;
        // A null rate array is saved as length 0 and reloads as an empty array.
        if (_attackAndRecoverRates != null)
        {
            saveArray[saveArrayCounter++] = _attackAndRecoverRates.Length;
            for (int i = 0; i < _attackAndRecoverRates.Length; i++)
            {
                saveArray[saveArrayCounter++] = (int)Mathf.Ceil(_attackAndRecoverRates[i].Value * 1000);
            }
        }
        else
        {
            saveArray[saveArrayCounter++] = 0;
        }
        // Last slot; per-round state such as _hasIncreasedRecover and _multipliedPercent is not
        // part of the record.
        saveArray[saveArrayCounter++] = OBDEZA.MxByte4.FloatToInt(_increasePercentFactor);
    }
}
