/*
 * Three enemy attributes that make an enemy stronger after each round in which it attacked. The
 * count of such rounds is kept in numTimeEnemyAttacked. Each attribute attaches its handlers to
 * SkillInstance events in _Activate and removes them in _DeActivate. The end-of-round handler
 * turns the per-round attack flag into a count increment, and the damage handlers read that count
 * to scale or replace the damage sent to the player. The separate-attack handler can queue a
 * delayed extra attack through a coroutine, and a field effect spawned on activation is retuned
 * from the count whenever the count changes.
 */
using System.Collections;
using UnityEngine;

public class MoreAttackTimeMoreDamage : NewEnemyAttribute
{
	// Time attack attribute..

	private int numTimeEnemyAttacked;
	/// <summary>
	/// SeparateEnemyAttackFunc sets this on each attack and EndWholeRoundFunc consumes it, so
	/// several attacks in one round still count once.
	/// </summary>
	private bool isAttackedThisRound;
	private readonly bool _willResetIfPlayerDied;
	private readonly bool _isWillMultiAttack;
	/// <summary>
	/// Per-count fractions of the player's max HP. When set, they replace the doubling multiplier
	/// entirely. The field stays null when the constructor gets a null or empty array.
	/// </summary>
	private OBDEZA.MFloatParam[] _hpPercentAttack;
	private IconIndex _iconIndex;
	/// <summary>
	/// Only AlterToPlayerDamage0Func reads this, and that handler is attached only when
	/// _hpPercentAttack is set. Without a percentage table this flag has no effect.
	/// </summary>
	private bool _ignoreReduceDamage = false;
	
	// Variables of the GFX..
	private FieldAnimation fieldAnimate;
	private GameObject fieldEffectGO;
	/// <summary>
	/// These are the effect's values at percent 0. SetFieldAnimateSpeedAndAlpha adds a scaled
	/// amount to each one, except life, which it reduces.
	/// </summary>
	private float rate = 1.2f;
	private float speed = 0.15f;
	private float alphaPercent = 0.3515625f;
	private float life = 2;
	private float size = 20;

	public MoreAttackTimeMoreDamage(bool willResetIfPlayerDied = false, bool isWillMultiAttack = true, float[] hpPercentAttack = null, IconIndex iconIndex = IconIndex.ICON018, bool ignoreReduceDamage = false)
	{
		_ignoreReduceDamage = ignoreReduceDamage;
		_willResetIfPlayerDied = willResetIfPlayerDied;
		_isWillMultiAttack = isWillMultiAttack;
		// The raw floats are copied into MFloatParam wrappers one by one. An empty array leaves
		// _hpPercentAttack null, the same as passing null.
		if (hpPercentAttack != null && hpPercentAttack.Length > 0)
		{
			_hpPercentAttack = new OBDEZA.MFloatParam[hpPercentAttack.Length];
			for (int i = 0; i < _hpPercentAttack.Length; i++)
			{
				_hpPercentAttack[i] = new OBDEZA.MFloatParam();
				_hpPercentAttack[i].Value = hpPercentAttack[i];
			}
		}

		_iconIndex = iconIndex;
	}

	// Called when activated..
	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(_iconIndex);

        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		// Both game over and a successful retry reset the count to 0, so the enemy goes back to
		// its unescalated damage and effect.
		if (_willResetIfPlayerDied)
		{
			SkillInstance.gameOverEvent += RetrySuccessFunc;
			SkillInstance.retrySuccessEvent += RetrySuccessFunc;
		}

		if (_hpPercentAttack != null)
		{
			SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
		}

