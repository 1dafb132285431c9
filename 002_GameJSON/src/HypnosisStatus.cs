/*
 * Enemy status in two phases. In the first phase it plays a sound, shows a stun effect, marks the
 * enemy with haveFreezeStatus and calls AddRoundNonRepeat(false) on it every enemy round; if
 * enabled, any positive damage to this enemy ends the phase at once. When turns run out or the
 * enemy is woken, DeActivate removes the effect and the flag, and partialDeactivated keeps the
 * status alive until an attack is seen.
 */
using System;
using UnityEngine;

public class HypnosisStatus : EnemyStatus
{
	private EnemyInstance _enemyInstance;
	private bool partialDeactivated;
	private GameObject HypnosisEffect;
	private bool isAttack;
	private bool _willWakeUpWhenAttacked;
	private bool _useEffect;
	public HypnosisStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, bool willWakeUpWhenAttacked, bool useEffect)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_willWakeUpWhenAttacked = willWakeUpWhenAttacked;
		_useEffect = useEffect;
	}
	/// <summary>
	/// Reads the values Save writes after its leading 18; _useEffect is not stored and keeps its
	/// default false.
	/// </summary>
	public HypnosisStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		partialDeactivated = ((saveArray[saveArrayCounter++] != 0) ? true : false);
		isAttack = ((saveArray[saveArrayCounter++] != 0) ? true : false);
		_willWakeUpWhenAttacked = ((saveArray[saveArrayCounter++] != 0) ? true : false);
	}
	public override void Activate(EnemyInstance enemyInstance)
	{
		grouping = new int[1] { 2 };
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON019;
		// When loaded in the second phase, the sound, effect and wake-up hook are not recreated,
		// but the attack watcher is still hooked and haveFreezeStatus is still set.
		if (!partialDeactivated)
		{
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze));
			if (_willWakeUpWhenAttacked)
			{
				SkillInstance.getHurtDamage2Event = (VoidDelegateGetHurt2)Delegate.Combine(SkillInstance.getHurtDamage2Event, new VoidDelegateGetHurt2(WakeUp));
			}
			HypnosisEffect = UnityEngine.Object.Instantiate(Resources.Load("SkillEffect/StunEffectGroup"), GUILib.cameraPosToGUICameraPos(enemyInstance.effectPos) + new Vector3(0f, (float)_enemyInstance.height / 6f, 0f), Quaternion.identity) as GameObject;
			HypnosisEffect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		}
		SkillInstance.performEnemyAttackEvent = (VoidDelegate)Delegate.Combine(SkillInstance.performEnemyAttackEvent, new VoidDelegate(PerformEnemyFunc));
		_enemyInstance.haveFreezeStatus = true;
	}
	private void PerformEnemyFunc()
	{
		// Records an attack when the enemy's ready count is 1; this only matters once the first
		// phase is over.
		if (_enemyInstance.mData.mReadyRound == 1)
		{
			isAttack = true;
		}
	}
	/// <summary>
	/// Counts down at every end round. It returns true only after the first phase is over and an
	/// attack was seen. It ends the first phase when turnLeft reaches 0, e.g. 2 turns end it at the
	/// second end round.
	/// </summary>
	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		turnLeft--;
		if (partialDeactivated && isAttack)
		{
			return true;
		}
		if (turnLeft <= 0 && !partialDeactivated)
		{
			DeActivate();
			partialDeactivated = true;
		}
		return false;
	}
	public void WakeUp(EnemyInstance enemyInstance, float damage, int element)
	{
		// Only positive damage to this status's own enemy wakes it; outside a puzzle round the
		// enemy's status round count for this id is also reset.
		if (_enemyInstance == enemyInstance && damage > 0f)
		{
			turnLeft = 0;
			if (!Puzzle.duringPuzzleRound)
			{
				_enemyInstance.ResetStatusRoundNum(id);
			}
			DeActivate();
			partialDeactivated = true;
		}
	}
	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
		if (!partialDeactivated)
		{
			enemyInstance.AddRoundNonRepeat(false);
		}
	}
	public override void DeActivate()
	{
		// Removing a new delegate for the same method and target drops the one added in Activate,
		// because delegates compare equal by target and method.
		SkillInstance.getHurtDamage2Event = (VoidDelegateGetHurt2)Delegate.Remove(SkillInstance.getHurtDamage2Event, new VoidDelegateGetHurt2(WakeUp));
		UnityEngine.Object.Destroy(HypnosisEffect);
		_enemyInstance.haveFreezeStatus = false;
	}
	public override EnemyStatus New()
	{
		return new HypnosisStatus(_playerMonsterInstance, turnLeft, id, _willWakeUpWhenAttacked, _useEffect);
	}
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 18;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = (partialDeactivated ? 1 : 0);
		saveArray[saveArrayCounter++] = (isAttack ? 1 : 0);
		saveArray[saveArrayCounter++] = (_willWakeUpWhenAttacked ? 1 : 0);
	}
}
