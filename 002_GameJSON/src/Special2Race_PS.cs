/*
 * Passive skill for a team made only of two race groups. If every monster belongs to the first or
 * second group and each group meets its minimum count, it boosts each group's attack by its own
 * factor on every player attack. It can also fire an optional outcome once at activation. Activate
 * checks the team once and records the result in _isMeetRequirement, and the handler is subscribed
 * only on success.
 */
using OBDEZA;
public class Special2Race_PS : PassiveSkill2
{
    readonly int[] _firstRace;
    readonly int[] _secondRace;
    PlayerMonsterInstance _caster;
    readonly SkillCondition _skillCondition;
    readonly SkillOutcome _skillOutcome;

    private MFloatParam _e_attackPercentForFirstRace = new MFloatParam();
    private MFloatParam _e_attackPercentForSecondRace = new MFloatParam();
    private MIntParam _e_numRequiredForSecondRace = new MIntParam();
    private MIntParam _e_numRequiredForFirstRace = new MIntParam();
    /// <summary>
    /// Starts true and is only ever set false in Activate. Nothing shown sets it back to true, so
    /// one failed check stays failed for this object.
    /// </summary>
    bool _isMeetRequirement = true;

    public Special2Race_PS(int[] firstRace, int[] secondRace, float attackPercentForFirstRace, float attackPercentForSecondRace, int numRequiredForSecondRace, SkillCondition skillCondition = null, SkillOutcome skillOutcome = null)
    {
        _firstRace = firstRace;
        _secondRace = secondRace;
        _attackPercentForFirstRace = attackPercentForFirstRace;
        _attackPercentForSecondRace = attackPercentForSecondRace;
        _numRequiredForSecondRace = numRequiredForSecondRace;
        _skillCondition = skillCondition;
        _skillOutcome = skillOutcome;
    }

    private float _attackPercentForFirstRace
    {
        get
        {
            return _e_attackPercentForFirstRace.Value;
        }

        set
        {
            _e_attackPercentForFirstRace.Value = value;
        }
    }

    private float _attackPercentForSecondRace
    {
        get
        {
            return _e_attackPercentForSecondRace.Value;
        }

        set
        {
            _e_attackPercentForSecondRace.Value = value;
        }
    }

    private int _numRequiredForSecondRace
    {
        get
        {
            return _e_numRequiredForSecondRace.Value;
        }

        set
        {
            _e_numRequiredForSecondRace.Value = value;
        }
    }

    private int _numRequiredForFirstRace
    {
        get
        {
            return _e_numRequiredForFirstRace.Value;
        }

        set
        {
            _e_numRequiredForFirstRace.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        int haveSecondMonster = 0;
        int haveFirstMonster = 0;
        // The first-group minimum is fixed at 1 here, so at least one first-race monster is
        // required whatever was configured.
        _numRequiredForFirstRace = 1;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // The first group takes precedence for a monster matching both. Any monster matching
            // neither ends activation at once without subscribing.
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_firstRace))
            {
                haveFirstMonster++;
            }
            else if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_secondRace))
            {
                haveSecondMonster++;
            }
            else
            {
                _isMeetRequirement = false;
                return;
            }
        }
        // Example: with 2 second-race monsters required, a team of 3 first-race and 1 second-race
        // monster fails.
        if (haveSecondMonster < _numRequiredForSecondRace || haveFirstMonster < _numRequiredForFirstRace)
        {
            _isMeetRequirement = false;
            return;
        }
        // Also false if an earlier Activate on this object failed, since the flag is never reset.
        if (_isMeetRequirement)
        {
            SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
            // The outcome receives the stored condition, which may be null because both
            // constructor arguments are optional.
            if (_skillOutcome != null)
                _skillOutcome.Activate(_skillCondition, _caster, true);
        }      
    }

    void PerformPlayerAttackFunc()
    {
        if (!_isMeetRequirement)
            return;

        bool shouldActive = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                // Same first-group precedence as Activate, so a monster of both races gets only
                // the first factor.
                if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_firstRace))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackPercentForFirstRace;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    shouldActive = true;
                }
                else if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_secondRace))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackPercentForSecondRace;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    shouldActive = true;
                }
            }
        }
        if (shouldActive)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