		// InitEffect assigns fieldAnimate. SetFieldAnimateSpeedAndAlpha dereferences it without a
		// null check, so Load and RetrySuccessFunc depend on activation having happened first.
		InitEffect();
	}

	// Called when deactivated..
	protected override void _DeActivate()
	{
        // Removing a handler that was never added does nothing on a C# event, so the conditional
        // subscriptions can be removed here without checks.
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
		SkillInstance.gameOverEvent -= RetrySuccessFunc;

		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;

		DeActivateEffect();
	}

	// Retry..
	void RetrySuccessFunc()
	{
		if (_willResetIfPlayerDied)
		{
			numTimeEnemyAttacked = 0;
			SetFieldAnimateSpeedAndAlpha();
		}
	}

	void InitEffect()
	{
		// Spawns the effect prefab at the enemy's effect x/z but at the shared foot height
		// SkillEffect.enemyFootY. It uses the rotation of the particle bank's effect transform.
		fieldEffectGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

		// GetComponentsInChildren includes the root's own Transform at index 0, so index 1 is the
		// first descendant, which must carry the FieldAnimation.
		fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();

		fieldAnimate.ChangeColor();

		fieldEffectGO.transform.Translate(0, 0, 1);
		// The object is parented to RestoreGameplay.skillEffectDestoryWhenDeactivateT. This class
		// never destroys fieldEffectGO itself.
		fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		SetFieldAnimateSpeedAndAlpha();
	}

	void DeActivateEffect()
	{
		// Sets FieldAnimation's mode to 2 and stops its particle system, but leaves the GameObject
		// alive. Each step is skipped if InitEffect never ran or the particle system is missing.
		if (fieldAnimate == null)
		{
			return;
		}
		fieldAnimate.mode = 2;
		if (fieldAnimate.powerFiled_PS == null)
		{
			return;
		}
		fieldAnimate.powerFiled_PS.Stop();
	}

	void EndWholeRoundFunc()
	{
		if (isAttackedThisRound)
		{
			numTimeEnemyAttacked++;
			isAttackedThisRound = false;
		}

		// Labyrinth.CalculateDisplayKiller runs at every round end, whether or not this enemy
		// attacked.
		Labyrinth.CalculateDisplayKiller();

		// At zero or less HP the attribute deactivates itself, which detaches every handler and
		// winds down the effect. Otherwise the effect is retuned to the possibly new count.
		if (_enemyInstance.mData.mCurrentHP <= 0)
		{
			DeActivate();
		}
		else
		{
			SetFieldAnimateSpeedAndAlpha();
		}
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		if (enemyInstance != _enemyInstance)
		{
			return;
		}

		if (enemyStillPerformAttack)
		{
			isAttackedThisRound = true;

			// From a count of 5 on, each attack chains another. The pause after the attack is
			// raised to at least 0.2 s, so 0.05 becomes 0.2 and 0.5 stays 0.5. A coroutine then
			// fires another attack 0.2 s later.
			if (_isWillMultiAttack && numTimeEnemyAttacked >= 5)
			{
				if (additionalSeparateTimeAfterAttack < 0.2f)
				{
					additionalSeparateTimeAfterAttack = 0.2f;
				}

				CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
			}
		}
	}

	IEnumerator StartAdditionalEnemyAttack()
	{
		// The extra attack is re-checked after the wait. During those 0.2 s the enemy may have
		// died, started dying or been hidden, or multiple attacks may have become blocked.
		yield return new WaitForSeconds(0.2f);

		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// While this enemy is in the pre-emptive strike list, the handler returns before changing
		// any damage.
		if (Labyrinth.instance.preEmptiveStrikeEnemy.Contains(_enemyInstance))
		{
			return;
		}

		if (enemyInstance == _enemyInstance)
		{
			if (_hpPercentAttack == null)
			{
				// Damage x2..
				damage *= Mathf.Pow(2, numTimeEnemyAttacked) > 32? 32 : Mathf.Pow(2, numTimeEnemyAttacked);
			}
			else
			{
				float hpPercent;
				// Counts past the end of the table reuse its last entry, so the final percentage
				// holds for every later round. With {0.2, 0.5, 1.0}, count 1 gives 0.5 and count 4
				// gives 1.0.
				if (numTimeEnemyAttacked >= _hpPercentAttack.Length)
				{
					hpPercent = _hpPercentAttack[_hpPercentAttack.Length - 1].Value;
				}
				else
				{
					hpPercent = _hpPercentAttack[numTimeEnemyAttacked].Value;
				}

				// Damage is replaced, not scaled, and the value is negative here. With mMaxHP 1000
				// and 0.5, it becomes floor(-500) = -500.
				damage = Mathf.Floor(-PlayerData.mMaxHP * hpPercent);

				// At 100% or more, one extra point is subtracted. So 1.0 on 1000 max HP gives
				// -1001.
				if (hpPercent >= 1)
				{
					damage -= 1;
				}
			}
		}
	}

	void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if (Labyrinth.instance.preEmptiveStrikeEnemy.Contains(_enemyInstance))
		{
			return;
		}

		if (_ignoreReduceDamage)
		{
			ignoreReduceDamage = 2;
		}

		if (enemyInstance == _enemyInstance && _hpPercentAttack != null)
		{
			// With a percentage table, ignoreIncreaseDamage is set for this enemy's hits. The
			// value is written back by ref for the rest of the damage pipeline.
			ignoreIncreaseDamage = true;
		}
	}


	// Save and Load..

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes a leading 1 and then the count, advancing saveArrayCounter by two.
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = numTimeEnemyAttacked;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray == null) return;

		// Takes the count from index 0 of the array it receives and retunes the effect. That call
		// needs fieldAnimate to be set.
		numTimeEnemyAttacked = saveArray[0];

		SetFieldAnimateSpeedAndAlpha();
	}

	void SetFieldAnimateSpeedAndAlpha()
	{
		float percent;
		// With a table, percent is (count + 1) / table length, so a 4-entry table gives 0.25 at
		// count 0 and 1 from count 3. Without a table it is count / 5, reaching 1 at count 5, the
		// same count that starts chained attacks.
		if (_hpPercentAttack != null && _hpPercentAttack.Length > 0)
		{
			// + 1, Because max attack time = _hpPercentAttack.Length..
			percent = (numTimeEnemyAttacked + 1) /(float)_hpPercentAttack.Length;
		}
		else
		{
			percent = numTimeEnemyAttacked / 5f;
		}

		if (percent > 1)
		{
			percent = 1;
		}

		// At percent 0.5 this gives speed 0.575, alpha 0.60546875, rate 2.85, life 1.5 and size
		// 21.75. At the cap of 1 it gives 1.0, 0.859375, 4.5, 1 and 23.5.
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);
	}
}

