/*
 * A passive skill that gives monsters of one race, optionally narrowed to one element, a fixed
 * recover bonus and an attack multiplier. Activate adds the recover bonus to each matching
 * monster's mRecoverManager with this skill as owner and subscribes to the attack event;
 * DeActivate unsubscribes and removes the bonus with Remove(this) from monsters that pass the same
 * test. On each attack, matching monsters with aim power above 0.1 are multiplied by
 * _damageIncrease.
 */
using UnityEngine;

public class IncreaseAttackFixedRecoverBasedOnRace : PassiveSkill2
{

    [SerializeField]
    private OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_increaseValue = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MFloatParam _e_damageIncrease = new OBDEZA.MFloatParam();

    private int _race { get { return _e_race.Value; } set { _e_race.Value = value; } }
    private int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private int _increaseValue { get { return _e_increaseValue.Value; } set { _e_increaseValue.Value = value; } }
    private float _damageIncrease { get { return _e_damageIncrease.Value; } set { _e_damageIncrease.Value = value; } }

    /// <summary>
    /// An element of -1 turns off the element filter; the race test applies in every path.
    /// </summary>
    public IncreaseAttackFixedRecoverBasedOnRace(int race, float damageIncrease, int increaseValue, int element = -1)
    {
        _increaseValue = increaseValue;
        _race = race;
        _damageIncrease = damageIncrease;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        // Matching is done against the team present now, and DeActivate repeats the same race and
        // element test to find the monsters to remove the bonus from.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                {
                    // Passing this as the owner lets DeActivate remove exactly this skill's entry
                    // with Remove(this).
                    Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(_increaseValue, this);
                }
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
                }
            }
        }
    }

    void PerformPlayerAttackFunc()
    {
        bool TriggerCritial = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Both filters apply here too: with _damageIncrease 1.5, a matching monster at 200
            // becomes 300, while other races keep their aim power.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race))
            {
                if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damageIncrease;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    TriggerCritial = true;
                }
            }
        }

        // The sound, attack delay and caster skill use run once per event, only if some matching
        // monster was boosted.
        if (TriggerCritial)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }

    PlayerMonsterInstance _caster;
}
