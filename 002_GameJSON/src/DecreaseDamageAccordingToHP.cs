/*
 * Scales damage the player takes by 1 minus (current/max HP) times maxReducePercent, so the cut is
 * largest at full HP; e.g. half HP with 0.4 multiplies damage by 0.8. Test calls skip the sound
 * and the passive-skill use.
 */
using OBDEZA;

public class DecreaseDamageAccordingToHP : PassiveSkill2
{
	private PlayerMonsterInstance _caster;
	private float _maxReducePercent;

	public DecreaseDamageAccordingToHP(float maxReducePercent)
	{
		_maxReducePercent = maxReducePercent;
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
		if (!isTesting)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound));
			_caster.UsePassiveSkill();
		}
		
		damage *= 1 - (PlayerData.mCurrentHP / PlayerData.mMaxHP) * _maxReducePercent;
	}
}
