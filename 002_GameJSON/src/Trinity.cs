/*
 * Links a boss enemy to every other enemy in the battle zone. On activation each other enemy
 * becomes a child that cannot die and gets a summon effect object, and if it is alive its matching
 * attribute from the constructor array is activated. Through the skill events, the boss gives up
 * its attack to revive dead children, a child's fatal hit plays its summon's exit stage, and
 * children are forced to die once the boss is dead or waiting to die. When no enemy has HP left or
 * the zone ends, all handlers are unsubscribed and the effect objects are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Trinity : EnemyAttribute
{
	EnemyInstance _enemyInstance;
	EnemyInstance[] _children;
	int childrenCounter;
	GameObject summon_Preb = Resources.Load("Summon") as GameObject;
	/// <summary>
	/// Index i in these arrays matches _children[i] and _enemyAttributes[i], following battle-zone
	/// order with the boss skipped.
	/// </summary>
	GameObject[] summon_GO = new GameObject[2];
	Summon[] summon_instance = new Summon [2];
	/// <summary>
	/// isHere[i] is true while child i's summon effect is shown, so the exit effect plays only once
	/// per appearance.
	/// </summary>
	bool[] isHere = new bool[2];
	EnemyAttribute[] _enemyAttributes;
	bool delaytime;
	bool enabled1Damage = true;
	public Trinity(EnemyAttribute[] enemyAttributes)
	{
		_enemyAttributes = enemyAttributes;
	}

	public override void ActivateForOther()
	{
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; ++i)
		{
			Labyrinth.BattleZoneEnemy[i].getMoney = true;
		}
	}
	public override void Activate(EnemyInstance enemyInstance)
	{
		enemyInstance.DisplayBossIcon(IconIndex.ICON089);
		_enemyInstance = enemyInstance;
		_enemyInstance.dieEvent += DieFunc;

		// Every enemy except the boss becomes a child, so three enemies in the zone give two
		// children.
		_children = new EnemyInstance[Labyrinth.BattleZoneEnemy.Count - 1];
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; ++i)
		{
			if(Labyrinth.BattleZoneEnemy[i] != _enemyInstance)
			{
				_children[childrenCounter] = Labyrinth.BattleZoneEnemy[i];
				_children[childrenCounter].cannotDie = true;
				_children[childrenCounter].getMoney = true;

				summon_GO[childrenCounter] = GameObject.Instantiate (summon_Preb, 
					Labyrinth.BattleZoneEnemy[i].shadowGO.transform.position,
					Quaternion.Euler(Labyrinth.BattleZoneEnemy[i].monsterFaceT.localEulerAngles));
				summon_GO [childrenCounter].transform.Translate (0, 0, -0.95f);
				summon_GO[childrenCounter].transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
				summon_instance [childrenCounter] = summon_GO [childrenCounter].GetComponent<Summon> ();

				isHere [childrenCounter] = true;

				CoroutineControl.instance.StartCoroutine (TurnOnEffect (childrenCounter));

				if(_children[childrenCounter].mData.mCurrentHP > 0)
				{
					_enemyAttributes[childrenCounter].Activate(_children[childrenCounter]);
				}
				childrenCounter++;
			}
		}

		SkillInstance.performPlayerAttackEvent += CheckChildDeadTime;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
		SkillInstance.separateEnemyAttackEvent += _theFunction2;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.endBattleZoneEvent += DeActivate;
	}

	IEnumerator TurnOnEffect(int i)
	{
		// Enabling waits for wait0 and is skipped if the child has died by then.
		yield return CoroutineControl.wait0;

		if(_children[i].isDead == false)
			summon_instance[i].enabled = true;

	}
	public override void DeActivate(ref bool skipEnd)
	{
		DeActivate ();
	}

	public void DeActivate(EnemyInstance enemyInstance = null)
	{
		SkillInstance.performPlayerAttackEvent -= CheckChildDeadTime;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
		SkillInstance.separateEnemyAttackEvent -= _theFunction2;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.endBattleZoneEvent -= DeActivate;


		CoroutineControl.instance.StartCoroutine (RemoveEffect ());
	}
	
	IEnumerator RemoveEffect()
	{
		yield return CoroutineControl.wait1;
		for (int i = 0; i < summon_GO.Length; i++) {
			Object.Destroy (summon_GO [i]);
		}
	}
	void CheckChildDeadTime()
	{
		// Before each player attack this records whether any non-boss enemy is still alive;
		// _theFunction2 then uses it to lengthen the revival delay.
		delaytime = false;

		for(int i=0;i<Labyrinth.BattleZoneEnemy.Count;i++)
		{
			if(Labyrinth.BattleZoneEnemy[i] != _enemyInstance)
			{
				if(Labyrinth.BattleZoneEnemy[i].isDead == false)
				{
					delaytime = true;
				}
			}
		}
	}

	void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if(enemyInstance == _enemyInstance)
		{
			if(_enemyInstance.mData.mCurrentHP - damage <= 0.01f || _enemyInstance.isInstantKill)
			{
				if (Labyrinth.CheckIfAllDeadExcept (_enemyInstance) && isTesting == false) {		
				}
			}
		}
		if(enemyInstance != _enemyInstance)
		{
			for(int i=0;i< _children.Length;i++)
			{
				// When a hit outside testing brings a living child to zero HP or below, its summon
				// switches to stage 3, and clearing isHere stops this from repeating.
				if (_children [i] != null &&_children [i].isDead == false && _children [i].mData.mCurrentHP - damage <= 0 &&
				    _children [i] == enemyInstance && isTesting == false) {

					if (summon_GO [i] != null && isHere[i] == true) {
						summon_instance [i].stage = 3;
						summon_instance [i].enabled = true;
						isHere [i] = false;
					}
				}
			}
		}	
		// Any damage event, to any enemy, schedules the end check one wait0 later.
		CoroutineControl.instance.StartCoroutine (CheckDeAtivate ());
	}


	void DieFunc(EnemyInstance enemyInstance)
	{
		if(_enemyInstance != enemyInstance)
			return;

		// Outside a puzzle round the children lose cannotDie, and dead ones are switched to
		// waiting-to-die before the death check runs.
		if (Puzzle.duringPuzzleRound == false) {
			foreach (EnemyInstance en in _children) {
				en.cannotDie = false;
				if (en.isDead || en.mData.mCurrentHP < 0) {
					en.isDead = false;
					en.waitingToDie = true;
				}
			}
			CoroutineControl.instance.StartCoroutine (Labyrinth.instance.checkIfHaveEnemyDieV2 (1.0f));
		}
		enabled1Damage = false;
		CheckEnemyDie ();

		CoroutineControl.instance.StartCoroutine (Labyrinth.instance.checkIfHaveEnemyDieV2 (1.0f));
	}

	IEnumerator CheckDeAtivate()
	{
		yield return CoroutineControl.wait0;

		bool allDie = false;

		for(int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			// allDie becomes true when any enemy still has HP, so DeActivate runs only when none
			// is alive.
			if (Labyrinth.BattleZoneEnemy[i].isDead == false && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0)
			{
				allDie = true;
			}
		}
		if (allDie == false)
		{
			DeActivate ();
		}
		

	}


	void CheckEnemyDie ()
	{
		// The children are marked waiting to die, and any HP they have left is zeroed and then
		// dealt back to them through Hurt.
		if (_enemyInstance.isDead || _enemyInstance.waitingToDie) {
			for (int i = 0; i < _children.Length; i++)
			{
				_children[i].waitingToDie = true;
				_children[i].cannotDie = false;
				_children[i].isDead = false;
				if(_children[i].isDead == false || _children[i].waitingToDie == false)
				{
					if(_children[i].mData.mCurrentHP > 0)
					{
						float tmpCurrentHP = _children[i].mData.mCurrentHP;
						_children[i].mData.mCurrentHP = 0;
						_children[i].Hurt(tmpCurrentHP,0, Labyrinth.LevelPlayerMonster [0], false, null, true, true, true, false, 8, true);
					}
				}
			}
		} 
	}

	void _theFunction2(EnemyInstance enemyInstance, ref bool canAttack, ref float additionalSeparateTime, ref float overrideDamage, ref float additionalTimeBeforeAttack)
	{
		if(enemyInstance != _enemyInstance)
			return;
		if (_enemyInstance.isDead || _enemyInstance.waitingToDie)
			return;

		// The boss skips its own attack whenever any non-boss enemy is dead, and instead revives
		// each dead child.
		bool _Summon = false;
		for(int i=0;i< Labyrinth.BattleZoneEnemy.Count;i++)
		{
			if(Labyrinth.BattleZoneEnemy[i].isDead == true)
			{
				if(Labyrinth.BattleZoneEnemy[i] != _enemyInstance)
				{
					_Summon = true;
					break;
				}
			}
		}

		if (_Summon) {
			canAttack = false;

			float delaytmp = 0.0f;


			// The separation time is raised to at least 0.41 s, or to 1.41 s when a child was
			// alive at the last player attack, in which case revival also waits 1.01 s.
			if (delaytime == true) {
				delaytmp = 1.0f + 0.01f;
				if (additionalSeparateTime < 0.41f + 1)
					additionalSeparateTime = 0.41f + 1;
			} else {
				if (additionalSeparateTime < 0.41f)
					additionalSeparateTime = 0.41f;
			}
			
			for (int j = 0; j < _children.Length; j++) {
				if (_children [j].isDead == true && _children [j] != _enemyInstance) {
					CoroutineControl.instance.StartCoroutine (SummonFromFunction2 (_children [j], j, delaytmp));
				}
			}
		}
		
		
		
	}
	
	IEnumerator SummonFromFunction2(EnemyInstance enemyInstance,int i , float time)
	{

		int index = System.Array.IndexOf(_children, enemyInstance);
		Labyrinth.blockEndWholeRoundCounter += 1;
		yield return new WaitForSeconds(time);
		// Plays summon stage 1, then after 0.3 s revives the child and reactivates its attribute
		// by the child's position in _children.
		summon_instance [i].stage = 1;
		summon_instance [i].enabled = true;
		isHere [i] = true;
		yield return new WaitForSeconds (0.3f);
		enemyInstance.RebirthFromTmpDie (true, false, false);
		_enemyAttributes [index].Activate (enemyInstance);
	}
	void EndWholeRoundFunc()
	{
		// At the end of a round that counted, the children are killed off if the boss has died.
		if (Puzzle.protectedData.haveMoved == true || RestoreGameplay.reduceEnemyRound) 
		{
			CheckEnemyDie ();
		}
	}
}
