/*
 * Strikes back at the enemy that dealt direct damage to the player, in a fixed element, with power
 * equal to the damage times a multiplier. The handler on alterToPlayerDamage0Event takes a block,
 * the round-end counter in a puzzle round or else the GUI buttons. A coroutine waits 0.1 seconds,
 * swaps that block for a new one, then locks the target and attacks it. Enemy attack times are
 * raised to 0.3 or more.
 */
using OBDEZA;
using UnityEngine;
using System.Collections;

public class RetributeOne : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	private MIntParam _e_element = new OBDEZA.MIntParam();
	private int _element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	private MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	private float _multiplier
	{
		get { return _e_multiplier.Value; }
		set { _e_multiplier.Value = value; }
	}

	public RetributeOne(int element, float multiplier)
	{
		_element = element;
		_multiplier = multiplier;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_caster = caster;
		SkillInstance.alterToPlayerDamage0Event += _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamage0Event -= _functionCalledWhenDamagePlayer;
		SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
	}

	/// <summary>
	/// The ref parameters are left untouched, so damage passes through unaltered; only non-test
	/// direct hits from a known enemy start a retaliation.
	/// </summary>
	private void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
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
			
			CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, damage));
		}
	}

	private IEnumerator Attack(EnemyInstance enemyInstance, float damage)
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
		
		// The block is released and taken again around UsePassiveSkill with no yield between them.
		_caster.UsePassiveSkill();
		if (Puzzle.duringPuzzleRound)
		{
			Labyrinth.blockEndWholeRoundCounter++;
		}
		else
		{
			GUILibObject.DisableGUIButton();
		}
		
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute));
		// Both calls get the same negated amount and element: damage 120 with multiplier 2 gives
		// -240.
		Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage * _multiplier * -1, _element, true, false, false, DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
		Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage * _multiplier * -1, true, true, false, _element, DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
		CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1f));
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
	}

	private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// A time of 0.1 becomes 0.3; 0.5 stays.
		if (time < 0.3f)
		{
			time = 0.3f;
		}
	}
}
