/*
 * A passive skill that shortens the puzzle countdown and multiplies the attack power of every
 * attacking monster. Activate subscribes PlayerAttack to the attack event, runs the SunMoonWolf
 * group check through AlreadyHaveThisGroupID, and registers DecreaseTime with Puzzle; DeActivate
 * undoes those steps. DecreaseTime scales timeBarCountDownTime by _timePercent and clamps it to
 * _minTime only when the group check in Activate returned true.
 */
using UnityEngine;

public class DecreaseTimeAddAttack : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MFloatParam _e_timePercent = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_decreasedTime = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_minTime = new OBDEZA.MFloatParam();

    private float _timePercent { get { return _e_timePercent.Value; }
        set { _e_timePercent.Value = value; } }
    private float _damagePercent { get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; } }
    private float _decreasedTime { get { return _e_decreasedTime.Value; }
        set { _e_decreasedTime.Value = value; } }
    private float _minTime { get { return _e_minTime.Value; }
        set { _e_minTime.Value = value; } }

    /// <summary>
    /// timePercent scales the countdown (0.8 turns 10 into 8), damagePercent scales aim power, and
    /// minTime is the floor used by DecreaseTime; the skill is tagged with the SunMoonWolf group.
    /// </summary>
    public DecreaseTimeAddAttack(float timePercent, float damagePercent, float minTime)
    {
        _timePercent = timePercent;
        _damagePercent = damagePercent;
        _minTime = minTime;
        groupId = GroupId.SunMoonWolf;
    }
    PlayerMonsterInstance _caster;
    /// <summary>
    /// Set only in Activate when AlreadyHaveThisGroupID(true) returns true; it turns on the
    /// _minTime floor in DecreaseTime and is not reset afterwards.
    /// </summary>
    bool alreadyHaveThisSkill;

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PlayerAttack;

        if (AlreadyHaveThisGroupID(true))
        {
            alreadyHaveThisSkill = true;
        }

        // The second argument is derived from _minTime, e.g. 5 + (int)(0.5 * 100) = 55 for a 0.5
        // floor.
        Puzzle.AddChangePuzzleTimeFunc(DecreaseTime, 5 + (int)(_minTime * 100));
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        // Adds back _decreasedTime, which this class never sets.
        Puzzle.protectedData.timeBarCountDownTime += _decreasedTime;
        Puzzle.RemoveChangePuzzleTimeFunc(DecreaseTime);
        SkillInstance.performPlayerAttackEvent -= PlayerAttack;
        // Counterpart of the AlreadyHaveThisGroupID(true) call in Activate.
        AlreadyHaveThisGroupID(false);
    }

    void DecreaseTime()
    {
        // For example, 10 × 0.8 = 8; with _minTime 9 and alreadyHaveThisSkill set, the value is
        // raised to 9, while without the flag it stays at 8.
        Puzzle.protectedData.timeBarCountDownTime *= _timePercent;
        if (alreadyHaveThisSkill && Puzzle.protectedData.timeBarCountDownTime < _minTime)
        {
            Puzzle.protectedData.timeBarCountDownTime = _minTime;
        }
    }

    void PlayerAttack()
    {
        // Every monster with aim power above 0.1 is boosted, e.g. 100 × 1.5 = 150; the sound,
        // attack delay and caster skill use then run once, only if at least one monster was
        // boosted.
        bool TriggerCritial = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                TriggerCritial = true;
            }
        }

        if (TriggerCritial)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
