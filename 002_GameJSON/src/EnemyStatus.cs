using System.Collections;
using UnityEngine;

/// <summary>
/// A status put on an enemy by a skill (poison, freeze, delayed attack ...). Activate(enemy) puts
/// the effect on that enemy, DeActivate takes it off; FunctionCalledEachEndRound reports (true)
/// when the status has ended. New() gives a fresh copy with the same settings, so AddToAll can give
/// every enemy its own. Save writes the status for a restored battle.
/// </summary>
public class EnemyStatus
{
	/// <summary>Save tags of the statuses that write their kind from this enum.</summary>
	public enum EnemyStatusName
	{
		ADD_ENEMY_COOLDOWN_BY_ELEMENT_STATUS = 2001,
	}

	public int id;
	public int turnLeft;
	public int[] grouping;
	public IconIndex iconIndex;
	public PlayerMonsterInstance _playerMonsterInstance;
	/// <summary>The enemy the status was put on.</summary>
	public EnemyInstance _defaultEnemyInstance;

	public virtual EnemyStatus New()
	{
		return (EnemyStatus)MemberwiseClone();
	}

	public virtual void Activate(EnemyInstance enemyInstance)
	{
		_defaultEnemyInstance = enemyInstance;
	}

	/// <summary>Second stage of activation, run after every enemy got the status.</summary>
	public virtual void Activate2(EnemyInstance enemyInstance)
	{
	}

	public virtual void DeActivate()
	{
	}

	/// <summary>One whole round passed: a turn is counted down; true when the status ended.</summary>
	public virtual bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		turnLeft--;
		if (turnLeft <= 0)
		{
			DeActivate();
			return true;
		}
		return false;
	}

	public virtual void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
	{
	}

	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	/// <summary>Puts the status on one enemy, with the effect shown at the enemy (if given).</summary>
	public static void AddToSingle(EnemyInstance enemyInstance, EnemyStatus status, GameObject effectPrefab = null)
	{
		if (enemyInstance == null || status == null)
		{
			return;
		}
		status._defaultEnemyInstance = enemyInstance;
		CoroutineControl.instance.StartCoroutine(enemyInstance.DelayAddStatus(status));
		ShowEffect(enemyInstance, effectPrefab);
	}

	/// <summary>Gives every living enemy of the battle zone its own copy of the status.</summary>
	public static void AddToAll(EnemyStatus status, GameObject effectPrefab = null)
	{
		if (status == null)
		{
			return;
		}
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy != null && !enemy.isDead)
			{
				AddToSingle(enemy, status.New(), effectPrefab);
			}
		}
	}

	/// <summary>As AddToAll, one enemy after another with the delay between them.</summary>
	public static IEnumerator AddToAll(float delay, EnemyStatus status, GameObject effectPrefab = null)
	{
		if (status == null)
		{
			yield break;
		}
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance enemy = Labyrinth.BattleZoneEnemy[i];
			if (enemy != null && !enemy.isDead)
			{
				AddToSingle(enemy, status.New(), effectPrefab);
				yield return new WaitForSeconds(delay);
			}
		}
	}

	private static void ShowEffect(EnemyInstance enemyInstance, GameObject effectPrefab)
	{
		if (effectPrefab == null)
		{
			return;
		}
		GameObject effect = (GameObject)Object.Instantiate(effectPrefab, enemyInstance.effectPos, Quaternion.identity);
		effect.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
	}
}
