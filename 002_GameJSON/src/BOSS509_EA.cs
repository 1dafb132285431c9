/*
 * Puts a boss into an enraged state the first time it is hurt. The state multiplies its attack and
 * defence by 20, shows a field effect, and adds one extra attack 0.2 seconds after each of its
 * attack turns. Before that, every hit after the first in the damage pass loses 19 times the
 * enemy's defence. The state counts down over rounds in which the player moved and is removed at
 * zero. Save and Load carry _roundLeft, so a restored game re-applies the state while rounds
 * remain.
 */
using System.Collections;
using UnityEngine;

public class BOSS509_EA : NewEnemyAttribute
{
	private readonly int _initRound;

	private const int _hitNum = 1;

	private int _predictHit;

	/// <summary>
	/// -100 marks the state as never triggered. Any other value, including 0 after expiry, stops
	/// FinishHurtEnemyFunc from triggering it again.
	/// </summary>
	private int _roundLeft = -100;

	private float rate = 1.2f;

	private float speed = 0.15f;

	private float alphaPercent = 90f / 256f;

	private float life = 2f;

	private float size = 20f;

	private bool _added;

	private GameObject fieldEffectGO;

	private FieldAnimation fieldAnimate;

	public BOSS509_EA(int initRound)
	{
		_initRound = initRound;
	}

	protected override void _Activate()
	{
		_predictHit = 0;
		_enemyInstance.DisplayBossIcon(IconIndex.ICON018);
		SkillInstance.finishHurtEnemyEvent += FinishHurtEnemyFunc;
		SkillInstance.alterToEnemyDamage00Event += AlterToEnemyDamage;
		_added = false;
	}

	protected override void _DeActivate()
	{
		SkillInstance.finishHurtEnemyEvent -= FinishHurtEnemyFunc;
		SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage;
		RemoveStatus();
		_added = false;
	}

	private void InitEffect()
	{
		fieldEffectGO = Object.Instantiate(Resources.Load("LittleHPMoreAttackEffect"), new Vector3(_enemyInstance.effectPos.x, SkillEffect.enemyFootY, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;
		// GetComponentsInChildren lists the root first, so index 1 is the first transform below
		// it, and that transform must carry FieldAnimation.
		fieldAnimate = fieldEffectGO.GetComponentsInChildren<Transform>()[1].GetComponent<FieldAnimation>();
		fieldAnimate.ChangeColor();
		fieldEffectGO.transform.Translate(0f, 0f, 1f);
		fieldEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		// With percent at 1, the values passed are speed 1.0, alpha 0.859375, rate 4.5, life 1 and
		// size 23.5.
		float percent = 1f;
		fieldAnimate.SetSpeedAndAlpha(speed + 0.85f * percent, alphaPercent + 0.5078125f * percent, rate + 3.3f * percent, life - percent, size + 3.5f * percent);
	}

	private void DeActivateEffect()
	{
		if (!(fieldAnimate == null))
		{
			fieldAnimate.mode = 2;
			if (!(fieldAnimate.powerFiled_PS == null))
			{
				fieldAnimate.powerFiled_PS.Stop();
			}
		}
	}

	private void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// _added becomes true when the state is applied and is reset only on deactivation, so this
		// reduction works only before the enraged state.
		if (_enemyInstance == enemyInstance && !_added && !isTesting)
		{
			_predictHit++;
			// The first hit passes untouched. From the second hit on, 19 × defence is subtracted,
			// so defence 10 takes 190 off.
			if (_predictHit > 1)
			{
				damage -= (float)_enemyInstance.mData.mDefence * 19f;
			}
		}
	}

	private void FinishHurtEnemyFunc(EnemyInstance enemyInstance)
	{
		if (_enemyInstance == enemyInstance && _roundLeft == -100)
		{
			_roundLeft = _initRound;
			AddStatus();
		}
	}

	private void AddStatus()
	{
		// At zero HP nothing is applied, yet _roundLeft is already set, so the state will not
		// trigger later.
		if (!(_enemyInstance.mData.mCurrentHP <= 0f))
		{
			InitEffect();
			_enemyInstance.mData.mDefenceManager.Multiply(20f, this);
			_enemyInstance.mData.mAttackManager.Multiply(20f, this);
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
			_added = true;
		}
	}

	private void RemoveStatus()
	{
		DeActivateEffect();
		_enemyInstance.mData.mDefenceManager.Remove(this);
		_enemyInstance.mData.mAttackManager.Remove(this);
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
	}

	private void EndWholeRoundFunc()
	{
		// Rounds in which the player made no move do not count down.
		if (!Puzzle.protectedData.haveMoved)
		{
			return;
		}
		_roundLeft--;
		if (_roundLeft <= 0)
		{
			RemoveStatus();
		}
	}

	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if (_enemyInstance == enemyInstance)
		{
			if (EnemyAttribute.HaveBlockedThisType(enemyAttributeType))
			{
				return;
			}
			// Adds the same 0.2 seconds that the coroutine waits before the extra attack.
			additionalSeparateTime += 0.2f;
			CoroutineControl.instance.StartCoroutine(StartAdditionalEnemyAttack());
		}
	}

	private IEnumerator StartAdditionalEnemyAttack()
	{
		for (int i = 0; i < 1; i++)
		{
			yield return new WaitForSeconds(0.2f);
			// Skips the extra attack if the enemy died, is dying or became hidden during the wait.
			if (!_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided)
			{
				Labyrinth.instance.EnemyStartAttack(_enemyInstance);
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes the entry count first, then the single value that Load reads back at index 0.
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = _roundLeft;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			_roundLeft = saveArray[0];
			// A value of 0 or -100 leaves the state off; only a positive count re-applies it.
			if (_roundLeft > 0)
			{
				AddStatus();
			}
		}
	}
}
