/*
 * Multiplies each attacking monster's aim power by one plus the team's count of distinct races
 * times a per-race percentage, optionally limited to one element. The handler is subscribed to the
 * player attack event in Activate, and it plays the sound and marks the skill used when any
 * monster is boosted.
 */
using System.Collections.Generic;

public class IncreaseAttackAccordingToNumRaceTeam : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    readonly float _percentforEachRace;
    readonly int _elemnet;

    public IncreaseAttackAccordingToNumRaceTeam(float percentforEachRace, int elemnet = 0)
    {
        _percentforEachRace = percentforEachRace;
        _elemnet = elemnet;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
    }

    void PerformPlayerAttackFunc()
    {
        // Three distinct races at 0.1 each give a multiplier of 1.3.
        float finalAttackPercent = 1f + CheckNumRace() * _percentforEachRace;
        bool alreadyUsed = false;

        for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
        {
            // An element of 0 lets every monster qualify.
            if (_elemnet == 0 || _elemnet == Labyrinth.LevelPlayerMonster[p].mData.mElement)
            {
                // Monsters at or below 0.1 aim power are skipped.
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
    /// Distinct race values are counted over the whole team, whatever the element filter.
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
