/// <summary>
/// An enemy attribute that adds up the damage its enemy takes, during a whole round, from attacks
/// matching attack-type flag 4. When the enemy attacks, it strikes back with a percentage of that
/// total or of its own attack value, once or several times. Hits can be filtered by counter
/// element, by level-1 or level-2 erase, and by a skill condition on a first-time erase of given
/// elements. A separate mode replaces the strike with a fixed share of the player's max HP. The
/// total resets at the end of each whole round.
/// </summary>
public class RetributeEA : NewEnemyAttribute {

	private float accumulatedDamage;

	private readonly float _damagePercent;

	private readonly int _numTimeAttack;

	private readonly bool _onlyCountLv1GemAttack;

	private readonly bool _onlyCountLv2GemAttack;

	private readonly bool _useEnemyAttackValue;

	/// <summary>
	/// A negative value (the default is -1) turns this mode off; at 0 or above, each strike is set
	/// to this fraction of max HP, so 0.1 with 2000 max HP gives 200.
	/// </summary>
	private readonly float _isDamagePlayerPercent;

	/// <summary>
	/// Filled by HaveBlockedThisType with percentages that scale the strike.
	/// </summary>
	private int[] entendValue;

	private bool _nonCounterElement;

	private bool _retributeEnemyBaseDamage;

	private int _firstTimeEraseElementToRetribute;
	private int[] _firstTimeEraseElementToRetributeArr;

	private SkillCondition _skillCondition;

	public RetributeEA(float damagePercent, int numTimeAttack = 1, bool onlyCountLv1GemAttack = false, bool useEnemyAttackValue = false, float isDamagePlayerPercent = -1f, bool nonCounterElement = false, bool retributeEnemyBaseDamage = false, int firstTimeEraseElementToRetribute = -1, bool onlyCountLv2GemAttack = false, int[] firstTimeEraseElementToRetributeArr = null) {
		_firstTimeEraseElementToRetributeArr = firstTimeEraseElementToRetributeArr;
		_firstTimeEraseElementToRetribute = firstTimeEraseElementToRetribute;
		_damagePercent = damagePercent;
		_numTimeAttack = numTimeAttack;
		_onlyCountLv1GemAttack = onlyCountLv1GemAttack;
		_onlyCountLv2GemAttack = onlyCountLv2GemAttack;
		_useEnemyAttackValue = useEnemyAttackValue;
		_isDamagePlayerPercent = isDamagePlayerPercent;
		_nonCounterElement = nonCounterElement;
		_retributeEnemyBaseDamage = retributeEnemyBaseDamage;
		if (_firstTimeEraseElementToRetribute != -1) {
			_skillCondition = new SC_NumGemAte(1, false, true, _firstTimeEraseElementToRetribute, false, 0);
		}
		// When both element arguments are given, the array condition replaces the single-element
		// one because it is assigned last.
		if (_firstTimeEraseElementToRetributeArr != null) {
			System.Collections.Generic.List<SkillCondition> list = new System.Collections.Generic.List<SkillCondition>();
			for (int i = 0; i < _firstTimeEraseElementToRetributeArr.Length; i++) {
				list.Add((SkillCondition)new SC_NumGemAte(1, false, true, _firstTimeEraseElementToRetributeArr[i], false, 0));
			}
			_skillCondition = new SC_Multi(list.ToArray());
		}
	}

	protected override void _Activate() {
		_enemyInstance.DisplayBossIcon(IconIndex.ICON023);
		SkillInstance.getHurtDamageEvent += GetHurtDamageFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunction;
		SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunction;
		if (_skillCondition != null) {
			_skillCondition.Activate(_enemyInstance);
		}
	}

	protected override void _DeActivate() {
		if (_skillCondition != null) {
			_skillCondition.DeActivate();
		}
		SkillInstance.getHurtDamageEvent -= GetHurtDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction;
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunction;
	}

