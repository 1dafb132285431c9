/*
 * Heals the player by a share of the damage that matching player monsters deal with attack types 4
 * or 2. When a max percent is given, healing is capped per round. Recover runs on the hurt-damage
 * event, and ReSetRecoverCount clears the running total at each round end and on deactivation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SO_RecoverHpByDamage : SkillOutcome {

    int[] _race;
    int[] _element;

    float _recoverPercent;
    float _maxRecoverPercent;

    /// <summary>
    /// Static, so every instance adds to and is capped by one shared per-round total.
    /// </summary>
    static float recoverCount;

    bool hadMax;
    bool _existingHp;

    bool canHeal;

    bool _canUp;
    public SO_RecoverHpByDamage(int[] element, int[] race, float recoverPercent, float maxRecoverPercent = 0, bool existingHp = false, bool canUp = false) {
        _race = race;
        _element = element;
        _canUp = canUp;
        _recoverPercent = recoverPercent;
        _maxRecoverPercent = maxRecoverPercent;
        _existingHp = existingHp;

        if (_maxRecoverPercent > 0) hadMax = true;
    }

    protected override void _Activate() {
        canHeal = true;
        SkillInstance.getHurtDamageEvent += Recover;
        SkillInstance.endWholeRoundEvent += ReSetRecoverCount;
    }

    protected override void _DeActivate() {
        SkillInstance.getHurtDamageEvent -= Recover;
        SkillInstance.endWholeRoundEvent -= ReSetRecoverCount;
        recoverCount = 0;
    }


    void ReSetRecoverCount() {
        recoverCount = 0;
    }

    void Recover(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType) {

        if (!AttackType.IsAttackType(4, attackType)
            && !AttackType.IsAttackType(2, attackType)) {
            return;
        }

        if (!canHeal) return;

        if (enemyInstance.mData == null) return;
        // Both filters null admits every attacker; otherwise matching either race or element is
        // enough.
        if ((_race == null && _element == null) || attacker.mData.IsRace(_race) || attacker.mData.IsElement(_element)) {
            float recover = 0;
            // With _existingHp, overkill does not heal: 500 damage against 120 remaining HP counts
            // as 120.
            if (_existingHp) {
                if (damage > enemyInstance.mData.mCurrentHP) {
                    damage = enemyInstance.mData.mCurrentHP;
                }
            }

            // With _canUp and only one enemy left in the battle zone, the heal doubles.
            if (Labyrinth.BattleZoneEnemy.Count == 1 && _canUp == true) {
                recover = damage * _recoverPercent * 2;
            }
            else {
                recover = damage * _recoverPercent;
            }
            

            // Caps the round total at max HP times _maxRecoverPercent: with 1000 max HP and 0.1
            // the cap is 100, so a running total of 80 plus a 50 heal is cut to 20.
            if (hadMax && recoverCount + recover >= PlayerData.mMaxHP * _maxRecoverPercent) {
                recover = PlayerData.mMaxHP * _maxRecoverPercent - recoverCount;
            }

            recoverCount += recover;

            // A heal below 1 shows nothing, but it was still added to recoverCount above.
            if ((int)recover > 0) {
                Labyrinth.playerHealingDisplayHandler.GetHeal(recover, false, false, false);
                Labyrinth.instance.HpERcoverEffectPlay();
                Labyrinth.instance.ApplyEffectToPlayer(recover, false);
                CoroutineControl.instance.StartCoroutine(CloseDisplay());
            }
        }
    }

    /// <summary>
    /// Closes the healing display 0.4 seconds after it opens.
    /// </summary>
    IEnumerator CloseDisplay() {
        yield return new WaitForSeconds(0.4f);
        Labyrinth.playerHealingDisplayHandler.EndDisplay(null, null, true);
    }

}
