
/// <summary>
/// While active, hooks the enemy-damage event and sets ignoreElement to true on every damage
/// calculation, whatever the attacker, element or target. Deactivation unhooks it.
/// </summary>
public class SO_IgroneElement : SkillOutcome {

    public SO_IgroneElement() {
    }

    protected override void _Activate() {
        SkillInstance.alterToEnemyDamageEvent += IgroneFunc;
    }

    protected override void _DeActivate() {
        SkillInstance.alterToEnemyDamageEvent -= IgroneFunc;
    }

    void IgroneFunc(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool  isTesting, int attackType) {
        ignoreElement = true;
    }

    


}
