/*
 * Deals area damage of one element to every enemy and can heal the player from the damage dealt.
 * Activate shows a large effect and hooks AlterEnemyDamage onto getHurtDamageEvent. When no
 * attacker is needed, it also hooks FinishDamageEnemyFunc onto finishDamageEnemyEvent. It then
 * calls DamageAllEnemy and starts End, which saves the game and unhooks AlterEnemyDamage after 0.1
 * s. Healing goes through EndHeal, which applies the amount and closes the heal display 0.7 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class AreaDamageAndHealSkill : ActiveSkill
{
    float _damagePercent;
    float _healPercent;
    int _element;
    bool _considerDefence;
    bool _isPercentageDamage;
    bool _isPercentageHeal;
    bool _doesNotNeedAttacker;

    public AreaDamageAndHealSkill(int element, float damagePercent, float healPercent, bool considerDefence = true, bool isPercentageDamage = true, bool isPercentageHeal = true, bool doesNotNeedAttacker = false)
    {
        _doesNotNeedAttacker = doesNotNeedAttacker;
        _damagePercent = damagePercent;
        _healPercent = healPercent;
        _considerDefence = considerDefence;
        _element = element;
        _isPercentageDamage = isPercentageDamage;
        _isPercentageHeal = isPercentageHeal;
        isAttackSkill = true;
    }

    PlayerMonsterInstance _playerMonsterInstance;

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
		UnityEngine.Debug.LogError("Here - PPPP");
		if (playerMonster == null)
			SkillInstance.skillEffect.largeEffect(_element, _element);
		else
			SkillInstance.skillEffect.largeEffect(playerMonster.mData.mElement, playerMonster.mData.mElement);

        // Removing before adding keeps a repeated Activate from subscribing the handler twice,
        // which would heal twice per finish.
        if (_doesNotNeedAttacker)
        {
            SkillInstance.finishDamageEnemyEvent -= FinishDamageEnemyFunc;
            SkillInstance.finishDamageEnemyEvent += FinishDamageEnemyFunc;
        }

        SkillInstance.getHurtDamageEvent += AlterEnemyDamage;

        // Percentage damage scales the caster's attack, e.g. attack 1200 with _damagePercent 1.5
        // gives 1800; otherwise _damagePercent is used as a flat amount.
        if (_isPercentageDamage)
        {
            SkillInstance.lab.DamageAllEnemy(playerMonster.mData.mAttack * _damagePercent, _element, playerMonster, _considerDefence);
            CoroutineControl.instance.StartCoroutine(End());
        }
        else
        {
            SkillInstance.lab.DamageAllEnemy(_damagePercent, _element, playerMonster, _considerDefence);
            CoroutineControl.instance.StartCoroutine(End());
        }

    }

    IEnumerator End()
    {
        yield return new WaitForSeconds(0.1f);

		RestoreGameplay.SaveGame();

        SkillInstance.getHurtDamageEvent -= AlterEnemyDamage;
    }

    float _cachedDamage;
    /// <summary>
    /// Heals from the damage cached by AlterEnemyDamage, then clears the cache so a later finish
    /// without new damage does nothing; e.g. a cached 1000 with _healPercent 0.2 heals 200.
    /// </summary>
    void FinishDamageEnemyFunc(ref float damage)
    {
        if (_cachedDamage <= 0) return;

        if (_healPercent > 0)
        {


            if (_isPercentageHeal)
            {
                Labyrinth.playerHealingDisplayHandler.GetHeal(_cachedDamage * _healPercent, false, false, false);
                CoroutineControl.instance.StartCoroutine(EndHeal(_cachedDamage * _healPercent));
            }
            else
            {
                Labyrinth.playerHealingDisplayHandler.GetHeal(_healPercent, false, false, false);
                CoroutineControl.instance.StartCoroutine(EndHeal(_healPercent));
            }

        }
        _cachedDamage = 0;
    }

    /// <summary>
    /// Each call overwrites _cachedDamage, so FinishDamageEnemyFunc sees only the most recent
    /// value. The immediate heal here runs once per call, only with an attacker and only in the
    /// attacker-required mode.
    /// </summary>
    void AlterEnemyDamage(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        _cachedDamage = damage;
        if (attacker != null)
        {
            if (!_doesNotNeedAttacker && _healPercent > 0)
            {
                if (_isPercentageHeal)
                {
                    Labyrinth.playerHealingDisplayHandler.GetHeal(damage * _healPercent, false, false, false);
                    CoroutineControl.instance.StartCoroutine(EndHeal(damage * _healPercent));
                }
                else
                {
                    Labyrinth.playerHealingDisplayHandler.GetHeal(_healPercent, false, false, false);
                    CoroutineControl.instance.StartCoroutine(EndHeal(_healPercent));
                }
            }
        }
    }

    IEnumerator EndHeal(float amount)
    {
        Labyrinth.instance.ApplyEffectToPlayer(amount);

        yield return new WaitForSeconds(0.7f);

        Labyrinth.playerHealingDisplayHandler.EndDisplay();
    }
}
