/*
 * Strikes back at every live enemy after the player takes direct enemy damage, with power equal to
 * the damage times a multiplier. The damage handler blocks round end during a puzzle round, or
 * else disables GUI buttons, then starts a coroutine that waits 0.1 seconds, releases that block
 * and attacks. The enemy-attack hook keeps each enemy attack time at 0.3 or more.
 */
using OBDEZA;
using UnityEngine;
using System.Collections;

public class RetributeAll : PassiveSkill2
{
	private PlayerMonsterInstance _caster;

	private MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	private float _multiplier
	{
		get { return _e_multiplier.Value; }
		set { _e_multiplier.Value = value; }
	}

	/// <summary>
	/// The element argument is not stored; the retaliation uses the caster's own element.
	/// </summary>
	public RetributeAll(int element, float multiplier)
	{
		_multiplier = multiplier;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToPlayerDamage2Event += _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamage2Event -= _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
	}

	private void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// Test calls, indirect damage and damage with no enemy trigger nothing, and damage itself
		// is never changed.
		if (!isTesting && enemyInstance != null && directAttack)
		{
			if (Puzzle.duringPuzzleRound)
			{
				Labyrinth.blockEndWholeRoundCounter++;
			}
			else
			{
				GUILibObject.DisableGUIButton();
			}
			
			CoroutineControl.instance.StartCoroutine(Attack(damage));
		}
	}

	private IEnumerator Attack(float damage)
	{
		yield return new WaitForSeconds(0.1f);
		if (Puzzle.duringPuzzleRound)
		{
			Labyrinth.blockEndWholeRoundCounter--;
		}
		else
		{
			GUILibObject.EnableGUIButton();
		}
		
		_caster.UsePassiveSkill();
		// The sign of the product is flipped: damage 200 with multiplier 1.5 passes -300.
		Labyrinth.instance.DoFullAttackPredit(damage * _multiplier * -1, _caster.mData.mElement, _caster, false, true, DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			// Enemies dead or waiting to die are skipped; each other enemy gets its own block or
			// GUI disable before its attack.
			if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead)
			{
				if (Puzzle.duringPuzzleRound)
				{
					Labyrinth.blockEndWholeRoundCounter++;
				}
				else
				{
					GUILibObject.DisableGUIButton();
				}
				
				Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], _caster, damage * _multiplier * -1, true, true, false, -1, DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
				CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].CheckDie(1f));
				CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
			}
		}
	}

	private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if (time < 0.3f)
		{
			time = 0.3f;
		}
	}
}