/// <summary>
/// Same escalation as MoreAttackTimeMoreDamage, plus per-count damage multipliers, per-count attack
/// cooldowns, and a shake of the enemy's face while its attack is one round away. Counting, death
/// deactivation and visual updates happen only at round ends where Puzzle.protectedData.haveMoved
/// is true.
/// </summary>
public class MoreAttackTimeMoreDamageWithAttackCDReduction : NewEnemyAttribute {
    // Time attack attribute..



    private int numTimeEnemyAttacked;
    private bool isAttackedThisRound;
    private readonly bool _willResetIfPlayerDied;
    private readonly bool _isWillMultiAttack;
    private OBDEZA.MFloatParam[] _hpPercentAttack;
    private IconIndex _iconIndex;

    /// <summary>
    /// Damage multipliers indexed by the count, clamped to the table. An entry of 100 or more
    /// replaces the damage with the player's full max HP.
    /// </summary>
    private readonly float[] _overrideAttackMultiplier;
    /// <summary>
    /// Cooldowns indexed by the count, clamped to the table. After each counted round the chosen
    /// entry is written into the enemy's ready-round counters.
    /// </summary>
    private readonly int[] _overrideCDCount;
    private readonly bool _shake;
    /// <summary>
    /// Handle of the running shake loop, kept so that each stop point can end it.
    /// </summary>
    private Coroutine _shakeCoroutine;

    /// <summary>
    /// Only AlterToPlayerDamage0Func reads this, and it is attached only with a percentage table.
    /// The multiplier path sets ignoreReduceDamage through AlterToPlayerDamage0Func2 instead.
    /// </summary>
    private bool _ignoreReduceDamage = false;

	// Variables of the GFX..
	private FieldAnimation fieldAnimate;
	private GameObject fieldEffectGO;
	private float rate = 1.2f;
	private float speed = 0.15f;
	private float alphaPercent = 0.3515625f;
	private float life = 2;
	private float size = 20;

