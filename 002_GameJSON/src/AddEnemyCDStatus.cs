/*
 * Pushes one enemy's ready countdown back by a set number of rounds, then stays attached until
 * that enemy's next separated attack. turnLeft is set very large so the turn count never ends it;
 * instead SeparateEnemyAttackFunc sets canDeactivate, and FunctionCalledEachEndRound then reports
 * the status as finished.
 */
using UnityEngine;

public class AddEnemyCDStatus : EnemyStatus 
{
	private EnemyInstance _enemyInstance;
	private bool partialDeactivated = false;

	private bool isRestoring = false;
	private bool canDeactivate = false;

	private int _addRound;

	public AddEnemyCDStatus(PlayerMonsterInstance playerMonsterInstance, int id, int addRound){
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = 9999999;
		this.id = id;
		_addRound = addRound;
	}
	
	public AddEnemyCDStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// A restored status skips the countdown change in Activate and only re-subscribes, so the
		// added rounds are applied only by a freshly created status.
		isRestoring = true;
		turnLeft = 99999999;
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		id = saveArray[saveArrayCounter++];
		_addRound = saveArray[saveArrayCounter++];
	}

	public override void Activate (EnemyInstance enemyInstance)
	{
		grouping = new int[]{GroupingIndex.ENEMY_CD_CHANGE};
		_enemyInstance = enemyInstance;
		iconIndex = IconIndex.ICON002;
		if(!isRestoring){
			// Example: a countdown of 2 with _addRound 1 becomes 3.
			enemyInstance.mData.mReadyRound += _addRound;
			enemyInstance.UpdateRoundDisplay();
		}
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
	}

	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		if(canDeactivate)
			return true;
		else
			return false;
	}
	
	
	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if(enemyInstance == _enemyInstance){
			// Unsubscribing while the event is being raised is allowed, because the delegate
			// already being invoked does not change; the handler detaches after the first matching
			// enemy.
			SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
			canDeactivate = true;
		}
		
	}
	
	public override EnemyStatus New ()
	{
		return new AddEnemyCDStatus(_playerMonsterInstance, id, _addRound);
	}

	
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int)StatusEnum.ADD_ENEMY_CD_CHANGE;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _addRound;
	}
}
