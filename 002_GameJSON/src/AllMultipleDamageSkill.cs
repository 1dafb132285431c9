/*
 * Runs a multi-hit skill that strikes every enemy in the battle zone, started as a coroutine on
 * the shared CoroutineControl instance. GUI buttons are disabled for the whole sequence. Enemy
 * deaths are checked only after all hits have landed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OBDEZA;

public class AllMultipleDamageSkill : ActiveSkill
{
	private int _numHit;
	private float _waitTime;
	public float multiplyAttackRate = 1f;

	public AllMultipleDamageSkill (int element, int numHit, float waitTime)
	{
		this.isAttackSkill = true;
		this._numHit = numHit;
		this._waitTime = waitTime;
	}
	
	public override void Activate (PlayerMonsterInstance playerMonsterInstance)
	{
		CoroutineControl.instance.StartCoroutine (theFunction (playerMonsterInstance));
	}
	
	/// <summary>
	/// Each round hits every enemy in Labyrinth.BattleZoneEnemy for mAttack times
	/// multiplyAttackRate, then waits _waitTime; with _numHit 3 and _waitTime 0.5 that is three
	/// rounds over 1.5 seconds.
	/// </summary>
	private IEnumerator theFunction (PlayerMonsterInstance playerMonsterInstance)
	{
		GUILibObject.DisableGUIButton ();
		int numOfOriginalTarget = Labyrinth.NumEnemyLeft ();
		int numChangeTarget = -1;
		EnemyInstance target = null;
		EnemyInstance lastTarget = null;
		bool skippedCheck = false;
		for (int i = 0; i < _numHit; i++) {
			for (int a = 0; a < Labyrinth.BattleZoneEnemy.Count; a++) {
				Labyrinth.PlayerMonsterAttack (Labyrinth.BattleZoneEnemy [a], playerMonsterInstance, playerMonsterInstance.mData.mAttack * multiplyAttackRate, true);
			}
			yield return new WaitForSeconds (_waitTime);
		}

		// Deaths are resolved once, after the last round, each with a 1.3 second delay that
		// matches the GUI re-enable below.
		for (int b = 0; b < Labyrinth.BattleZoneEnemy.Count; b++) {
			CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[b].CheckDie(1.3f));
		}
		
		CoroutineControl.instance.StartCoroutine (GUILibObject.EnableGUIButtonWithCheck (1.3f));
	}
}