	public MoreAttackTimeMoreDamageWithAttackCDReduction(bool willResetIfPlayerDied = false, bool isWillMultiAttack = true, float[] hpPercentAttack = null, IconIndex iconIndex = IconIndex.ICON018, bool ignoreReduceDamage = false, float[] overrideAttackMultiplier = null, int[] overrideCDCount = null, bool shake = true)
	{
		_ignoreReduceDamage = ignoreReduceDamage;
		_willResetIfPlayerDied = willResetIfPlayerDied;
		_isWillMultiAttack = isWillMultiAttack;
        _overrideAttackMultiplier = overrideAttackMultiplier;
        _overrideCDCount = overrideCDCount;
        _shake = shake;
		if (hpPercentAttack != null && hpPercentAttack.Length > 0)
		{
			_hpPercentAttack = new OBDEZA.MFloatParam[hpPercentAttack.Length];
			for (int i = 0; i < _hpPercentAttack.Length; i++)
			{
				_hpPercentAttack[i] = new OBDEZA.MFloatParam();
				_hpPercentAttack[i].Value = hpPercentAttack[i];
			}
		}

		_iconIndex = iconIndex;
    }
    private void StartMoveGemShakeFunc()
    {
        // Shaking starts only if the enemy's ready round is 1 when gem moving begins.
        if (_shake && _enemyInstance.mData.mReadyRound == 1)
        {
            _shakeCoroutine = CoroutineControl.instance.StartCoroutine(ShakeEnemyInstance());
        }
    }

