/// <summary>
/// Maps each gameplay field declared by DummyData to a fixed index in the inherited mxByte4 buffer.
/// Float fields go through getFloat/setFloat and int fields through getInt/setInt. Because the
/// overrides are protected, the index layout stays inside this subclass. Four setters write a
/// second copy of their value, and the getters read only the primary index:
/// OriTimeBarCountDownTime, ComboDamageMultiplier, Lv2GemComboFactor and ErrorCode. Most accessors
/// use literals; TotalBattleZone and the Lv2GemComboFactor copy go through the private constants.
/// </summary>
public class DummyData8 : DummyData
{
    protected override float GetTimeBarCountDownTime()
    {
        return this.mxByte4[16].getFloat();
    }

    protected override void SetTimeBarCountDownTime(float val)
    {
        this.mxByte4[16].setFloat(val);
    }

    protected override float GetOriTimeBarCountDownTime()
    {
        return this.mxByte4[30].getFloat();
    }

    protected override void SetOriTimeBarCountDownTime(float val)
    {
        this.mxByte4[30].setFloat(val);
        // Slot 30 is read back by the getter; slot 6 gets the same value and nothing here reads
        // it.
        this.mxByte4[6].setFloat(val);
    }

    protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
    {
        // A new MFloatParam wraps slot 28 on each call, so the object returned is never the one
        // given to the setter.
        return new OBDEZA.MFloatParam(this.mxByte4[28].getFloat());
    }

    protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val)
    {
        this.mxByte4[28].setFloat(val.Value);
        // Only val.Value is kept: a Value of 0.5 ends up in both slot 28 and slot 33.
        this.mxByte4[33].setFloat(val.Value);
    }

    protected override float GetComboHeartMultiplier()
    {
        return this.mxByte4[22].getFloat();
    }

    protected override void SetComboHeartMultiplier(float val)
    {
        this.mxByte4[22].setFloat(val);
    }

    protected override int GetComboTextCounter()
    {
        return this.mxByte4[25].getInt();
    }

    protected override void SetComboTextCounter(int val)
    {
        this.mxByte4[25].setInt(val);
    }

    protected override int GetComboTextDisplayNum()
    {
        return this.mxByte4[47].getInt();
    }

    protected override void SetComboTextDisplayNum(int val)
    {
        this.mxByte4[47].setInt(val);
    }

    protected override int GetHaveMoved()
    {
        return this.mxByte4[1].getInt();
    }

    protected override void SetHaveMoved(int val)
    {
        this.mxByte4[1].setInt(val);
    }

    protected override int GetTimeBarStarted()
    {
        return this.mxByte4[27].getInt();
    }

    protected override void SetTimeBarStarted(int val)
    {
        this.mxByte4[27].setInt(val);
    }

    protected override int GetIsFreeToMoveWithinTime()
    {
        return this.mxByte4[43].getInt();
    }

    protected override void SetIsFreeToMoveWithinTime(int val)
    {
        this.mxByte4[43].setInt(val);
    }

    protected override int GetNumGemAteCounter()
    {
        return this.mxByte4[39].getInt();
    }

    protected override void SetNumGemAteCounter(int val)
    {
        this.mxByte4[39].setInt(val);
    }

    protected override float GetLv2GemComboFactor()
    {
        return this.mxByte4[2].getFloat();
    }

    protected override void SetLv2GemComboFactor(float val)
    {
        this.mxByte4[2].setFloat(val);
        // Lv2GemComboFactorCopySlot is 3, right after the primary slot 2, and the getter reads
        // only slot 2.
        this.mxByte4[Lv2GemComboFactorCopySlot].setFloat(val);
    }

    protected override int GetCurrentBattleZoneIndex()
    {
        return this.mxByte4[24].getInt();
    }

    protected override void SetCurrentBattleZoneIndex(int val)
    {
        this.mxByte4[24].setInt(val);
    }

    protected override int GetTotalBattleZone()
    {
        // TotalBattleZoneSlot is 0. Changing this constant moves both the getter and the setter
        // for this field together.
        return this.mxByte4[TotalBattleZoneSlot].getInt();
    }

    protected override void SetTotalBattleZone(int val)
    {
        this.mxByte4[TotalBattleZoneSlot].setInt(val);
    }

    protected override int GetForceAttackAllEnemy()
    {
        return this.mxByte4[29].getInt();
    }

    protected override void SetForceAttackAllEnemy(int val)
    {
        this.mxByte4[29].setInt(val);
    }

    protected override int GetCurrentWaveIndex1()
    {
        return this.mxByte4[55].getInt();
    }

    protected override void SetCurrentWaveIndex1(int val)
    {
        this.mxByte4[55].setInt(val);
    }

    protected override int GetErrorCode()
    {
        return this.mxByte4[20].getInt();
    }

    protected override void SetErrorCode(int val)
    {
        this.mxByte4[20].setInt(val);
        // SetErrorCode(4) stores 4 in slots 20 and 53; GetErrorCode returns the 4 from slot 20.
        this.mxByte4[53].setInt(val);
    }

    /// <summary>
    /// Only TotalBattleZoneSlot and Lv2GemComboFactorCopySlot are read by accessors. Editing any
    /// other constant moves nothing until the literal in both its getter and setter is changed too.
    /// Indexes go up to 55, so mxByte4 must hold at least 56 entries.
    /// </summary>
    private const int TimeBarCountDownTimeSlot = 16;

    private const int OriTimeBarCountDownTimeSlot = 30;

    private const int ComboDamageMultiplierSlot = 28;

    private const int ComboHeartMultiplierSlot = 22;

    private const int ComboTextCounterSlot = 25;

    private const int ComboTextDisplayNumSlot = 47;

    private const int HaveMovedSlot = 1;

    private const int TimeBarStartedSlot = 27;

    private const int IsFreeToMoveWithinTimeSlot = 43;

    private const int NumGemAteCounterSlot = 39;

    private const int Lv2GemComboFactorSlot = 2;

    private const int CurrentBattleZoneIndexSlot = 24;

    private const int TotalBattleZoneSlot = 0;

    private const int ForceAttackAllEnemySlot = 29;

    private const int CurrentWaveIndex1Slot = 55;

    private const int ErrorCodeSlot = 20;

    private const int UnusedSlot1 = 46;

    private const int UnusedSlot2 = 32;

    private const int UnusedSlot3 = 37;

    private const int UnusedSlot4 = 50;

    /// <summary>
    /// Each copy index must differ from every primary index, or a dual write would overwrite
    /// another field.
    /// </summary>
    private const int OriTimeBarCountDownTimeCopySlot = 6;

    private const int ComboDamageMultiplierCopySlot = 33;

    private const int Lv2GemComboFactorCopySlot = 3;

    private const int ErrorCodeCopySlot = 53;
}
