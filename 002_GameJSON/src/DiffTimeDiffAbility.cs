/*
 * Chooses one of several outcomes according to how much move time was left when the player lifted
 * the finger. StartMoveGemFunc records the start time and the free-move flags. FingerUpFunc turns
 * the remaining time into an index into _skillOutcome, and into _skillCondition when present, and
 * activates that outcome. EndWholeRoundEvent deactivates it at round end.
 */
using UnityEngine;
using OBDEZA;

public class DiffTimeDiffAbility : PassiveSkill2
{
    PlayerMonsterInstance _caster;
    /// <summary>
    /// FingerUpFunc indexes this from 0 to 5, so it needs at least six entries.
    /// </summary>
    SkillOutcome[] _skillOutcome;
    SkillCondition[] _skillCondition;
    SkillOutcome _finalSkillOutcome;
    SkillCondition _finalSkillCondition;
    MIntParam _e_isFreeToMoveSkill = new MIntParam(0);
    MIntParam _e_isNotActualFreeToMoveSkill = new MIntParam(0);
    MFloatParam _e_startMoveGemTime = new MFloatParam(0);

    public DiffTimeDiffAbility(SkillOutcome[] skillOutcome, SkillCondition[] skillCondition = null)
    {
        _skillOutcome = skillOutcome;
        _skillCondition = skillCondition;
    }

    bool _isFreeToMoveSkill { get { return _e_isFreeToMoveSkill.Value != 0; } set { _e_isFreeToMoveSkill.Value = value ? 1 : 0; } }
    bool _isNotActualFreeToMoveSkill { get { return _e_isNotActualFreeToMoveSkill.Value != 0; } set { _e_isNotActualFreeToMoveSkill.Value = value ? 1 : 0; } }
    float _startMoveGemTime { get { return _e_startMoveGemTime.Value; } set { _e_startMoveGemTime.Value = value; } }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.DrawRulerToTimeBar();
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundEvent;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
    }
    
    void StartMoveGemFunc()
    {
        _startMoveGemTime = Time.time;
        _isFreeToMoveSkill = Puzzle.protectedData.isFreeToMoveWithinTime;
        _isNotActualFreeToMoveSkill = Puzzle.instance.isFakeFreeToMoveWithinTime > 0;
    }

    void FingerUpFunc()    
    {
        int index = 5;
        // A real free-to-move window uses the last outcome, as does a timer that has run out; a
        // fake free move is timed like a normal one.
        if (_isFreeToMoveSkill == true && _isNotActualFreeToMoveSkill == false)
        {
            index = 5;
        }
        else
        {
            // Remaining fraction of the countdown: with a 10 s bar and the finger lifted after 3
            // s, this gives 7 / 10 = 0.7, which is index 1.
            float remainTime = Puzzle.protectedData.timeBarCountDownTime - (Time.time - _startMoveGemTime);
            float remainPercent = remainTime / Puzzle.protectedData.timeBarCountDownTime;
            // Bands of 20%: 0.8 and above is index 0, down to 0 and above for index 4; a negative
            // fraction, meaning overtime, is index 5.
            if (remainPercent >= 0.8f)
            {
                index = 0;
            }
            else if (remainPercent >= 0.6f)
            {
                index = 1;
            }
            else if (remainPercent >= 0.4f)
            {
                index = 2;
            }
            else if (remainPercent >= 0.2f)
            {
                index = 3;
            }
            else if (remainPercent >= 0)
            {
                index = 4;
            }
            else
            {
                index = 5;
            }
        }
        
        // 有condition
        if (_skillCondition != null && index <= _skillCondition.Length - 1)
        {
            // A condition array too short for the index gives that outcome a null condition.
            _finalSkillCondition = _skillCondition[index];
        }
        else
        {
            _finalSkillCondition = null;
        }
        _finalSkillOutcome = _skillOutcome[index];
        // The chosen outcome is activated with its condition and the caster, and stays active
        // until the round ends.
        _finalSkillOutcome.Activate(_finalSkillCondition, _caster, true);
    }
    
    void EndWholeRoundEvent()
    {
        // Runs every round end even without a move, and does nothing if no finger-up event happened yet.
        if (_finalSkillOutcome != null)
            _finalSkillOutcome.DeActivate();
    }
}
