/*
 * Skills that push back enemies' attack countdown. AddEnemyCDImmediate adds its round count
 * straight to every battle-zone enemy's mReadyRound, then saves the game. AddEnemyCDbyElement
 * instead runs a short coroutine that attaches an AddEnemyCDbyElementStatus to each enemy whose
 * element is in its list. That status adds the delay once, when it is activated. It then waits on
 * the separate-enemy-attack event until its own enemy has attacked, and from then on reports at
 * round end that it may be removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AddEnemyCDImmediate : ActiveSkill
{
	int _round;

	public AddEnemyCDImmediate(int round){
		_round = round;
	}
		

	public override void Activate(PlayerMonsterInstance playerMonster){


		for(int i=0;i<Labyrinth.BattleZoneEnemy.Count;i++){
			// Example: an enemy with mReadyRound 2 and _round 3 ends at 5.
			Labyrinth.BattleZoneEnemy [i].mData.mReadyRound += _round;
			Labyrinth.BattleZoneEnemy [i].UpdateRoundDisplay ();
		}
		// Persists state only after every enemy in the zone has been changed and redrawn.
		RestoreGameplay.SaveGame (false);
	}

}




public class AddEnemyCDbyElement:EnemyStatusActiveSkill{
	
	int _round;
	int[] _element;

	public AddEnemyCDbyElement(int round,int[] element,int id){
		_round	    = round;
		_element    = element;
		// Tags this skill with the same grouping the status sets in its own Activate.
		_grouping   = new int[]{ (int)SkillGrouping.INVALIDATE_TIME_COUNTER_BY_ROUND_OF_ENEMIES };
		this._id        = id;
	}

	public override void Activate(PlayerMonsterInstance playerMonster){
		// The work runs as a coroutine on ActiveSkillControl.instance, so Activate returns before
		// any status is added.
		ActiveSkillControl.instance.StartCoroutine (_DisplayClock (playerMonster));
	}

	IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster){
		// GUI buttons stay disabled through the 0.1 s wait and the loop, and are enabled again at
		// the end.
		GUILibObject.DisableGUIButton ();

		yield return new WaitForSeconds (0.1f);

		GUILibObject.currentGUILayer = -10;
		for(int i=0;i<Labyrinth.BattleZoneEnemy.Count;i++){
			for(int j=0;j<_element.Length;j++){
				// Each match adds its own status, so an element listed twice in _element gives a
				// matching enemy two statuses.
				if(_element[j] == Labyrinth.BattleZoneEnemy[i].mData.mElement){
					EnemyStatus.AddToSingle(Labyrinth.BattleZoneEnemy[i],new AddEnemyCDbyElementStatus(playerMonster,_round,_id));
				}
			}
		}
		GUILibObject.EnableGUIButton ();
	}

}






public class AddEnemyCDbyElementStatus : EnemyStatus
{

    /// <summary>
    /// The enemy this status was activated on; the attack event is compared against it.
    /// </summary>
    EnemyInstance _enemyInstance;

    int _round;

	bool partialDeactivated = false;
	bool isRestoring  =false;

	bool canDeactivate = false;

    public AddEnemyCDbyElementStatus(PlayerMonsterInstance playerMonsterInstance, int round,int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        _round           = round;
        // With this very large turnLeft, the end of the status is driven by canDeactivate through
        // FunctionCalledEachEndRound.
        turnLeft         = 9999999;
		this.id              = id;
    }


	/// <summary>
	/// Reads the values Save writes after its type tag, in the same order: player index, id, round.
	/// </summary>
	public AddEnemyCDbyElementStatus(int[] saveArray,ref int saveArrayCounter){
		isRestoring   = true;

		turnLeft      = 99999999;

		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		id             = saveArray[saveArrayCounter++];
		_round            = saveArray[saveArrayCounter++];
	}


    public override void Activate(EnemyInstance enemyInstance)
    {
        grouping = new int[] {  (int)SkillGrouping.INVALIDATE_TIME_COUNTER_BY_ROUND_OF_ENEMIES };
        _enemyInstance = enemyInstance;
        iconIndex = IconIndex.ICON002;

		// A status rebuilt from a save does not add _round again; only the first activation
		// changes mReadyRound.
		if(!isRestoring){
			enemyInstance.mData.mReadyRound += _round;
			enemyInstance.UpdateRoundDisplay();
		}



		SkillInstance.separateEnemyAttackEvent += this.SeparateEnemyAttackFunc;


    }

	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance){
		// True only once SeparateEnemyAttackFunc has seen this status's own enemy attack.
		if(canDeactivate)
			return true;
		else
			return false;
	}

	void SeparateEnemyAttackFunc(EnemyInstance enemyInstance,ref bool enemyStillPerformAttack,ref float additionalSeparateTime,ref float overrideDamage,ref float additionalTimeBeforeAttack )
	{

		// The event fires for every enemy, so only a match with _enemyInstance unhooks the handler
		// and allows removal.
		if(enemyInstance == _enemyInstance){
			SkillInstance.separateEnemyAttackEvent -= this.SeparateEnemyAttackFunc;
			canDeactivate = true;
		}


	}



    public override EnemyStatus New()
    {

        return new AddEnemyCDStatus(_playerMonsterInstance, id, _round);
    }

	public override void Save (int[] saveArray,ref int saveArrayCounter)
	{
		// Layout: type tag, player index, id, round.
		saveArray [saveArrayCounter++] = (int)EnemyStatus.EnemyStatusName.ADD_ENEMY_COOLDOWN_BY_ELEMENT_STATUS;

		saveArray [saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray [saveArrayCounter++] = id;
		saveArray [saveArrayCounter++] = _round;

	}


}
