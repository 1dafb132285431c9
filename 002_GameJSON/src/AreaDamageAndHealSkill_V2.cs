using System.Collections;
using UnityEngine;

/// <summary>
/// Hits every enemy once in the element (-1 = the caster's element) and heals the player from the
/// damage dealt. The damage is the caster's attack times damage (isPercentageDamage) or damage
/// itself, or the value of a float source; with damageSameValue every enemy takes exactly that
/// value (no defence or element change). The heal is heal x the damage dealt
/// (isPercentageHeal) or heal itself.
/// </summary>
public class AreaDamageAndHealSkill_V2 : ActiveSkill
{
	readonly int _element;
	readonly float _damage;
	readonly FloatInterface _damageSource;
	readonly float _heal;
	readonly bool _considerDefence;
	readonly bool _isPercentageDamage;
	readonly bool _isPercentageHeal;
	readonly bool _doesNotNeedAttacker;
	readonly bool _damageSameValue;

	public AreaDamageAndHealSkill_V2(int element, float damage, float heal = 0f, bool considerDefence = true, bool isPercentageDamage = true, bool isPercentageHeal = true, bool doesNotNeedAttacker = false)
	{
		_element = element;
		_damage = damage;
		_heal = heal;
		_considerDefence = considerDefence;
		_isPercentageDamage = isPercentageDamage;
		_isPercentageHeal = isPercentageHeal;
		_doesNotNeedAttacker = doesNotNeedAttacker;
		isAttackSkill = true;
	}

	public AreaDamageAndHealSkill_V2(int element, FloatInterface damage, float heal = 0f, bool isPercentageHeal = true, bool damageSameValue = false)
	{
		_element = element;
		_damageSource = damage;
		_heal = heal;
		_considerDefence = !damageSameValue;
		_isPercentageDamage = false;
		_isPercentageHeal = isPercentageHeal;
		_doesNotNeedAttacker = true;
		_damageSameValue = damageSameValue;
		isAttackSkill = true;
	}

	public override bool CheckCanUse()
	{
		return base.CheckCanUse() && (_doesNotNeedAttacker || _defaultPlayerMonsterInstance != null);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		int element = _element == -1 && playerMonster != null ? playerMonster.mData.mElement : _element;
		float damage;
		if (_damageSource != null)
		{
			_damageSource.Activate(playerMonster);
			damage = _damageSource.Value;
			_damageSource.DeActivate();
		}
		else if (_isPercentageDamage && playerMonster != null)
		{
			damage = playerMonster.mData.mAttack * _damage;
		}
		else
		{
			damage = _damage;
		}
		float dealt = 0f;
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy == null || enemy.isDead || enemy.waitingToDie) continue;
			float hit = enemy.Hurt(damage, element, playerMonster, _considerDefence, null, true, _damageSameValue);
			Labyrinth.DoSingleAttackPredit(hit, enemy);
			dealt += hit;
		}
		if (_heal > 0f)
		{
			float heal = _isPercentageHeal ? dealt * _heal : _heal;
			heal = Mathf.Min(heal, PlayerData.mMaxHP - PlayerData.mCurrentHP);
			if (heal > 0f)
			{
				Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
				CoroutineControl.instance.StartCoroutine(EndHeal(heal));
			}
		}
		RestoreGameplay.SaveGame(false);
	}

	IEnumerator EndHeal(float heal)
	{
		yield return new WaitForSeconds(0.4f);
		Labyrinth.instance.ApplyEffectToPlayer(heal);
		Labyrinth.playerHealingDisplayHandler.EndDisplay();
	}
}
