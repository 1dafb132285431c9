/// <summary>
/// Maps each gameplay field declared by DummyData to a fixed index in the inherited mxByte4 buffer.
/// Float fields are read and written through that entry's getFloat/setFloat, and int fields through
/// getInt/setInt. Because the accessors are protected overrides, the index layout stays inside this
/// subclass. Four setters also write the same value into a second index: OriTimeBarCountDownTime,
/// ComboDamageMultiplier, Lv2GemComboFactor and ErrorCode. Their getters read only the first index.
/// The method bodies use index literals, and the private constants at the end record the same
/// mapping.
/// </summary>
public class DummyData10 : DummyData
{
    protected override float GetTimeBarCountDownTime()
    {
        return this.mxByte4[53].getFloat();
    }

    protected override void SetTimeBarCountDownTime(float val)
    {
        this.mxByte4[53].setFloat(val);
    }

    protected override float GetOriTimeBarCountDownTime()
    {
        return this.mxByte4[11].getFloat();
    }

    protected override void SetOriTimeBarCountDownTime(float val)
    {
        // Slot 11 is the one the getter reads; slot 50 gets the same value, but nothing in this
        // class reads it back.
        this.mxByte4[11].setFloat(val);
        this.mxByte4[50].setFloat(val);
    }

    protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
    {
        // A new MFloatParam is built from slot 55 on every call, so the returned object is never
        // the instance that was passed to the setter.
        return new OBDEZA.MFloatParam(this.mxByte4[55].getFloat());
    }

    protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val)
    {
        // Only val.Value is kept. With Value 1.5, slots 55 and 27 both end up holding 1.5, and the
        // getter wraps slot 55 again.
        this.mxByte4[55].setFloat(val.Value);
        this.mxByte4[27].setFloat(val.Value);
    }

    protected override float GetComboHeartMultiplier()
    {
        return this.mxByte4[29].getFloat();
    }

    protected override void SetComboHeartMultiplier(float val)
    {
        this.mxByte4[29].setFloat(val);
    }

    protected override int GetComboTextCounter()
    {
        return this.mxByte4[16].getInt();
    }

    protected override void SetComboTextCounter(int val)
    {
        this.mxByte4[16].setInt(val);
    }

    protected override int GetComboTextDisplayNum()
    {
        return this.mxByte4[58].getInt();
    }

    protected override void SetComboTextDisplayNum(int val)
    {
        this.mxByte4[58].setInt(val);
    }

    protected override int GetHaveMoved()
    {
        return this.mxByte4[26].getInt();
    }

    protected override void SetHaveMoved(int val)
    {
        this.mxByte4[26].setInt(val);
    }

    protected override int GetTimeBarStarted()
    {
        return this.mxByte4[17].getInt();
    }

    protected override void SetTimeBarStarted(int val)
    {
        this.mxByte4[17].setInt(val);
    }

    protected override int GetIsFreeToMoveWithinTime()
    {
        return this.mxByte4[19].getInt();
    }

    protected override void SetIsFreeToMoveWithinTime(int val)
    {
        this.mxByte4[19].setInt(val);
    }

    protected override int GetNumGemAteCounter()
    {
        return this.mxByte4[24].getInt();
    }

    protected override void SetNumGemAteCounter(int val)
    {
        this.mxByte4[24].setInt(val);
    }

    protected override float GetLv2GemComboFactor()
    {
        return this.mxByte4[40].getFloat();
    }

    protected override void SetLv2GemComboFactor(float val)
    {
        // This is the same dual write as above: the getter reads slot 40, and slot 45 only
        // receives the copy.
        this.mxByte4[40].setFloat(val);
        this.mxByte4[45].setFloat(val);
    }

    protected override int GetCurrentBattleZoneIndex()
    {
        return this.mxByte4[28].getInt();
    }

    protected override void SetCurrentBattleZoneIndex(int val)
    {
        this.mxByte4[28].setInt(val);
    }

    protected override int GetTotalBattleZone()
    {
        return this.mxByte4[37].getInt();
    }

    protected override void SetTotalBattleZone(int val)
    {
        this.mxByte4[37].setInt(val);
    }

    protected override int GetForceAttackAllEnemy()
    {
        return this.mxByte4[9].getInt();
    }

    protected override void SetForceAttackAllEnemy(int val)
    {
        this.mxByte4[9].setInt(val);
    }

    protected override int GetCurrentWaveIndex1()
    {
        return this.mxByte4[25].getInt();
    }

    protected override void SetCurrentWaveIndex1(int val)
    {
        this.mxByte4[25].setInt(val);
    }

    protected override int GetErrorCode()
    {
        return this.mxByte4[34].getInt();
    }

    protected override void SetErrorCode(int val)
    {
        // SetErrorCode(5) stores 5 in slot 34 and then in slot 47; GetErrorCode returns the 5 from
        // slot 34.
        this.mxByte4[34].setInt(val);
        this.mxByte4[47].setInt(val);
    }

    /// <summary>
    /// These constants hold the same indexes as the literals above, but no accessor here reads
    /// them, so editing a constant alone moves nothing; change the literal in both the getter and
    /// the setter. Indexes go up to 58, so mxByte4 must hold at least 59 entries.
    /// </summary>
    private const int TimeBarCountDownTimeSlot = 53;

    private const int OriTimeBarCountDownTimeSlot = 11;

    private const int ComboDamageMultiplierSlot = 55;

    private const int ComboHeartMultiplierSlot = 29;

    private const int ComboTextCounterSlot = 16;

    private const int ComboTextDisplayNumSlot = 58;

    private const int HaveMovedSlot = 26;

    private const int TimeBarStartedSlot = 17;

    private const int IsFreeToMoveWithinTimeSlot = 19;

    private const int NumGemAteCounterSlot = 24;

    private const int Lv2GemComboFactorSlot = 40;

    private const int CurrentBattleZoneIndexSlot = 28;

    private const int TotalBattleZoneSlot = 37;

    private const int ForceAttackAllEnemySlot = 9;

    private const int CurrentWaveIndex1Slot = 25;

    private const int ErrorCodeSlot = 34;

    private const int UnusedSlot1 = 13;

    private const int UnusedSlot2 = 30;

    private const int UnusedSlot3 = 2;

    private const int UnusedSlot4 = 48;

    /// <summary>
    /// These are the targets of the four dual-write setters. Each must stay distinct from every
    /// primary index, or a dual write would overwrite another field.
    /// </summary>
    private const int OriTimeBarCountDownTimeCopySlot = 50;

    private const int ComboDamageMultiplierCopySlot = 27;

    private const int Lv2GemComboFactorCopySlot = 45;

    private const int ErrorCodeCopySlot = 47;
}
