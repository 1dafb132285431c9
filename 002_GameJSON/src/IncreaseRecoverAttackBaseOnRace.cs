/*
 * A passive skill that, for monsters of one race, multiplies the recover multiplier while active
 * and multiplies aim power on each attack, both by _increasePercent. Activate multiplies
 * mRecoverMultiplier for matching monsters and subscribes theFunction; DeActivate divides the same
 * monsters' value back and unsubscribes. Attack effects play once per event if any matching
 * monster was boosted.
 */
using UnityEngine;

public class IncreaseRecoverAttackBaseOnRace : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();

    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }
    private int _race { get { return _e_race.Value; } set { _e_race.Value = value; } }


    public IncreaseRecoverAttackBaseOnRace(int race, float increasePercent)
    {
        _increasePercent = increasePercent;
        _race = race;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                // Changed in place, so the division in DeActivate restores it: 1.0 × 1.2 = 1.2,
                // then back to 1.0.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _increasePercent;
            }
        }


        SkillInstance.performPlayerAttackEvent += theFunction;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _increasePercent;
            }
        }

        SkillInstance.performPlayerAttackEvent -= theFunction;

    }

    void theFunction()
    {
        bool TriggerCritial = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only attacking monsters of the race are boosted; other races keep their aim power
            // even when attacking.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _increasePercent;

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

    PlayerMonsterInstance _caster;
}
