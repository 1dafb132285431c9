/// <summary>
/// Maps each gameplay field declared by DummyData to a fixed index in the inherited mxByte4 buffer.
/// It reads and writes through getFloat/setFloat for floats and getInt/setInt for ints. The
/// overrides are protected, so the index layout belongs to this subclass alone. The setters for
/// OriTimeBarCountDownTime, ComboDamageMultiplier, Lv2GemComboFactor and ErrorCode also store their
/// value in a copy index that their getters never read. All accessors use literals, and the private
/// constants at the end repeat those indexes.
/// </summary>
public class DummyData9 : DummyData
{
    protected override float GetTimeBarCountDownTime()
    {
        return this.mxByte4[59].getFloat();
    }

    protected override void SetTimeBarCountDownTime(float val)
    {
        this.mxByte4[59].setFloat(val);
    }

    protected override float GetOriTimeBarCountDownTime()
    {
        return this.mxByte4[39].getFloat();
    }

    protected override void SetOriTimeBarCountDownTime(float val)
    {
        this.mxByte4[39].setFloat(val);
        // The getter reads slot 39; slot 58 receives the same value and is not read anywhere in
        // this class.
        this.mxByte4[58].setFloat(val);
    }

    protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
    {
        // A new MFloatParam is built from slot 51 on every call, so the returned object is never
        // the setter's argument.
        return new OBDEZA.MFloatParam(this.mxByte4[51].getFloat());
    }

    protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val)
    {
        this.mxByte4[51].setFloat(val.Value);
        // Only val.Value is stored, in slot 51 and again in slot 15. A Value of 1.5 leaves 1.5 in
        // both slots.
        this.mxByte4[15].setFloat(val.Value);
    }

    protected override float GetComboHeartMultiplier()
    {
        return this.mxByte4[34].getFloat();
    }

    protected override void SetComboHeartMultiplier(float val)
    {
        this.mxByte4[34].setFloat(val);
    }

    protected override int GetComboTextCounter()
    {
        return this.mxByte4[56].getInt();
    }

    protected override void SetComboTextCounter(int val)
    {
        this.mxByte4[56].setInt(val);
    }

    protected override int GetComboTextDisplayNum()
    {
        return this.mxByte4[14].getInt();
    }

    protected override void SetComboTextDisplayNum(int val)
    {
        this.mxByte4[14].setInt(val);
    }

    protected override int GetHaveMoved()
    {
        return this.mxByte4[31].getInt();
    }

    protected override void SetHaveMoved(int val)
    {
        this.mxByte4[31].setInt(val);
    }

    protected override int GetTimeBarStarted()
    {
        return this.mxByte4[12].getInt();
    }

    protected override void SetTimeBarStarted(int val)
    {
        this.mxByte4[12].setInt(val);
    }

    protected override int GetIsFreeToMoveWithinTime()
    {
        return this.mxByte4[29].getInt();
    }

    protected override void SetIsFreeToMoveWithinTime(int val)
    {
        this.mxByte4[29].setInt(val);
    }

    protected override int GetNumGemAteCounter()
    {
        return this.mxByte4[30].getInt();
    }

    protected override void SetNumGemAteCounter(int val)
    {
        this.mxByte4[30].setInt(val);
    }

    protected override float GetLv2GemComboFactor()
    {
        return this.mxByte4[3].getFloat();
    }

    protected override void SetLv2GemComboFactor(float val)
    {
        this.mxByte4[3].setFloat(val);
        // The getter reads slot 3, and slot 11 only receives the copy.
        this.mxByte4[11].setFloat(val);
    }

    protected override int GetCurrentBattleZoneIndex()
    {
        return this.mxByte4[6].getInt();
    }

    protected override void SetCurrentBattleZoneIndex(int val)
    {
        this.mxByte4[6].setInt(val);
    }

    protected override int GetTotalBattleZone()
    {
        return this.mxByte4[27].getInt();
    }

    protected override void SetTotalBattleZone(int val)
    {
        this.mxByte4[27].setInt(val);
    }

    protected override int GetForceAttackAllEnemy()
    {
        // ForceAttackAllEnemy occupies entry 0, the lowest index in this layout.
        return this.mxByte4[0].getInt();
    }

    protected override void SetForceAttackAllEnemy(int val)
    {
        this.mxByte4[0].setInt(val);
    }

    protected override int GetCurrentWaveIndex1()
    {
        return this.mxByte4[8].getInt();
    }

    protected override void SetCurrentWaveIndex1(int val)
    {
        this.mxByte4[8].setInt(val);
    }

    protected override int GetErrorCode()
    {
        return this.mxByte4[40].getInt();
    }

    protected override void SetErrorCode(int val)
    {
        this.mxByte4[40].setInt(val);
        // SetErrorCode(9) writes 9 to slots 40 and 55; GetErrorCode returns the 9 from slot 40.
        this.mxByte4[55].setInt(val);
    }

    /// <summary>
    /// No accessor reads these constants, so changing one alone moves nothing; edit the literal in
    /// both the getter and the setter. Indexes go up to 59, so mxByte4 must hold at least 60
    /// entries.
    /// </summary>
    private const int TimeBarCountDownTimeSlot = 59;

    private const int OriTimeBarCountDownTimeSlot = 39;

    private const int ComboDamageMultiplierSlot = 51;

    private const int ComboHeartMultiplierSlot = 34;

    private const int ComboTextCounterSlot = 56;

    private const int ComboTextDisplayNumSlot = 14;

    private const int HaveMovedSlot = 31;

    private const int TimeBarStartedSlot = 12;

    private const int IsFreeToMoveWithinTimeSlot = 29;

    private const int NumGemAteCounterSlot = 30;

    private const int Lv2GemComboFactorSlot = 3;

    private const int CurrentBattleZoneIndexSlot = 6;

    private const int TotalBattleZoneSlot = 27;

    private const int ForceAttackAllEnemySlot = 0;

    private const int CurrentWaveIndex1Slot = 8;

    private const int ErrorCodeSlot = 40;

    private const int UnusedSlot1 = 1;

    private const int UnusedSlot2 = 49;

    private const int UnusedSlot3 = 17;

    private const int UnusedSlot4 = 42;

    /// <summary>
    /// These are the copy targets of the dual-write setters. Each must differ from every primary
    /// index, or a dual write would overwrite another field.
    /// </summary>
    private const int OriTimeBarCountDownTimeCopySlot = 58;

    private const int ComboDamageMultiplierCopySlot = 15;

    private const int Lv2GemComboFactorCopySlot = 11;

    private const int ErrorCodeCopySlot = 55;
}
