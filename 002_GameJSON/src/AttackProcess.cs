/*
 * Runs a delayed attack as a MagicBall. Each entry point stores the attack settings on inherited
 * fields and adds the object to Labyrinth.instance.attackProcessList. It then starts a coroutine
 * that waits out the delay, resolves the hit through an inherited end method and sets isEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackProcess : MagicBall {

	public bool isEnd = false;
	public MagicBall PlayerAttackProcess( float delayTime , float power, int element
                         , EnemyInstance aimEnemy , PlayerMonsterInstance fromMonster,bool considerDefence = true,bool canZero = false, bool ignoreElement = false, int attackType = 8 )
	{
		_attackType = attackType;
		this.canZero = canZero;
		this.considerDefence = considerDefence;
		this.ignoreElement = ignoreElement;
		mElement = element;
		this.aimEnemy = aimEnemy;
		this.fromMonster = fromMonster;
		
		mPower = power;
		// The coroutine is hosted on CoroutineControl.instance, so its lifetime follows that
		// object rather than this one.
		CoroutineControl.instance.StartCoroutine( PlayerAttack( delayTime ) );
		Labyrinth.instance.attackProcessList.Add( this );
		
		return this;
	}
	
	IEnumerator PlayerAttack( float time )
	{
		yield return new WaitForSeconds( time );
		
		EndPlayerAttackEnemy( fromMonster.transform );
		
		isEnd = true;
	}



	public MagicBall EnemyAttackProcess( float delayTime , float power, int element
	                                    , EnemyInstance enemyInstance , bool isFake = false)
	{
		
		canZero = canZero;
		mElement = element;
		aimEnemy = enemyInstance;
		// The same enemy is both the attacker and the target whose transform is passed to
		// EndAttackBy.
		attackingEnemy = enemyInstance;
		
		mPower = power;

		Labyrinth.instance.attackProcessList.Add( this );

		CoroutineControl.instance.StartCoroutine( EnemyrAttack( delayTime ) );
		
		return this;
	}
	
	IEnumerator EnemyrAttack( float time )
	{
		yield return new WaitForSeconds( time );
		EndAttackBy( aimEnemy.myT );
		
		isEnd = true;
	}
}
