/*
 * While on, raises one element's share of gem drops by registering a drop-chance change with
 * Puzzle, and can make damage to the player ignore reduction. The drop table is copied when the
 * change is applied, and the copy is put back when it is removed.
 */
using UnityEngine;
using OBDEZA;

public class IncreaseDropChance_OnOff : OnOffActiveSkill {
	readonly bool _isIgnoreReduceDamage;
	readonly int _id;
	readonly int _element;
	readonly IconIndex _iconIndex;
	
	ChangeDropChanceObject _changeDropChanceObject;
	int _addDropPercent;
	int[] _oriChanceArray;

	public IncreaseDropChance_OnOff(int id,IconIndex iconIndex,int element, int targetDropPercent, bool isIgnoreReduceDamage=true)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		
		_id=id;
		_element=element;
		_isIgnoreReduceDamage=isIgnoreReduceDamage;
		// Stored as an offset from 100: a target of 150 adds 50, a target of 100 adds 0, and a
		// target below 100 gives a negative value.
		_addDropPercent=targetDropPercent-100;

		onOffASGroup=OnOffASGroup.IncreaseDropChance;
		
		onIconIndex = iconIndex;
		activeSkillType = 1;
	}

	#region ON/OFF skill
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		if (_isIgnoreReduceDamage) {
			SkillInstance.alterToPlayerDamage0Event+=AlterToPlayerDamage0Func;
			// Recalculated after the subscription changes so that the displayed value follows the
			// new damage rule.
			Labyrinth.CalculateDisplayKiller();
		}
		
		_changeDropChanceObject = Puzzle.ActivateChangeDropChanceSkill(ActivateChance,DeActivateChance
			, -1);
	}

	protected override void ActivateToOff() {
		if (_isIgnoreReduceDamage) {
			SkillInstance.alterToPlayerDamage0Event-=AlterToPlayerDamage0Func;
			Labyrinth.CalculateDisplayKiller();
		}

		Puzzle.DeActivateChangeDropChanceSkill(_changeDropChanceObject);
	}
	
	#endregion
	
	#region ignore reduce damage
	void AlterToPlayerDamage0Func(ref float damage, EnemyInstance enemyInstance,
		int element, bool directAttack,  ref int ignoreReduceDamage, 
		ref bool ignoreIncreaseDamage,ref bool ignoreSideEffect,bool isTesting)
	{
		// Set to 2 on every call while subscribed, whatever the enemy, element or attack kind.
		ignoreReduceDamage = 2;
	}
	#endregion
	
	#region drop chance
	void ActivateChance(ref int[] dropChance,int col){
		_oriChanceArray = (int[]) dropChance.Clone();
		
		dropChance = Puzzle.AddDropChanceToElement(dropChance,_addDropPercent,_element);
	}

	/// <summary>
	/// Puts back the copy taken in ActivateChance.
	/// </summary>
	void DeActivateChance(ref int[] dropChance,int col){
		dropChance = (int[]) _oriChanceArray.Clone();
	}
	#endregion

}
