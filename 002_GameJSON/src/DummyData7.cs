/// <summary>
/// Maps each gameplay field declared by DummyData to a fixed index in the inherited mxByte4 buffer.
/// It uses getFloat/setFloat for float fields and getInt/setInt for int fields. The overrides are
/// protected, so the index layout is private to this subclass. The setters for
/// OriTimeBarCountDownTime, ComboDamageMultiplier, Lv2GemComboFactor and ErrorCode write their
/// value into a second index as well, which the matching getters ignore. All accessors use index
/// literals, and the private constants at the end repeat those indexes.
/// </summary>
public class DummyData7 : DummyData
{
    protected override float GetTimeBarCountDownTime()
    {
        return this.mxByte4[51].getFloat();
    }

    protected override void SetTimeBarCountDownTime(float val)
    {
        this.mxByte4[51].setFloat(val);
    }

    protected override float GetOriTimeBarCountDownTime()
    {
        return this.mxByte4[14].getFloat();
    }

    protected override void SetOriTimeBarCountDownTime(float val)
    {
        this.mxByte4[14].setFloat(val);
        // The getter reads slot 14; slot 52 receives the same value and is not read anywhere in
        // this class.
        this.mxByte4[52].setFloat(val);
    }

    protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
    {
        // A new MFloatParam is built from slot 33 on every call, so the returned object is never
        // the one handed to the setter.
        return new OBDEZA.MFloatParam(this.mxByte4[33].getFloat());
    }

    protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val)
    {
        this.mxByte4[33].setFloat(val.Value);
        // Only val.Value is stored, first in slot 33 and then in slot 5. For example, a Value of
        // 1.2 leaves 1.2 in both slots.
        this.mxByte4[5].setFloat(val.Value);
    }

    protected override float GetComboHeartMultiplier()
    {
        return this.mxByte4[16].getFloat();
    }

    protected override void SetComboHeartMultiplier(float val)
    {
        this.mxByte4[16].setFloat(val);
    }

    protected override int GetComboTextCounter()
    {
        return this.mxByte4[30].getInt();
    }

    protected override void SetComboTextCounter(int val)
    {
        this.mxByte4[30].setInt(val);
    }

    protected override int GetComboTextDisplayNum()
    {
        return this.mxByte4[59].getInt();
    }

    protected override void SetComboTextDisplayNum(int val)
    {
        this.mxByte4[59].setInt(val);
    }

    protected override int GetHaveMoved()
    {
        return this.mxByte4[34].getInt();
    }

    protected override void SetHaveMoved(int val)
    {
        this.mxByte4[34].setInt(val);
    }

    protected override int GetTimeBarStarted()
    {
        return this.mxByte4[29].getInt();
    }

    protected override void SetTimeBarStarted(int val)
    {
        this.mxByte4[29].setInt(val);
    }

    protected override int GetIsFreeToMoveWithinTime()
    {
        return this.mxByte4[7].getInt();
    }

    protected override void SetIsFreeToMoveWithinTime(int val)
    {
        this.mxByte4[7].setInt(val);
    }

    protected override int GetNumGemAteCounter()
    {
        return this.mxByte4[44].getInt();
    }

    protected override void SetNumGemAteCounter(int val)
    {
        this.mxByte4[44].setInt(val);
    }

    protected override float GetLv2GemComboFactor()
    {
        return this.mxByte4[45].getFloat();
    }

    protected override void SetLv2GemComboFactor(float val)
    {
        this.mxByte4[45].setFloat(val);
        // The getter reads slot 45, and slot 8 only receives the copy.
        this.mxByte4[8].setFloat(val);
    }

    protected override int GetCurrentBattleZoneIndex()
    {
        return this.mxByte4[54].getInt();
    }

    protected override void SetCurrentBattleZoneIndex(int val)
    {
        this.mxByte4[54].setInt(val);
    }

    protected override int GetTotalBattleZone()
    {
        return this.mxByte4[50].getInt();
    }

    protected override void SetTotalBattleZone(int val)
    {
        this.mxByte4[50].setInt(val);
    }

    protected override int GetForceAttackAllEnemy()
    {
        return this.mxByte4[15].getInt();
    }

    protected override void SetForceAttackAllEnemy(int val)
    {
        this.mxByte4[15].setInt(val);
    }

    protected override int GetCurrentWaveIndex1()
    {
        return this.mxByte4[41].getInt();
    }

    protected override void SetCurrentWaveIndex1(int val)
    {
        this.mxByte4[41].setInt(val);
    }

    protected override int GetErrorCode()
    {
        return this.mxByte4[13].getInt();
    }

    protected override void SetErrorCode(int val)
    {
        this.mxByte4[13].setInt(val);
        // SetErrorCode(7) stores 7 in slots 13 and 26; GetErrorCode returns the 7 from slot 13.
        this.mxByte4[26].setInt(val);
    }

    /// <summary>
    /// These constants match the literals above, but no accessor reads them, so moving a field
    /// means editing the literal in both its getter and its setter. Indexes go up to 59, so mxByte4
    /// must hold at least 60 entries.
    /// </summary>
    private const int TimeBarCountDownTimeSlot = 51;

    private const int OriTimeBarCountDownTimeSlot = 14;

    private const int ComboDamageMultiplierSlot = 33;

    private const int ComboHeartMultiplierSlot = 16;

    private const int ComboTextCounterSlot = 30;

    private const int ComboTextDisplayNumSlot = 59;

    private const int HaveMovedSlot = 34;

    private const int TimeBarStartedSlot = 29;

    private const int IsFreeToMoveWithinTimeSlot = 7;

    private const int NumGemAteCounterSlot = 44;

    private const int Lv2GemComboFactorSlot = 45;

    private const int CurrentBattleZoneIndexSlot = 54;

    private const int TotalBattleZoneSlot = 50;

    private const int ForceAttackAllEnemySlot = 15;

    private const int CurrentWaveIndex1Slot = 41;

    private const int ErrorCodeSlot = 13;

    private const int UnusedSlot1 = 19;

    private const int UnusedSlot2 = 56;

    private const int UnusedSlot3 = 12;

    private const int UnusedSlot4 = 28;

    /// <summary>
    /// These are the copy targets of the four dual-write setters. Each must stay distinct from
    /// every primary index, or a dual write would overwrite another field.
    /// </summary>
    private const int OriTimeBarCountDownTimeCopySlot = 52;

    private const int ComboDamageMultiplierCopySlot = 5;

    private const int Lv2GemComboFactorCopySlot = 8;

    private const int ErrorCodeCopySlot = 26;
}
