/*
 * Multiplies attacking monsters' aim power by a fixed factor only when the team has exactly a
 * given number of distinct races, optionally limited to one element. Parameters sit in OBDEZA
 * wrappers behind private properties, and Activate subscribes the attack handler.
 */
using System.Collections.Generic;

public class IncreaseAttackAccordingToRaceNum : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    OBDEZA.MFloatParam _e_percentforEachRace = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam _e_elemnet = new OBDEZA.MFloatParam();
    OBDEZA.MIntParam _e_raceCount = new OBDEZA.MIntParam();
        
    /// <summary>
    /// The percentforEachRace value is used as the whole multiplier; it is not scaled by the race
    /// count.
    /// </summary>
    public IncreaseAttackAccordingToRaceNum(float percentforEachRace, int raceCount, int elemnet = 0)
    {
        _percentforEachRace = percentforEachRace;
        _elemnet = elemnet;
        _raceCount = raceCount;
    }

    private float _percentforEachRace
    {
        get { return _e_percentforEachRace.Value; }
        set { _e_percentforEachRace.Value = value; }
    }

    /// <summary>
    /// The element is kept as a float and compared against monster elements as a float; 0 means any
    /// element.
    /// </summary>
    private float _elemnet
    {
        get { return _e_elemnet.Value; }
        set { _e_elemnet.Value = value; }
    }

    private int _raceCount
    {
        get { return _e_raceCount.Value; }
        set { _e_raceCount.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
    }

    void PerformPlayerAttackFunc()
    {
        // With raceCount 2 and percent 1.5, a team with exactly two races gets 1.5 and any other
        // team gets 1. At factor 1 the loop still runs, so the sound and UsePassiveSkill still
        // fire when any monster is attacking.
        float finalAttackPercent = CheckNumRace() == _raceCount ? _percentforEachRace : 1;
        bool alreadyUsed = false;

        for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
        {
            if (_elemnet == 0 || _elemnet == Labyrinth.LevelPlayerMonster[p].mData.mElement)
            { 
                if (Labyrinth.LevelPlayerMonster[p].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[p].mData.mAimPower *= finalAttackPercent;
                    Labyrinth.LevelPlayerMonster[p].JumpDigital();
                    alreadyUsed = true;
                }}
        }

        if (alreadyUsed)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }

    /// <summary>
    /// Counts the distinct race values across the whole team.
    /// </summary>
    int CheckNumRace()
    {
        HashSet<int> raceIndex = new HashSet<int>();
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            raceIndex.Add(Labyrinth.LevelPlayerMonster[i].mData.race);
        }
        return raceIndex.Count;
    }
}