    private IEnumerator ShakeEnemyInstance()
    {
        // Loops until stopped. Each pass starts a 0.5 s iTween shake with a random x/y offset and
        // then waits 0.5 s, so the shakes run back to back.
        while (true)
        {
            if (_enemyInstance != null)
            {
                iTween.ShakePosition(_enemyInstance.monsterFaceT.gameObject, new Vector3(RandLib.Range(-0.4f, 0.4f, 5), RandLib.Range(-0.4f, 0.4f, 5), 0), 0.5f);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void AlterToPlayerDamage4Event(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Any pass through alterToPlayerDamage4Event that is not a test stops the shake. Test
        // passes leave it running.
        if (isTesting == false && _shake && _shakeCoroutine != null)
        {
            CoroutineControl.instance.StopCoroutine(_shakeCoroutine);
            _shakeCoroutine = null;
        }
    }

    private void EndWholeRoundShakeFunc()
    {
        // At a round end the shake is also stopped, but only if Puzzle.protectedData.haveMoved is
        // set.
        if (Puzzle.protectedData.haveMoved && _shake && _shakeCoroutine != null)
        {
            CoroutineControl.instance.StopCoroutine(_shakeCoroutine);
            _shakeCoroutine = null;
        }
    }

    // Called when activated..
    protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(_iconIndex);

        SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func2;
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.startMoveGemEvent += StartMoveGemShakeFunc;
        SkillInstance.alterToPlayerDamage4Event += AlterToPlayerDamage4Event;
        SkillInstance.endWholeRoundEvent += EndWholeRoundShakeFunc;

        if (_willResetIfPlayerDied)
		{
			SkillInstance.gameOverEvent += RetrySuccessFunc;
			SkillInstance.retrySuccessEvent += RetrySuccessFunc;
		}

		if (_hpPercentAttack != null)
		{
			SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
		}

		InitEffect();
    }

	// Called when deactivated..
	protected override void _DeActivate()
	{
        // Stops the shake loop if one is running. _shakeCoroutine itself is not cleared here.
        if (_shakeCoroutine != null)
        {
            CoroutineControl.instance.StopCoroutine(_shakeCoroutine);
        }
        SkillInstance.startMoveGemEvent -= StartMoveGemShakeFunc;
        SkillInstance.alterToPlayerDamage4Event -= AlterToPlayerDamage4Event;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundShakeFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func2;
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
		SkillInstance.gameOverEvent -= RetrySuccessFunc;

		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;

		DeActivateEffect();
	}

	// Retry..
	void RetrySuccessFunc()
	{
		if (_willResetIfPlayerDied)
		{
			numTimeEnemyAttacked = 0;
			SetFieldAnimateSpeedAndAlpha();
		}
	}

	void InitEffect()
	{
		fieldEffectGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

		fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();

		fieldAnimate.ChangeColor();

		fieldEffectGO.transform.Translate(0, 0, 1);
		fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		SetFieldAnimateSpeedAndAlpha();
	}

	void DeActivateEffect()
	{
		if (fieldAnimate == null)
		{
			return;
		}
		fieldAnimate.mode = 2;
		if (fieldAnimate.powerFiled_PS == null)
		{
			return;
		}
		fieldAnimate.powerFiled_PS.Stop();
	}

	void EndWholeRoundFunc()
    {
        // Everything in this handler, including deactivation at zero HP, waits for a round end in
        // which haveMoved is true.
        if (Puzzle.protectedData.haveMoved)
        {
            if (isAttackedThisRound)
            {
                numTimeEnemyAttacked++;
                isAttackedThisRound = false;
                if (_overrideCDCount != null)
                {
                    // The cooldown index uses the count after the increment, clamped to the table.
                    // With {3, 2, 1}, count 1 gives 2 rounds and count 4 clamps to index 2, giving
                    // 1 round. Both the total and the current ready round are set, and the round
                    // display is refreshed.
                    int ind = Mathf.Clamp(numTimeEnemyAttacked, 0, _overrideCDCount.Length - 1);
                    int overrideCD = _overrideCDCount[ind];
                    _enemyInstance.mData.mTotalReadyRound = overrideCD;
                    _enemyInstance.mData.mReadyRound = overrideCD;
                    _enemyInstance.UpdateRoundDisplay();
                }
            }

            Labyrinth.CalculateDisplayKiller();

            if (_enemyInstance.mData.mCurrentHP <= 0)
            {
                DeActivate();
            }
            else
            {
                SetFieldAnimateSpeedAndAlpha();
            }
        }
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		if (enemyInstance != _enemyInstance)
		{
			return;
		}

		if (enemyStillPerformAttack)
		{
			isAttackedThisRound = true;

			if (_isWillMultiAttack && numTimeEnemyAttacked >= 5)
			{
				if (additionalSeparateTimeAfterAttack < 0.2f)
				{
					additionalSeparateTimeAfterAttack = 0.2f;
				}

				CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
			}
		}
	}

	IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new WaitForSeconds(0.2f);

		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

    private void AlterToPlayerDamage0Func2(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
    {
        // Applies only in multiplier mode. When the current multiplier is 100 or more,
        // ignoreReduceDamage is set to 2.
        if (_hpPercentAttack == null && _overrideAttackMultiplier != null)
        {
            int ind = Mathf.Clamp(numTimeEnemyAttacked, 0, _overrideAttackMultiplier.Length - 1);
            if (_overrideAttackMultiplier[ind] >= 100)
                ignoreReduceDamage = 2;
        }
    }

    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (enemyInstance == _enemyInstance)
		{
			if (_hpPercentAttack == null)
			{
				// Damage x2..
				if (_overrideAttackMultiplier != null)
				{
					// With {1, 2, 4, 100}, count 0 gives ×1 and count 2 gives ×4. Count 3 or more
					// overwrites the multiplied value with floor(-mMaxHP), for example -1000 on
					// 1000 max HP.
					int ind = Mathf.Clamp(numTimeEnemyAttacked, 0, _overrideAttackMultiplier.Length - 1);
					damage *= _overrideAttackMultiplier[ind];
					if (_overrideAttackMultiplier[ind] >= 100)
						damage = Mathf.Floor(-PlayerData.mMaxHP * 1.0f);
				}
				else
				{
					damage *= Mathf.Pow(2, numTimeEnemyAttacked) > 32 ? 32 : Mathf.Pow(2, numTimeEnemyAttacked);
				}
			}
			else
			{
				float hpPercent;
				if (numTimeEnemyAttacked >= _hpPercentAttack.Length)
				{
					hpPercent = _hpPercentAttack[_hpPercentAttack.Length - 1].Value;
				}
				else
				{
					hpPercent = _hpPercentAttack[numTimeEnemyAttacked].Value;
				}

				damage = Mathf.Floor(-PlayerData.mMaxHP * hpPercent);

				if (hpPercent >= 1)
				{
					damage -= 1;
				}
			}
		}
	}

	void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if (_ignoreReduceDamage)
		{
			ignoreReduceDamage = 2;
		}

		if (enemyInstance == _enemyInstance && _hpPercentAttack != null)
		{
			ignoreIncreaseDamage = true;
		}
	}


	// Save and Load..

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = numTimeEnemyAttacked;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray == null) return;

