/*
 * Passive skill that, once activated, hooks the shared player-damage event and multiplies each
 * incoming hit by a stored factor, playing a sound unless the call is a test calculation. The
 * factor lives in an MFloatParam and is read through a private property.
 */
using OBDEZA;

public class AlterDamagePS : PassiveSkill2
{
    private MFloatParam _e_alterPercentage = new MFloatParam();

    public AlterDamagePS(float alterPercentage)
    {
        _alterPercentage = alterPercentage;
    }

    private float _alterPercentage
    {
        get
        {
            return _e_alterPercentage.Value;
        }

        set
        {
            _e_alterPercentage.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamageEvent += functionCalledWhenPlayerTakeDamage;

        Labyrinth.CalculateDisplayKiller();
    }

    private void functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Hits flagged to ignore damage increases pass through unchanged, even when the factor
        // would lower them.
        if (ignoreIncreaseDamage)
            return;

        if (!isTesting)
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));

        damage = damage * _alterPercentage;
    }
}
