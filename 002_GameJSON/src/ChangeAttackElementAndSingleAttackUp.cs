/*
 * Player status skill that gives every player monster an extra attack of a chosen element for a
 * number of turns. The skill only adds a ChangeAttackElementAndSingleAttackUpStatus. On
 * activation, the status marks haveExtraAttack with itself as owner and appends an ExtraAttackData
 * of that element to each monster. Unless _canAllAttack is set, each player attack strips the
 * extra attack from monsters that are already at full charge, always attack fully, or have aim
 * power at or below 0.1. DeActivate unhooks the events and removes entries that are still owned by
 * this status. Save and the restore constructor share one field order, storing the damage percent
 * as whole hundredths.
 */
using UnityEngine;
using System.Collections;


public class ChangeAttackElementAndSingleAttackUp:PlayerStatusActiveSkill{

	float _damagePercent;
	int   _element;
	bool _canAllAttack;


	/// <summary>
	/// canAllAttack defaults to false, which enables the early stripping in
	/// PerformPlayerAttackFunc.
	/// </summary>
	public ChangeAttackElementAndSingleAttackUp(int numOfTurn, int element, float damagePercent, int id,bool canAllAttack=false){
		_grouping       = new int[]{(int)SkillGrouping.CHANGE_PLAYER_SINGLE_ATTACK};
		_element        = element;
		_damagePercent  = damagePercent;
		_id             = id;
		_numOfTurn      = numOfTurn;
		_canAllAttack   = canAllAttack;
	}

	public override void Activate(PlayerMonsterInstance playerMonster){
		SkillInstance.lab.AddStatus(new ChangeAttackElementAndSingleAttackUpStatus(playerMonster,_numOfTurn,_element,_damagePercent,_id,_canAllAttack));
	}


}



public class ChangeAttackElementAndSingleAttackUpStatus : PlayerStatus
{
	int _comboCount;
	float _damagePercent;
	int   _element;
	bool _canAllAttack;


	public ChangeAttackElementAndSingleAttackUpStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int element, float damagePercent, int id,bool canAllAttack)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft    = numOfTurn;
		_element    = element;
		_damagePercent = damagePercent;
		this.id     = id;
		_canAllAttack = canAllAttack;
	}


	public ChangeAttackElementAndSingleAttackUpStatus(int[] saveArray,ref int saveArrayCounter){
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft    = saveArray[saveArrayCounter++];
		this.id     = saveArray[saveArrayCounter++];
		this._element = saveArray[saveArrayCounter++];
		// The saved value holds hundredths, so 25 becomes 0.25.
		this._damagePercent = saveArray[saveArrayCounter++]/100.0f;
		// Only a stored 1 gives true; any other value gives false.
		this._canAllAttack = saveArray[saveArrayCounter++] == 1 ? true:false;
	}


	public override void Activate()
	{
		iconIndex = IconIndex.ICON115;
		grouping = new int[]{ (int)SkillGrouping.CHANGE_PLAYER_SINGLE_ATTACK }; ;

		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++){
			// Passes this status as owner, so SetFalse(this) in DeActivate and
			// PerformPlayerAttackFunc can tell whether the flag was set by it.
			Labyrinth.LevelPlayerMonster [i].haveExtraAttack.SetTrue (this);
			Labyrinth.LevelPlayerMonster [i].extraAttackElement.Add (new ExtraAttackData (_element, 1f,true,false,-1));
		}


		// Hooks into each player attack so the extra attack can be withdrawn per monster before
		// DeActivate.
		SkillInstance.performPlayerAttackEvent += this.PerformPlayerAttackFunc;
		SkillInstance.performEnemyAttackEvent += this.performEnemyAttackFunc;
	}


	public override void DeActivate(){


		SkillInstance.performPlayerAttackEvent -= this.PerformPlayerAttackFunc;
		SkillInstance.performEnemyAttackEvent -= this.performEnemyAttackFunc;

		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++){
			// The entry is removed only when SetFalse(this) returns true, the same guard
			// PerformPlayerAttackFunc uses. The removal builds a new ExtraAttackData with the
			// arguments used in Activate.
			if(Labyrinth.LevelPlayerMonster [i].haveExtraAttack.SetFalse (this)){
				Labyrinth.LevelPlayerMonster [i].extraAttackElement.Remove (new ExtraAttackData (_element, 1f,true,false,-1));
			}
		}


	}

	void PerformPlayerAttackFunc(){

		// With _canAllAttack set, every monster keeps the extra attack until DeActivate.
		if(_canAllAttack)
			return;
		
		for(int i=0;i<Labyrinth.LevelPlayerMonster.Count;i++){
			// A monster qualifies if its element has a real full charge (not a virtual one), if it
			// always attacks fully, or if its aim power is at most 0.1.
			if((Labyrinth.protectedData.fullCharge[Labyrinth.LevelPlayerMonster[i].mData.mElement]
				&& !Labyrinth.protectedData.isVirtualFullCharge[Labyrinth.LevelPlayerMonster[i].mData.mElement] )
				|| Labyrinth.LevelPlayerMonster [i].isAlwaysFullAttack
				|| Labyrinth.LevelPlayerMonster [i].mData.mAimPower <= 0.1f){

				if(Labyrinth.LevelPlayerMonster [i].haveExtraAttack.SetFalse (this)){
					Labyrinth.LevelPlayerMonster [i].extraAttackElement.Remove (new ExtraAttackData (_element, 1f,true,false,-1));
				}
			}
		}
	}

	IEnumerator AfterAttack(){
		yield return new WaitForSeconds (2f);
	}

	void performEnemyAttackFunc(){
	}
	public override void Save (int[] saveArray,ref int saveArrayCounter)
	{
		saveArray [saveArrayCounter++] = (int)PlayerStatus.PlayerStatusName.CHANGE_ATTACK_ELEMENT_AND_SINGLE_ATTACK_UP_STATUS;

		saveArray [saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray [saveArrayCounter++] = turnLeft;
		saveArray [saveArrayCounter++] = id;
		saveArray [saveArrayCounter++] = _element;
		// The multiply then cast truncates, so 1.234 is saved as 123 and restored as 1.23.
		saveArray [saveArrayCounter++] = (int)(_damagePercent*100);
		// Layout: type tag, player index, turnLeft, id, element, percent×100, flag.
		saveArray [saveArrayCounter++] = _canAllAttack ? 1:0;
	}
}
