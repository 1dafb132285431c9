/// <summary>
/// Raises attack for one or two races and scales the damage the player takes. Activate subscribes
/// both handlers to SkillInstance events, and DeActivate removes them. Before an attack, each
/// monster with mAimPower above 0.1 whose race is _race or _race2 is multiplied by _damagePercent;
/// the three-argument constructor sets _race2 to -1. Any change plays the sound, sets
/// Labyrinth.delayPlayerAttack and reports use. Unless IgnoreDamageType marks reductions as
/// ignored, damage from an enemy with mData is scaled by _damagePercentWhenDefence, so 0.8 turns
/// 1000 into 800. Use and sound are reported only outside test runs.
/// </summary>
public class AddGodAttackAndAllDefence : PassiveSkill2
{
    readonly int _race;

    readonly int _race2;

    readonly float _damagePercent;

    readonly float _damagePercentWhenDefence;

    PlayerMonsterInstance _caster;

    public AddGodAttackAndAllDefence(int race, float damagePercent, float damagePercentWhenDefence)
    {
        _race = race;
        _race2 = -1; //尚未支援兩個種族的創角，所以先設定-1
        _damagePercent = damagePercent;
        _damagePercentWhenDefence = damagePercentWhenDefence;
    }

    public AddGodAttackAndAllDefence(int race, int race2, float damagePercent, float damagePercentWhenDefence)
    {
        _race = race;
        _race2 = race2;
        _damagePercent = damagePercent;
        _damagePercentWhenDefence = damagePercentWhenDefence;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
    }

    void PerformPlayerAttackFunc()
    {
        bool hasActiveSkill = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race2))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _damagePercent;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    hasActiveSkill = true;
                }
            }
        }
        if (hasActiveSkill)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), needBasicSettingTemp: true);
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }

    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage,
                                 bool ignoreSideEffect, bool isTesting)
    {
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
        {
            return;
        }
        if (enemyInstance.mData != null)
        {
            if (!isTesting)
            {
                _caster.UsePassiveSkill();
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound), needBasicSettingTemp: true);
            }
            damage = damage * _damagePercentWhenDefence;
        }
    }
}