		numTimeEnemyAttacked = saveArray[0];

		SetFieldAnimateSpeedAndAlpha();

        // On load, only mTotalReadyRound is restored from the table at the saved count.
        // mReadyRound is not touched here.
        if (_overrideCDCount != null)
        {
            int ind = Mathf.Clamp(numTimeEnemyAttacked, 0, _overrideCDCount.Length - 1);
            int overrideCD = _overrideCDCount[ind];
            _enemyInstance.mData.mTotalReadyRound = overrideCD;
        }
	}

	void SetFieldAnimateSpeedAndAlpha()
	{
		float percent;
		if (_hpPercentAttack != null && _hpPercentAttack.Length > 0)
		{
			// + 1, Because max attack time = _hpPercentAttack.Length..
			percent = (numTimeEnemyAttacked + 1) / (float)_hpPercentAttack.Length;
		}
		else
		{
			percent = numTimeEnemyAttacked / 5f;
		}

		if (percent > 1)
		{
			percent = 1;
		}

		// Without a percentage table the visual uses count / 5, even when a multiplier table is
		// set. The multiplier table's length does not affect the effect.
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);
	}
}

/// <summary>
/// One big hit, then ordinary attacks. The count stops growing at 2, damage is multiplied by 20
/// only while the count is 0, and chained extra attacks run while the count is 0 or 1.
/// </summary>
public class OneTimeAttackThenNormal : NewEnemyAttribute
{
	// Time Attack Attribute..

	private int numTimeEnemyAttacked;
	private bool isAttackedThisRound;
	private readonly bool _willResetIfPlayerDied;
	private readonly bool _isWillMultiAttack;
	/// <summary>
	/// The percentage table does not change damage in this class. It only sets the effect's
	/// percentage and turns on ignoreIncreaseDamage for this enemy.
	/// </summary>
	private OBDEZA.MFloatParam[] _hpPercentAttack;
	private IconIndex _iconIndex;
	
	// Variables of the GFX..
	private FieldAnimation fieldAnimate;
	private GameObject fieldEffectGO;
	private float rate = 1.2f;
	private float speed = 0.15f;
	private float alphaPercent = 0.3515625f;
	private float life = 2;
	private float size = 20;

	public OneTimeAttackThenNormal(bool willResetIfPlayerDied = false, bool isWillMultiAttack = true, float[] hpPercentAttack = null, IconIndex iconIndex = IconIndex.ICON018)
	{
		_willResetIfPlayerDied = willResetIfPlayerDied;
		_isWillMultiAttack = isWillMultiAttack;
		if (hpPercentAttack != null && hpPercentAttack.Length > 0)
		{
			_hpPercentAttack = new OBDEZA.MFloatParam[hpPercentAttack.Length];
			for (int i = 0; i < _hpPercentAttack.Length; i++)
			{
				_hpPercentAttack[i] = new OBDEZA.MFloatParam();
				_hpPercentAttack[i].Value = hpPercentAttack[i];
			}
		}

		_iconIndex = iconIndex;
	}

	// Called when activated..
	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(_iconIndex);

        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

		if (_willResetIfPlayerDied)
		{
			SkillInstance.gameOverEvent += RetrySuccessFunc;
			SkillInstance.retrySuccessEvent += RetrySuccessFunc;
		}

