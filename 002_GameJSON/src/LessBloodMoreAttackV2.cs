/*
 * Passive skill that multiplies team attack power while the player's HP fraction is below a
 * threshold. It also shows or hides a face hint on the caster as HP crosses that threshold.
 * Activate subscribes to the attack event and to the HP-change event, and starts a coroutine that
 * checks the starting HP after one wait. DeActivate removes both event subscriptions.
 */
using System.Collections;
using OBDEZA;
using UnityEngine;

public class LessBloodMoreAttackV2 : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    private MFloatParam _e_maxDamagePercent = new MFloatParam();
    private MFloatParam _e_belowThisHP = new MFloatParam();

    public LessBloodMoreAttackV2(float maxDamagePercent, float belowThisHP)
    {
        _maxDamagePercent = maxDamagePercent;
        _belowThisHP = belowThisHP;
    }

    private float _maxDamagePercent
    {
        get
        {
            return _e_maxDamagePercent.Value;
        }

        set
        {
            _e_maxDamagePercent.Value = value;
        }
    }

    private float _belowThisHP
    {
        get
        {
            return _e_belowThisHP.Value;
        }

        set
        {
            _e_belowThisHP.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
        CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
    }

    private void PerformPlayerAttackFunc()
    {
        float currentHPPercent = PlayerData.mCurrentHP / PlayerData.mMaxHP;
        // The threshold is a fraction of max HP. Reaching or exceeding it disables the boost for
        // this attack.
        if (currentHPPercent >= _belowThisHP)
        {
            return;
        }
        bool shouldActive = false;
        // Full HP gives no boost even if the threshold is above 1, because the ratio check alone
        // would let it through.
        if (PlayerData.mCurrentHP != PlayerData.mMaxHP)
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _maxDamagePercent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    shouldActive = true;
                }
            }
            if (shouldActive)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
                Labyrinth.delayPlayerAttack = true;
                _caster.UsePassiveSkill();
            }
        }
    }

    System.Collections.IEnumerator EnterBattleZoneFunc()
    {
        // Yields once before reading HP, so the check sees the values as of the next step rather
        // than at the moment of activation.
        yield return CoroutineControl.wait0;
        // Example: with max 1000 and threshold 0.3, the hint shows only for HP above 0 and below
        // 300.
        if (PlayerData.mCurrentHP < PlayerData.mMaxHP * _belowThisHP && PlayerData.mCurrentHP > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
    }

    private void GetAlterPlayerHPFunc(float magnitude)
    {
        // magnitude is added to current HP to get the HP after the change. The hint shows only
        // when that result is above zero and below the threshold, and is hidden otherwise,
        // including at zero HP.
        if (PlayerData.mCurrentHP + magnitude < PlayerData.mMaxHP * _belowThisHP && PlayerData.mCurrentHP + magnitude > 0)
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(_caster);
        }
    }
}
