/*
 * While active, scales damage dealt to the player by a fixed factor through the damage event, and
 * optionally recalculates the displayed killer both when turned on and when turned off.
 */
using UnityEngine;

public class SO_ReducePlayerDefence : SkillOutcome {

    public SO_ReducePlayerDefence(float defencePercentLeft, bool updateKiller = false) {
        _defencePercentLeft = defencePercentLeft;
        _updateKiller = updateKiller;
    }

    protected override void _Activate() {
        SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
        if (_updateKiller) {
            Labyrinth.CalculateDisplayKiller();
        }
    }

    protected override void _DeActivate() {
        SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
        if (_updateKiller) {
            Labyrinth.CalculateDisplayKiller();
        }
    }

    readonly float _defencePercentLeft;
    readonly bool _updateKiller;

    void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element,bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting) {
        // Damage flagged to ignore reduction for passive skills passes through unchanged.
        if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)) {
            return;
        }
        if (enemyInstance.mData != null) {

            if (!isTesting) {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound), true);
            }

            // Example: a factor of 0.7 turns 100 damage into 70. Damage from an enemy with no data
            // is left untouched, and no sound plays during testing.
            damage = damage * _defencePercentLeft;
        }
    }

}
