/*
 * Attacks all enemies with the skill damage multiplied by the number of team members of the given
 * race; for example, 3 matching members and damage 100 give 300. Heal is subscribed to the
 * hurt-damage event before the attack coroutine starts, so it runs on the next hurt event. If
 * _recover is nonzero, it heals 20% of max HP for each battle-zone enemy that the damage reaches.
 * It then saves and unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class RaceDamageAndRecover : ActiveSkill
{
	float _damage;
	bool _considerDefence;
	int countSameRace;
	float _recover;
	int _race;

	public RaceDamageAndRecover(int race, float damage, bool considerDefence = true, float recover = 0)
	{
		_damage = damage;
		_considerDefence = considerDefence;
		isAttackSkill = true;
		_recover = recover;
		_race = race;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		// The count is recomputed on every activation, because the field keeps its value between
		// uses.
		countSameRace = 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) 
		{
			if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) {
				countSameRace ++;
			}
		}
		SkillInstance.getHurtDamageEvent += Heal;
		CoroutineControl.instance.StartCoroutine(Attack(playerMonster));
	}	

	IEnumerator Attack(PlayerMonsterInstance playerMonster)
	{
		// Waiting zero seconds still defers the attack until after Activate has returned and Heal
		// is subscribed.
		yield return new WaitForSeconds(0);
		float finalDamge = countSameRace * _damage;
		SkillInstance.lab.DamageAllEnemy(finalDamge, playerMonster.mData.mElement, playerMonster, _considerDefence, false, false, true, AttackType.eSkill);
	}

	void Heal (PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
	{
		// _recover only switches the heal on; the amount is fixed at 0.2 of max HP per enemy.
		if(_recover != 0)
		{
			int numOfDead = 0;
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
				// Each battle-zone enemy is checked against this one hit's damage, not only the
				// enemy that was hit; for example, damage 500 against enemies at 400, 600 and 0 HP
				// counts 1.
				if(damage >= Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0)
					numOfDead ++;
			}
			Labyrinth.playerHealingDisplayHandler.GetHeal(numOfDead * 0.2f * PlayerData.mMaxHP);
			Labyrinth.instance.ApplyEffectToPlayer(numOfDead * PlayerData.mMaxHP * 0.2f, false, false);
			CoroutineControl.instance.StartCoroutine (EndHeal());
		}	

		RestoreGameplay.SaveGame(false);
		// Unsubscribes after the first call, so each activation heals at most once.
		SkillInstance.getHurtDamageEvent -= Heal;
	}

	IEnumerator EndHeal()
	{
		yield return new WaitForSeconds(0.5f);
		Labyrinth.playerHealingDisplayHandler.EndDisplay(null, null, true);	
	}
}
