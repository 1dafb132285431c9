/*
 * Checks a percentage taken from the party's first MechSyncSkill against a fixed target. _Activate
 * samples the value once, and IsValid compares it either as at-least or as exact, optionally
 * inverted.
 */
using OBDEZA;

public class SC_MechSyncPercent : SkillCondition
{
    private readonly bool _isAboveOK;
    private readonly bool _isReverse;
    private int _currentPercent;
  
    /// <summary>
    /// Target and flag live in param objects, read and written through the private properties
    /// below.
    /// </summary>
    private MBoolParam _e_isResultValid = new MBoolParam(false);
    private MIntParam _e_targetPercent = new MIntParam();

    public SC_MechSyncPercent(int targetPercent, bool isAboveOK = true, bool isReverse = false)
    {
        _isReverse = isReverse;
        _isAboveOK = isAboveOK;
        _targetPercent = targetPercent;
    }

    private bool _isResultValid
    {
        get { return _e_isResultValid.Value; }
        set { _e_isResultValid.Value = value; }
    }

    private int _targetPercent
    {
        get { return _e_targetPercent.Value; }
        set { _e_targetPercent.Value = value; }
    }

    public override bool IsValid()
    {
        // Example with target 50: current 60 passes when _isAboveOK is true but fails the exact
        // test; _isReverse then flips either answer.
        bool isMatchCondition = _isAboveOK ? _currentPercent >= _targetPercent : _currentPercent == _targetPercent;
        return _isReverse ? !isMatchCondition : isMatchCondition;
    }

    protected override void _Activate() 
    {
        if (PlayerData.partySkills == null || PlayerData.partySkills.Length < 1)
            return;

        // Only the first MechSyncSkill found is read; if none exists, _currentPercent keeps its
        // earlier value, 0 at first.
        for (int i = 0; i < PlayerData.partySkills.Length; i++) 
        {
            if (PlayerData.partySkills[i] != null && PlayerData.partySkills[i] is MechSyncSkill)
            {
                _currentPercent = ((MechSyncSkill)PlayerData.partySkills[i]).GetCurrentPercentages(playerMonsterInstance);
                break;
            }
        }   
    }

    protected override void _DeActivate() 
    {        
    }

    private void EndBattleZoneFunc(ref bool skipEnd)
    {
        _isResultValid = true;
    }
}
