/*
 * On each player attack, rolls once against _chance; on success it multiplies mAimPower by
 * _damagePercent for every level player monster whose power is above 0.1. With _addLowBlood, the
 * chance becomes at least 0.5 while HP is at or below 10% of max. A face hint on the caster
 * follows that low-HP state, checked once just after Activate and again on each pending HP change.
 */
using UnityEngine;
using System.Collections;

public class CriticalHit : PassiveSkill2
{
    /// <summary>
    /// Both values are held in these OBDEZA param objects and reached through the properties below.
    /// </summary>
    OBDEZA.MFloatParam __chance = new OBDEZA.MFloatParam();
    OBDEZA.MFloatParam __damagePercent = new OBDEZA.MFloatParam();
    float _chance
    {
        get
        {
            return __chance.Value;
        }
        set
        {
            __chance.Value = value;
        }
    }
    float _damagePercent
    {
        get
        {
            return __damagePercent.Value;
        }
        set
        {
            __damagePercent.Value = value;
        }
    }
    readonly bool _addLowBlood;
    PlayerMonsterInstance _caster;
	
    public CriticalHit(float chance,
                       float damagePercent,
                       bool addLowBlood = false)
    {
        _chance = chance;
        _damagePercent = damagePercent;
        _addLowBlood = addLowBlood;
    }
	
    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;

        SkillInstance.performPlayerAttackEvent += theFunction;
        if (_addLowBlood)
        {
            SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
            CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
        }
    }
	
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= theFunction;
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
    }
	
    void theFunction()
    {
        bool aimPowerHaveChange = false;
        float chance = _chance;
        // Example: max HP 1000 and current HP 90 is at or below 100, so a chance of 0.2 rises to
        // 0.5; a chance above 0.5 is kept.
        if (_addLowBlood
            && (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f)
            && chance < 0.5f)
        {
            chance = 0.5f;
        }
        // One roll decides for all monsters at once.
        if (RandLib.Range(0f, 1f) < chance)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
            {
                // Only monsters whose power exceeds 0.1 are multiplied and counted as changed.
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower =
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    aimPowerHaveChange = true;
                }
            }
        }

        if (aimPowerHaveChange)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            // The attack delay and the passive skill use happen only when at least one monster was
            // boosted.
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
	
    IEnumerator EnterBattleZoneFunc()
    {
        // Waits one step before reading HP, then shows the hint only for HP above 0 and at or
        // below 10% of max.
        yield return CoroutineControl.wait0;
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f
           && PlayerData.mCurrentHP > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }
	
    void GetAlterPlayerHPFunc(float magnitude)
    {
        // magnitude is the pending change, so the hint reflects HP after it: it is hidden when
        // that result is 0 or less or above 10% of max.
        if ((PlayerData.mCurrentHP + magnitude) <= PlayerData.mMaxHP * 0.1f
           && PlayerData.mCurrentHP + magnitude > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_caster);
        }
    }
}
