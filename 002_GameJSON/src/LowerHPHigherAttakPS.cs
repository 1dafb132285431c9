/*
 * A passive skill that boosts attacking monsters more as the player's HP drops. On each attack
 * event, while HP is below the maximum by at least 1, every monster with aim power above 0.1 is
 * multiplied by a factor built from the HP lost.
 */
using UnityEngine;

public class LowerHPHigherAttakPS : PassiveSkill2
{
    private readonly float _maxIncreasePercentMinusOne;

    public LowerHPHigherAttakPS(float maxIncreasePercent)
    {
        // Stores the maximum minus one so the handler can scale it by the lost-HP fraction, e.g. a
        // maximum of 3 stores 2.
        _maxIncreasePercentMinusOne = maxIncreasePercent - 1;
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
        bool TriggerCritial = false;

        // No boost while current HP is within 1 of the maximum.
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP - 1)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    // The factor is 1 plus the stored value times (max − current) / max, read from
                    // the PlayerData HP fields at each attack.
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _maxIncreasePercentMinusOne * ((PlayerData.mMaxHP - PlayerData.mCurrentHP) / PlayerData.mMaxHP) + 1;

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

    PlayerMonsterInstance _caster;
}
