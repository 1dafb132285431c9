/*
 * Wraps another enemy attribute so it stays active for a limited number of whole rounds,
 * optionally starting after a delay and optionally ending once its enemy attacks. Activation sets
 * a countdown, subscribes to the end-of-round event and starts the inner attribute at once when
 * there is no delay. Each round in which the puzzle was moved lowers the countdown, starts the
 * delayed inner attribute when due, and force-deactivates it at zero. Save writes a size slot, the
 * inner data, then turnLeft, delayTurn and the countdown, which Load reads back from the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TimeLimitEnemyAttributeEA : NewEnemyAttribute
{
	EnemyAttribute _enemyAttribute;
	IconIndex _iconIndex;

	int _curruntTurn;
	int _turnLeft;
	int _delayTurn;

	bool _isDelayByEnemyAttack;
	public bool isBeforeAttack = false;
	public bool _isDeactiveAfterAttack = false;

	public TimeLimitEnemyAttributeEA(EnemyAttribute enemyAttributes, IconIndex iconIndex = IconIndex.NONE, int turnLeft = 1, bool isDelayByEnemyAttack = false, bool isBeforeAttack = false, int delayTurn = 0, bool isDeactiveAfterAttack = false)
	{
		_enemyAttribute = enemyAttributes;
		_iconIndex = iconIndex;
		_delayTurn = delayTurn;
		_isDelayByEnemyAttack = isDelayByEnemyAttack;
		this.isBeforeAttack = isBeforeAttack;

		_turnLeft = turnLeft;
		_isDeactiveAfterAttack = isDeactiveAfterAttack;
	}


	public override bool CanFreezeSkill()
	{
		return _enemyAttribute.CanFreezeSkill();
	}
	
	public override void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
	{
		_enemyAttribute.FreezeSkillActivate(specificMonsters);
	}
	
	
	public override void GetEnemeyWithSpecificAttribute(EnemyAttributeType enemeyAttributeType, ref EnemyAttribute[] enemyAttribute, ref int[] enemyInstanceIndex, ref int counter)
	{
		if (_enemyAttribute == null)
			return;
		_enemyAttribute.GetEnemeyWithSpecificAttribute(enemeyAttributeType, ref enemyAttribute, ref enemyInstanceIndex, ref counter);
	}

	public void SetCurruntTurn(int curruntTurn)
	{
		_curruntTurn = curruntTurn;
	}

	public EnemyAttribute GetEnemyAttribute()
	{
		return _enemyAttribute;
	}
	protected override void _Activate()
	{
		if (_iconIndex != IconIndex.NONE)
		{
			_enemyInstance.DisplayBossIcon(_iconIndex);
		}

		// While a save is being restored the countdown comes from Load instead, so it is only
		// recomputed on a fresh start or when useNewEnemy is set.
		if (RestoreGameplay.isRestoring == false || RestoreGameplay.useNewEnemy == true)
		{
			if (_isDelayByEnemyAttack == true)
			{
				// For example, turnLeft 2 with mReadyRound 3 gives a countdown of 5.
				_turnLeft += _enemyInstance.mData.mReadyRound;
			}
			
			_curruntTurn = _turnLeft;
		}
		
		if (_curruntTurn > 0)
			SkillInstance.endWholeRoundEvent += EndWholeRound;
		if (_delayTurn == 0 && _curruntTurn > 0)
		{
			_enemyAttribute.Activate(_enemyInstance);
		}

		if (_isDeactiveAfterAttack)
		{
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		}

	}

	protected override void _DeActivate()
	{
		_curruntTurn = 0;
		_enemyAttribute.ForceDeActivate();
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
	}

	public override void ForceDeActivate()
	{
		_DeActivate();
	}

	void EndWholeRound()
	{
		if (Puzzle.protectedData.haveMoved == false)
			return;
		_curruntTurn -= 1;

		// The delayed start fires when the rounds elapsed equal delayTurn: with turnLeft 5 and
		// delayTurn 2, the countdown goes 4 (2+4≠5), then 3 (2+3=5), so it starts.
		if (_curruntTurn > 0 && _delayTurn + _curruntTurn == _turnLeft)
		{
			CoroutineControl.instance.StartCoroutine (DelayActive ());
		}

		if (_curruntTurn <= 0)
		{
			_enemyAttribute.ForceDeActivate();
			SkillInstance.endWholeRoundEvent -= EndWholeRound;
		}
	}

	IEnumerator DelayActive()
	{
		yield return new WaitForSeconds (0.0f);
		// useNewEnemy is raised only around the inner Activate call, and the game is saved
		// afterwards.
		RestoreGameplay.useNewEnemy = true;
		_enemyAttribute.Activate(_enemyInstance);
		RestoreGameplay.useNewEnemy = false;
		RestoreGameplay.SaveGame (false);
	}

	public void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		if (enemyInstance == _enemyInstance)
		{
			// Only the countdown is cleared here; the next counted round takes it below zero, and
			// EndWholeRound then force-deactivates the inner attribute and unsubscribes.
			_curruntTurn = 0;
			SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		}
	}
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The reserved slot is filled last with the count of ints after it; for example, inner
		// data of 4 ints plus 3 gives 7.
		int sizeSaveIndex = saveArrayCounter;
		saveArray[saveArrayCounter++] = 0;
		_enemyAttribute.Save(saveArray, ref saveArrayCounter);
		saveArray[saveArrayCounter++] = _turnLeft;
		saveArray[saveArrayCounter++] = _delayTurn;
		saveArray[saveArrayCounter++] = _curruntTurn;
		saveArray[sizeSaveIndex] = saveArrayCounter - sizeSaveIndex - 1;
	}
	
	public override void Load(int[] saveArray)
	{
		if (saveArray == null)
			return;
		var sl = saveArray.ToList();
		_curruntTurn = sl[saveArray.Length - 1];
		_delayTurn = sl[saveArray.Length - 2];
		_turnLeft = sl[saveArray.Length - 3];
		sl.RemoveAt(sl.Count - 1);
		sl.RemoveAt(sl.Count - 1);
		sl.RemoveAt(sl.Count - 1);
		
		if (_curruntTurn > 0)
		{
			SkillInstance.endWholeRoundEvent += EndWholeRound;
			// On reload the inner attribute is activated only if its delay has already passed,
			// that is when delayTurn plus the countdown is at most turnLeft.
			if (_delayTurn == 0 || _delayTurn + _curruntTurn <= _turnLeft)
			{
				_enemyAttribute.Activate(_enemyInstance);
			}
			
			// Removing the leading size slot leaves only the inner attribute's own data.
			sl.RemoveAt(0);
			_enemyAttribute.Load(sl.ToArray());
		}
	}
}
