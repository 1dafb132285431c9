/// <summary>
/// While active, each player attack that passes the validity delegate re-resolves the caster's
/// monsters and multiplies the aim power of those above 0.1 by _attackRate. The rate is evaluated
/// per monster by binding the FloatInterface to that monster, activating it, reading it and
/// deactivating it. If any monster was boosted, the player attack is delayed, and for a passive
/// skill a sound plays and the caster records a passive use.
/// </summary>
public class SO_IncreaseAbilityV3 : PlayerMonsterSkillOutcome {
	private readonly FloatInterface _attackRate;

	public SO_IncreaseAbilityV3(PlayerMonsterGetType type, int[] args, FloatInterface attackRate) : base (type, args) {

		this._attackRate=attackRate;
	}

	protected override void _Activate() {
		Set (_caster);
		SetOri (_caster);
		SkillInstance.performPlayerAttackEvent+= PerformPlayerAttackFunc;
	}

	protected override void _DeActivate() {
		SkillInstance.performPlayerAttackEvent-= PerformPlayerAttackFunc;
	}

	private void PerformPlayerAttackFunc() {
		if (_isValidDelegate.Invoke ()==false)
			return;
		bool tempb = false;
		Set (_caster);
		for(int i=0;i<availablePlayerMonsterInstance.Length;i++){
			if (_attackRate != null) {
				_attackRate.SetPlayerMonsterInstance (availablePlayerMonsterInstance [i]);
				_attackRate.Activate (null);
			}

			if (_attackRate != null && availablePlayerMonsterInstance [i].mData.mAimPower > 0.1f) {
				availablePlayerMonsterInstance [i].mData.mAimPower *= _attackRate.Value;
				availablePlayerMonsterInstance [i].JumpDigital ();
				tempb=true;
			}
			if (_attackRate != null) {
				_attackRate.DeActivate ();
			}
		}
		if (tempb) {
			Labyrinth.delayPlayerAttack = true;
			if (_isPassiveSkill) {
				AudioController.sfx.Play (Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage),true,false);
				_caster.UsePassiveSkill ();
			}
		}
	}
	public FloatInterface GetAttackRate(){
		return _attackRate;
	}
}
