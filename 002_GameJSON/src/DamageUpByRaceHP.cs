/*
 * A passive skill that multiplies the aim power of player monsters of one race by _damagePercent
 * while the player's HP is at or below the fraction _hpPercent of max HP. It also shows a face
 * hint on the caster while that condition holds. Activate subscribes to the attack, HP-change and
 * enemy-appear events and schedules a check 0.1 seconds later. The hint is refreshed on each HP
 * change, set when enemies appear, and cleared on DeActivate.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This skill Damage the particular race monster. but a particular race has 2 Damage percent. 1. damagePercent 2. hpPercent. This means if player's hp is lower than hpPercent, it will use damagePercent . otherwise use 1.0
/// </summary>

public class DamageUpByRaceHP : PassiveSkill2
{

    int _race;
    float _damagePercent;
    float _hpPercent;
    PlayerMonsterInstance _caster;

    /// <summary>
    /// The arguments come in the order race, hpPercent, damagePercent. hpPercent is a fraction, so
    /// 0.3 with a max HP of 1000 gives a threshold of 300.
    /// </summary>
    public DamageUpByRaceHP(int race, float hpPercent, float damagePercent)
    {
        _race = race;
        _hpPercent = hpPercent;
        _damagePercent = damagePercent;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        _caster = caster;
        SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
        SkillInstance.activateSkillAfterEnemyAppearEvent += EnterBattleZoneFunc;
        // The delayed check shows the hint if HP is already low when the skill is activated.
        CoroutineControl.instance.StartCoroutine(CheckHpAfterActive());
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
        SkillInstance.activateSkillAfterEnemyAppearEvent -= EnterBattleZoneFunc;
        SkillInstance.UnDisplayPlayerFaceHint(_caster);
    }

    IEnumerator CheckHpAfterActive()
    {
        yield return new WaitForSeconds(0.1f);
        EnterBattleZoneFunc();
    }

    void EnterBattleZoneFunc()
    {
        // Zero HP is excluded here. With max HP 1000 and hpPercent 0.3, HP 300 shows the hint,
        // while HP 301 and HP 0 do not.
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * _hpPercent && PlayerData.mCurrentHP > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }

    void GetAlterPlayerHPFunc(float magnitude)
    {
        // This tests the HP that will result after magnitude is added. For example, current 400
        // plus magnitude -150 gives 250, which is at or below 300, so the hint is shown.
        if (PlayerData.mCurrentHP + magnitude <= PlayerData.mMaxHP * _hpPercent && PlayerData.mCurrentHP + magnitude > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_caster);
        }
    }

    void PerformPlayerAttackFunc()
    {

        // Unlike the hint checks, this test has no lower bound of zero HP.
        if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * _hpPercent)
        {
            bool hadModified = false;
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                // Only monsters of the configured race with positive aim power are multiplied.
                if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    hadModified = true;
                }
            }
            if (hadModified)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
            }
        }
    }
}