		if (_hpPercentAttack != null)
		{
			SkillInstance.alterToPlayerDamage0Event += AlterToPlayerDamage0Func;
		}

		InitEffect();
	}

	// Called when deactivated..
	protected override void _DeActivate()
	{
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
		SkillInstance.gameOverEvent -= RetrySuccessFunc;

		SkillInstance.alterToPlayerDamage0Event -= AlterToPlayerDamage0Func;

		DeActivateEffect();
	}

	// Retry..
	void RetrySuccessFunc()
	{
		if (_willResetIfPlayerDied)
		{
			numTimeEnemyAttacked = 0;
			SetFieldAnimateSpeedAndAlpha();
		}
	}

	void InitEffect()
	{
		fieldEffectGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

		fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();

		fieldAnimate.ChangeColor();

		fieldEffectGO.transform.Translate(0, 0, 1);
		fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;

		SetFieldAnimateSpeedAndAlpha();
	}

	void DeActivateEffect()
	{
		if (fieldAnimate == null)
		{
			return;
		}
		fieldAnimate.mode = 2;
		if (fieldAnimate.powerFiled_PS == null)
		{
			return;
		}
		fieldAnimate.powerFiled_PS.Stop();
	}

	void EndWholeRoundFunc()
	{
		// The increment is gated on a count of 1 or less, so the count goes 0, 1, 2 and stays
		// there. After that isAttackedThisRound stays true, and nothing else reads it.
		if (isAttackedThisRound && numTimeEnemyAttacked <= 1)
		{
			numTimeEnemyAttacked++;
			isAttackedThisRound = false;
		}

		Labyrinth.CalculateDisplayKiller();

		if (_enemyInstance.mData.mCurrentHP <= 0)
		{
			DeActivate();
		}
		else
		{
			SetFieldAnimateSpeedAndAlpha();
		}
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		if (enemyInstance != _enemyInstance)
		{
			return;
		}

		if (enemyStillPerformAttack)
		{
			isAttackedThisRound = true;

			// Chained extra attacks happen while the count is 0 or 1. This is the reverse of the
			// 5-or-more gate in the escalating attributes.
			if (_isWillMultiAttack && numTimeEnemyAttacked <= 1)
			{
				if (additionalSeparateTimeAfterAttack < 0.2f)
				{
					additionalSeparateTimeAfterAttack = 0.2f;
				}

				CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
			}
		}
	}

	IEnumerator StartAdditionalEnemyAttack()
	{
		yield return new WaitForSeconds(0.2f);

		if (!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack) && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
		{
			Labyrinth.instance.EnemyStartAttack(_enemyInstance);
		}
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		// The count changes only at round end, so every hit from this enemy before its first
		// counted round is ×20, chained extra hits included. For example, 150 becomes 3000.
		if (numTimeEnemyAttacked < 1)
		{
			if (enemyInstance == _enemyInstance)
			{
				// Damage x20..
				damage *= 20;
			}
		}
	}

	void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, ref int ignoreReduceDamage, ref bool ignoreIncreaseDamage, ref bool ignoreSideEffect, bool isTesting)
	{
		if (enemyInstance == _enemyInstance && _hpPercentAttack != null)
		{
			ignoreIncreaseDamage = true;
		}
	}


	// Save and Load..

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = numTimeEnemyAttacked;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray == null) return;

		numTimeEnemyAttacked = saveArray[0];

		SetFieldAnimateSpeedAndAlpha();
	}

	void SetFieldAnimateSpeedAndAlpha()
	{
		float percent;
		if (_hpPercentAttack != null && _hpPercentAttack.Length > 0)
		{
			// + 1, Because max attack time = _hpPercentAttack.Length..
			percent = (numTimeEnemyAttacked + 1) /(float)_hpPercentAttack.Length;
		}
		else
		{
			// Without a table the effect tops out at percent 0.4, because the count never goes
			// above 2.
			percent = numTimeEnemyAttacked / 5f;
		}

		if (percent > 1)
		{
			percent = 1;
		}

		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);
	}
}
