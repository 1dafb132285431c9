/*
 * Strikes back at the enemy that dealt direct damage, in the element Element.GetBetterElement
 * returns for that enemy's element, with power equal to the damage times a multiplier. The handler
 * takes a block on round end or GUI buttons. After 0.1 seconds the coroutine releases it, takes a
 * new one, plays the sound, locks the target and attacks. Enemy attack times are raised to 0.3 or
 * more.
 */
using OBDEZA;
using UnityEngine;
using System.Collections;

public class RetributeOpposite : PassiveSkill2
{
	private PlayerMonsterInstance _caster;

	private MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	private float _multiplier
	{
		get { return _e_multiplier.Value; }
		set { _e_multiplier.Value = value; }
	}

	public RetributeOpposite(float multiplier)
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
		// Test calls, indirect damage and damage with no enemy trigger nothing; damage is not
		// changed.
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
		// The element is looked up from the enemy at attack time, 0.1 seconds after the hit, and
		// both calls get the same negated amount: 80 damage with multiplier 1.5 gives -120.
		Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage * _multiplier * -1, Element.GetBetterElement(enemyInstance.mData.mElement), true, false, false, DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
		Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage * _multiplier * -1, true, true, false, Element.GetBetterElement(enemyInstance.mData.mElement), DamageOption.Option_IncreaseDamageIgnorePassiveSkill);
		CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1f));
		CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
	}

	private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		// Only short times are raised: 0.2 becomes 0.3, 0.4 stays.
		if (time < 0.3f)
		{
			time = 0.3f;
		}
	}
}
