/*
 * While active, scales damage when the attack element equals _attackElement and the target enemy's
 * element is in _fromELement.
 */
using System;

public class SO_IncreaseElementAttackForElement : SkillOutcome {
    int _attackElement;
    int[] _fromELement;
    float _increasePercent;

    public SO_IncreaseElementAttackForElement(int attackElement, int[] fromELement, float increasePercent) {
        _attackElement = attackElement;
        _fromELement = fromELement;
        _increasePercent = increasePercent;
    }

    protected override void _Activate() {
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
    }

    protected override void _DeActivate() {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
    }

    void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType) {
        if (_attackElement == elemet && Array.IndexOf(_fromELement, enemyInstance.mData.mElement) != -1) {
            // _increasePercent is a multiplier, not an added share: 1.5 turns 200 damage into 300,
            // and values below 1 lower damage.
            damage = damage * _increasePercent;
        }
    }
}
