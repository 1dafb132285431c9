/*
 * A passive skill that, on each player attack event, multiplies the aim power of every team
 * monster above 0.1 by _increasePercent. Activate subscribes theFunction and stores the caster
 * whose UsePassiveSkill marks the trigger; DeActivate unsubscribes.
 */
using UnityEngine;

public class IncreaseAttack : PassiveSkill2
{

    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();

    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    public IncreaseAttack(float increasePercent)
    {
        _increasePercent = increasePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += theFunction;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= theFunction;

    }

    void theFunction()
    {
        // For example, 120 × 1.2 = 144. The sound, attack delay and caster skill use run once per
        // event, only if some monster was boosted.
        bool TriggerCritial = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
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
