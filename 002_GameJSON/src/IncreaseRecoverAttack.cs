/*
 * A passive skill that raises every team monster's recover multiplier and, on each attack,
 * multiplies attacking monsters' aim power by the same _increasePercent. Activate multiplies
 * mRecoverMultiplier in place and subscribes theFunction; DeActivate divides it back and
 * unsubscribes. The recover value is restored only when the pair runs once each over the same
 * team.
 */
using UnityEngine;

public class IncreaseRecoverAttack : PassiveSkill2
{

    [SerializeField]
    private OBDEZA.MFloatParam _e_increasePercent = new OBDEZA.MFloatParam();

    private float _increasePercent { get { return _e_increasePercent.Value; } set { _e_increasePercent.Value = value; } }

    public IncreaseRecoverAttack(float increasePercent)
    {
        _increasePercent = increasePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _increasePercent;
        }


        SkillInstance.performPlayerAttackEvent += theFunction;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Division undoes the multiply from Activate: 2 × 1.5 = 3, then 3 / 1.5 = 2.
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _increasePercent;
        }

        SkillInstance.performPlayerAttackEvent -= theFunction;

    }

    void theFunction()
    {
        bool TriggerCritial = false;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                // The same factor drives both effects, e.g. 1.5 turns 100 aim power into 150.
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
