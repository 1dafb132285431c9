/// <summary>
/// Maps each gameplay field declared by DummyData to a fixed index in the inherited mxByte4 buffer.
/// Float fields go through getFloat/setFloat and int fields through getInt/setInt on that entry.
/// The overrides are protected, so the layout is private to this subclass. The setters for
/// OriTimeBarCountDownTime, ComboDamageMultiplier, Lv2GemComboFactor and ErrorCode each write the
/// value a second time into a copy index, which their getters do not read. Some accessors index
/// through the private constants and others through literals that equal them.
/// </summary>
public class DummyData6 : DummyData
{
    protected override float GetTimeBarCountDownTime()
    {
        // TimeBarCountDownTimeSlot is 19, so the countdown time lives in entry 19 even though it
        // is listed first.
        return this.mxByte4[TimeBarCountDownTimeSlot].getFloat();
    }

    protected override void SetTimeBarCountDownTime(float val)
    {
        this.mxByte4[TimeBarCountDownTimeSlot].setFloat(val);
    }

    protected override float GetOriTimeBarCountDownTime()
    {
        return this.mxByte4[1].getFloat();
    }

    protected override void SetOriTimeBarCountDownTime(float val)
    {
        this.mxByte4[1].setFloat(val);
        // The getter reads slot 1; OriTimeBarCountDownTimeCopySlot (49) receives the same value
        // and is not read anywhere in this class.
        this.mxByte4[OriTimeBarCountDownTimeCopySlot].setFloat(val);
    }

    protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
    {
        // A new MFloatParam wraps slot 9 on each call, so callers never get back the object they
        // passed to the setter.
        return new OBDEZA.MFloatParam(this.mxByte4[9].getFloat());
    }

    protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val)
    {
        this.mxByte4[9].setFloat(val.Value);
        // Only val.Value is stored: a Value of 2 leaves 2 in slot 9 and in
        // ComboDamageMultiplierCopySlot (32).
        this.mxByte4[ComboDamageMultiplierCopySlot].setFloat(val.Value);
    }

    protected override float GetComboHeartMultiplier()
    {
        return this.mxByte4[36].getFloat();
    }

    protected override void SetComboHeartMultiplier(float val)
    {
        this.mxByte4[36].setFloat(val);
    }

    protected override int GetComboTextCounter()
    {
        return this.mxByte4[20].getInt();
    }

    protected override void SetComboTextCounter(int val)
    {
        this.mxByte4[20].setInt(val);
    }

    protected override int GetComboTextDisplayNum()
    {
        return this.mxByte4[3].getInt();
    }

    protected override void SetComboTextDisplayNum(int val)
    {
        this.mxByte4[3].setInt(val);
    }

    protected override int GetHaveMoved()
    {
        return this.mxByte4[41].getInt();
    }

    protected override void SetHaveMoved(int val)
    {
        this.mxByte4[41].setInt(val);
    }

    protected override int GetTimeBarStarted()
    {
        return this.mxByte4[57].getInt();
    }

    protected override void SetTimeBarStarted(int val)
    {
        this.mxByte4[57].setInt(val);
    }

    protected override int GetIsFreeToMoveWithinTime()
    {
        return this.mxByte4[17].getInt();
    }

    protected override void SetIsFreeToMoveWithinTime(int val)
    {
        this.mxByte4[17].setInt(val);
    }

    protected override int GetNumGemAteCounter()
    {
        return this.mxByte4[23].getInt();
    }

    protected override void SetNumGemAteCounter(int val)
    {
        this.mxByte4[23].setInt(val);
    }

    protected override float GetLv2GemComboFactor()
    {
        // Lv2GemComboFactorSlot is 16, so this float shares no index with ComboTextCounter at 20
        // or IsFreeToMoveWithinTime at 17.
        return this.mxByte4[Lv2GemComboFactorSlot].getFloat();
    }

    protected override void SetLv2GemComboFactor(float val)
    {
        this.mxByte4[Lv2GemComboFactorSlot].setFloat(val);
        this.mxByte4[Lv2GemComboFactorCopySlot].setFloat(val);
    }

    protected override int GetCurrentBattleZoneIndex()
    {
        return this.mxByte4[4].getInt();
    }

    protected override void SetCurrentBattleZoneIndex(int val)
    {
        this.mxByte4[4].setInt(val);
    }

    protected override int GetTotalBattleZone()
    {
        // TotalBattleZone and ForceAttackAllEnemy go through constants 11 and 14. Changing either
        // constant moves the field for both its getter and its setter together.
        return this.mxByte4[TotalBattleZoneSlot].getInt();
    }

    protected override void SetTotalBattleZone(int val)
    {
        this.mxByte4[TotalBattleZoneSlot].setInt(val);
    }

    protected override int GetForceAttackAllEnemy()
    {
        return this.mxByte4[ForceAttackAllEnemySlot].getInt();
    }

    protected override void SetForceAttackAllEnemy(int val)
    {
        this.mxByte4[ForceAttackAllEnemySlot].setInt(val);
    }

    protected override int GetCurrentWaveIndex1()
    {
        return this.mxByte4[7].getInt();
    }

    protected override void SetCurrentWaveIndex1(int val)
    {
        this.mxByte4[7].setInt(val);
    }

    protected override int GetErrorCode()
    {
        return this.mxByte4[28].getInt();
    }

    protected override void SetErrorCode(int val)
    {
        this.mxByte4[28].setInt(val);
        // SetErrorCode(3) writes 3 to slot 28 and then to ErrorCodeCopySlot (6); GetErrorCode
        // returns the 3 in slot 28.
        this.mxByte4[ErrorCodeCopySlot].setInt(val);
    }

    /// <summary>
    /// A constant edit moves only the accessors that name that constant: TimeBarCountDownTime,
    /// Lv2GemComboFactor, TotalBattleZone, ForceAttackAllEnemy and the four copy targets. Every
    /// other accessor must have its literal changed by hand. Indexes go up to 57, so mxByte4 must
    /// hold at least 58 entries.
    /// </summary>
    private const int TimeBarCountDownTimeSlot = 19;

    private const int OriTimeBarCountDownTimeSlot = 1;

    private const int ComboDamageMultiplierSlot = 9;

    private const int ComboHeartMultiplierSlot = 36;

    private const int ComboTextCounterSlot = 20;

    private const int ComboTextDisplayNumSlot = 3;

    private const int HaveMovedSlot = 41;

    private const int TimeBarStartedSlot = 57;

    private const int IsFreeToMoveWithinTimeSlot = 17;

    private const int NumGemAteCounterSlot = 23;

    private const int Lv2GemComboFactorSlot = 16;

    private const int CurrentBattleZoneIndexSlot = 4;

    private const int TotalBattleZoneSlot = 11;

    private const int ForceAttackAllEnemySlot = 14;

    private const int CurrentWaveIndex1Slot = 7;

    private const int ErrorCodeSlot = 28;

    private const int UnusedSlot1 = 40;

    private const int UnusedSlot2 = 27;

    private const int UnusedSlot3 = 43;

    private const int UnusedSlot4 = 54;

    /// <summary>
    /// Each copy index must differ from every primary index, or a dual write would overwrite
    /// another field.
    /// </summary>
    private const int OriTimeBarCountDownTimeCopySlot = 49;

    private const int ComboDamageMultiplierCopySlot = 32;

    private const int Lv2GemComboFactorCopySlot = 44;

    private const int ErrorCodeCopySlot = 6;
}
