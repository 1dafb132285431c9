/*
 * Boosts attack according to how fast the player finished moving gems. Activate draws a ruler on
 * the time bar and subscribes three handlers. Starting a move records the start time and the
 * free-move state. Lifting the finger turns the fraction of the time bar left into one of six
 * multipliers from _normalPercent. The attack handler then applies whatever multiplier was last
 * stored to every attacking monster. DeActivate removes the same three handlers.
 */
using UnityEngine;

public class MoreTimeMoreAttack : PassiveSkill2
{
    /// <summary>
    /// Multipliers indexed by time-left band, with index 5 also used for genuine free-move moves,
    /// so the array needs at least six entries.
    /// </summary>
    float[] _normalPercent;

    OBDEZA.MFloatParam _efinalAttackPercent = new OBDEZA.MFloatParam();    
    /// <summary>
    /// Boolean kept as 0 or 1 inside an int wrapper.
    /// </summary>
    OBDEZA.MIntParam _isFreeToMoveSkill = new OBDEZA.MIntParam(0);
    OBDEZA.MFloatParam _startMoveGemTime = new OBDEZA.MFloatParam(0);
    
    float finalAttackPercent
    {
        get { return _efinalAttackPercent.Value; }
        set { _efinalAttackPercent.Value = value; }
    }
    bool isFreeToMoveSkill
    {
        get
        {
            return !(_isFreeToMoveSkill.Value == 0);
        }
        set
        {
            _isFreeToMoveSkill.Value = value ? 1 : 0;
        }
    }
    float startMoveGemTime
    {
        get { return _startMoveGemTime.Value; }
        set { _startMoveGemTime.Value = value; }
    }

    PlayerMonsterInstance _caster;
    /// <summary>
    /// True when the puzzle reports a fake free-to-move mode; such moves are timed by the bands
    /// instead of taking index 5.
    /// </summary>
    bool _isNotActualFreeToMoveSkill;

    public MoreTimeMoreAttack(float[] normalPercent)
    {
        _normalPercent = normalPercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.DrawRulerToTimeBar();
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void StartMoveGemFunc()
    {
        startMoveGemTime = Time.time;
        isFreeToMoveSkill = Puzzle.protectedData.isFreeToMoveWithinTime;
        _isNotActualFreeToMoveSkill = Puzzle.instance.isFakeFreeToMoveWithinTime > 0;
    }

    void FingerUpFunc()
    {
        // A genuine free-to-move move skips the timing and takes _normalPercent[5].
        if(isFreeToMoveSkill && !_isNotActualFreeToMoveSkill)
        {
            finalAttackPercent = _normalPercent[5];
            return;
        }
        // The result is seconds remaining on the bar; with a 10 s bar and 3 s used it is 7, the
        // fraction is 0.7, and index 1 is chosen.
        float timeTaken = Puzzle.protectedData.timeBarCountDownTime - (Time.time - startMoveGemTime);
        float percentOfTimeLeft = timeTaken / Puzzle.protectedData.timeBarCountDownTime;
        if (percentOfTimeLeft >= 0.8f)
        {
            finalAttackPercent = _normalPercent[0];
        }
        else if (percentOfTimeLeft >= 0.6f)
        {
            finalAttackPercent = _normalPercent[1];
        }
        else if (percentOfTimeLeft >= 0.4f)
        {
            finalAttackPercent = _normalPercent[2];
        }
        else if (percentOfTimeLeft >= 0.2f)
        {
            finalAttackPercent = _normalPercent[3];
        }
        else if(percentOfTimeLeft >= 0)
        {
            finalAttackPercent = _normalPercent[4];
        }
        else
        {
            finalAttackPercent = _normalPercent[5];
        }
    }

    void PerformPlayerAttackFunc()
    {
        bool alreadyUsed = false;
        // Each monster above 0.1 aim power is multiplied by the value stored at finger-up.
        for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
        {
            if (Labyrinth.LevelPlayerMonster[p].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[p].mData.mAimPower *= finalAttackPercent;
                Labyrinth.LevelPlayerMonster[p].JumpDigital();
                alreadyUsed = true;
            }
        }

        if (alreadyUsed)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
