/// <summary>
/// Scales the damage the player takes by _damagePercent while subscribed to
/// alterToPlayerDamageEvent; DeActivate unsubscribes.
/// </summary>
public class ReduceAllElementDamageTS : PartySkill {
	OBDEZA.MFloatParam _e_damagePercent               = new OBDEZA.MFloatParam();
	
	float _damagePercent
	{
		get{
			return _e_damagePercent.Value;
		}
		set{
			_e_damagePercent.Value = value;
		}
	}
	
	public ReduceAllElementDamageTS(float damagePercent) {
		_damagePercent = damagePercent;
	}

	protected override void _Activate() {
		SkillInstance.alterToPlayerDamageEvent += functionCalledPlayerTakeDamage;
	}

	public override void DeActivate() {
		SkillInstance.alterToPlayerDamageEvent -= functionCalledPlayerTakeDamage;
	}

	void functionCalledPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, 
	                             int ignoreReduceDamage, bool ignoreIncreaseDamage, 
	                             bool ignoreSideEffect, bool isTesting) {
		// Damage flagged to ignore passive-skill reductions passes through unchanged.
		if (IgnoreDamageType.IsIgnoreReduceDamageForPassiveSkill(ignoreReduceDamage)) {
			return;
		}
		// Only damage whose enemy has mData is reduced, for example 1000 by 0.8 to 800; the sound
		// is skipped during test calculations.
		if (enemyInstance.mData != null) {
			if (!isTesting) {
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.mitigateDefenceEachRound), true, false);
			}
			damage *= _damagePercent;
		}
	}
}
