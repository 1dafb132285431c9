/*
 * Passive skill that multiplies each incoming hit from an enemy with data by a fixed factor,
 * unless the hit's ignore flags exclude passive-skill reductions. Activate subscribes and stores
 * the caster, and DeActivate unsubscribes.
 */
using OBDEZA;

public class ReduceAllElementDamage : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    private MFloatParam _e_damagePercent = new MFloatParam();

    public ReduceAllElementDamage(float damagePercent)
    {
        _damagePercent = damagePercent;
    }

    private float _damagePercent
    {
        get
        {
            return _e_damagePercent.Value;
        }

        set
        {
            _e_damagePercent.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
    }

    private void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)) return;

        // Hits whose enemy has no mData pass unchanged. Test calculations still get the factor,
        // but they skip the caster trigger and the sound.
        if (enemyInstance.mData != null)
        {
            if (!isTesting)
            {
                _caster.UsePassiveSkill();
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
            }
            damage = damage * _damagePercent;
        }
    }
}