	private void GetHurtDamageFunc(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType) {
		// Hits from the element that beats the enemy's element are ignored entirely.
		if (_nonCounterElement && element == Element.GetBetterElement(_enemyInstance.mData.mElement)) {
			return;
		}
		if (enemyInstance == _enemyInstance && AttackType.IsAttackType(4, attackType) && (_skillCondition == null || _skillCondition.IsValid())) {
			if (_onlyCountLv1GemAttack) {
				if (!Puzzle.haveErasedLv2EachRound[element]) {
					// With base damage set, the total is overwritten with the enemy's attack, so
					// repeated hits do not stack.
					if (_retributeEnemyBaseDamage) {
						accumulatedDamage = _enemyInstance.mData.mAttack;
					} else {
						accumulatedDamage += damage;
					}
				}
			} else if (_onlyCountLv2GemAttack) {
				if (Puzzle.haveErasedLv2EachRound[element]) {
					if (_retributeEnemyBaseDamage) {
						accumulatedDamage = _enemyInstance.mData.mAttack;
					} else {
						accumulatedDamage += damage;
					}
				}
			} else if (_retributeEnemyBaseDamage) {
				accumulatedDamage = _enemyInstance.mData.mAttack;
			} else {
				accumulatedDamage += damage;
			}
		}
	}

	private void PerformEnemyAttackFunction() {
		CoroutineControl.instance.StartCoroutine(PerformEnemyAttackFunction2());
	}

	private System.Collections.IEnumerator PerformEnemyAttackFunction2() {
		// Nothing happens if no damage was taken, or if the enemy is dead, dying or hidden.
		if (accumulatedDamage > 0f && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided) {
			int tmpNumTimeAttack = _numTimeAttack;
			// If multipleAttack is blocked, only one strike is made.
			if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack)) {
				tmpNumTimeAttack = 1;
			}
			// The wait is raised only if it is below 0.4, to 0.2 per strike plus 0.2; three
			// strikes give 0.8.
			if (Labyrinth.waitToPerformEnemyAttackTime < 0.4f) {
				Labyrinth.waitToPerformEnemyAttackTime = 0.2f * (float)tmpNumTimeAttack + 0.2f;
			}
			if (_isDamagePlayerPercent >= 0f) {
				for (int i = 0; i < tmpNumTimeAttack; i++) {
					// Subscribed before each strike; SetAbsoluteDamage removes itself on its first
					// non-testing call, so it overrides only that strike's damage.
					SkillInstance.alterToPlayerDamage3Event += SetAbsoluteDamage;
					Labyrinth.instance.EnemyStartAttack(_enemyInstance, (0f - _isDamagePlayerPercent) * PlayerData.mMaxHP);
					// Each strike waits for the attack effect's hit delay plus 0.2 seconds, or 0.2
					// seconds if there is no effect.
					yield return new UnityEngine.WaitForSeconds((_enemyInstance.GetEnemyAttackEffect() != null) ? (_enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f) : 0.2f);
				}
				yield break;
			}
			float damage = 0f;
			// With a percentage of 0.5, an accumulated 1000 gives a 500 strike.
			if (_useEnemyAttackValue) {
				damage = _enemyInstance.mData.mAttack * _damagePercent;
			} else {
				damage = accumulatedDamage * _damagePercent;
			}
			if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.retribute, ref entendValue)) {
				// Each value acts as a percentage: [50] turns 500 into 250, and [50, 50] gives
				// 125.
				for (int j = 0; j < entendValue.Length; j++) {
					damage = damage * (float)entendValue[j] / 100f;
				}
			}
			for (int i = 0; i < tmpNumTimeAttack; i++) {
				Labyrinth.instance.EnemyStartAttack(_enemyInstance, damage);
				yield return new UnityEngine.WaitForSeconds((_enemyInstance.GetEnemyAttackEffect() != null) ? (_enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f) : 0.2f);
			}
		}
	}

	private void SetAbsoluteDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting) {
		damage = (0f - _isDamagePlayerPercent) * PlayerData.mMaxHP;
		if (!isTesting) {
			SkillInstance.alterToPlayerDamage3Event -= SetAbsoluteDamage;
		}
	}

	private void EndWholeRoundFunction() {
		// The total is per round; the wait time is reset to -1 so the next round starts without an
		// extended wait.
		accumulatedDamage = 0f;
		Labyrinth.waitToPerformEnemyAttackTime = -1f;
	}
}
