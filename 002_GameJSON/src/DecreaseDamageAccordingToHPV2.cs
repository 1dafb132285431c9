/*
 * Reduces damage the player takes by a share that grows with the HP fraction, unless the ignore
 * flag excludes passive reductions. Test calls still change damage but skip the sound and the
 * passive-skill use.
 */
using OBDEZA;
using UnityEngine;

public class DecreaseDamageAccordingToHPV2 : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	private readonly bool _usePowCurve;

	private MFloatParam _e_maxDecreaseDamagePercent = new OBDEZA.MFloatParam();
	private float _maxDecreaseDamagePercent
	{
		get { return _e_maxDecreaseDamagePercent.Value; }
		set { _e_maxDecreaseDamagePercent.Value = value; }
	}

	public DecreaseDamageAccordingToHPV2(float maxDecreaseDamagePercent, bool usePowCurve = true)
	{
		_maxDecreaseDamagePercent = maxDecreaseDamagePercent;
		_usePowCurve = usePowCurve;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent += _functionCalledWhenDamagePlayer;
		_caster = caster;
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.alterToPlayerDamageEvent -= _functionCalledWhenDamagePlayer;
	}

	private void _functionCalledWhenDamagePlayer(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage))
		{
			return;
		}
		
		if (!isTesting)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
			_caster.UsePassiveSkill();
		}

		// With usePowCurve the fraction is cubed, otherwise its cube root is used: at half HP with
		// 0.6 the factor is 1 - 0.125 × 0.6 = 0.925 versus about 1 - 0.794 × 0.6 = 0.524, while at
		// full HP both give 0.4.
		if (_usePowCurve)
		{
			damage *= 1 - (PlayerData.mCurrentHP / PlayerData.mMaxHP) * (PlayerData.mCurrentHP / PlayerData.mMaxHP) * (PlayerData.mCurrentHP / PlayerData.mMaxHP) * _maxDecreaseDamagePercent;
		}
		else
		{
			damage *= 1 - Mathf.Pow(PlayerData.mCurrentHP / PlayerData.mMaxHP, 1f / 3f) * _maxDecreaseDamagePercent;
		}
	}
}
