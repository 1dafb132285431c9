/*
 * Passive skill that adds a fixed amount to the puzzle's gem-moving countdown and multiplies the
 * aim power of each attacking team monster during the player attack. Activate hooks both effects,
 * one on the shared attack event and one as a time-change function. DeActivate removes both by the
 * same delegates, so the two calls must be paired to keep handlers from stacking.
 */
using OBDEZA;
using UnityEngine;

public class AddAttack_moveGemTimeMandatory : PassiveSkill2
{
    private PlayerMonsterInstance _caster;

    private MFloatParam _e_addedTime = new MFloatParam();
    private MFloatParam _e_damagePercent = new MFloatParam();
    
    public AddAttack_moveGemTimeMandatory(float damageRate, float addedTime)
    {
        _addedTime = addedTime;
        activatePSPriority = 1;
        _damagePercent = damageRate;
    }

    private float _addedTime
    {
        get { return _e_addedTime.Value; }
        set { _e_addedTime.Value = value; }
    }

    private float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;

        // Registers ChangeTimeFunc with -99 as its ordering argument; DeActivate removes it by the
        // same delegate.
        Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
    }

    private void ChangeTimeFunc()
    {
        // Example: a countdown of 5 with _addedTime 2 becomes 7.
        Puzzle.protectedData.timeBarCountDownTime += _addedTime;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        
        Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
    }

    private void PerformPlayerAttackFunc()
    {
        var isDone = false;
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only monsters with aim power above 0.1 count as attacking; e.g. 1000 with a rate of
            // 1.5 becomes 1500.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                isDone = true;
            }
        }

        // Sound, attack delay and the caster's skill-use notice happen once per attack, and only
        // if at least one monster was boosted.
        if (isDone)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            if (_caster != null)
            {
                _caster.UsePassiveSkill();
            }
        }
    }
}
