/*
 * Active skill that stores the activating monster and its element, then starts a coroutine. The
 * coroutine disables GUI buttons, waits 0.1 s, and starts EnemyStatus.AddToAll with a new
 * BubbleBurstStatus built from the stored turn count, id, multiplier, attacker, element, outcome
 * and every-turn flag. It re-enables the buttons right after starting that call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleBurst : EnemyStatusActiveSkill
{
	private float damageMultiPlier;
	private int attackerElement;
	PlayerMonsterInstance attacker;
	private bool _burstEveryTurn;
	public SkillOutcome _skillOutcome;
	public BubbleBurst(int numOfTurn, int id, float damageMultiPlier, SkillOutcome skillOutcome = null, bool burstEveryTurn = false)
	{
		_burstEveryTurn = burstEveryTurn;
		this._skillOutcome = skillOutcome;
		_grouping = new [] {13};
		_numOfTurn = numOfTurn;
		_id = id;
		this.damageMultiPlier = damageMultiPlier;
	}
	
	
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// A Unity coroutine runs synchronously up to its first yield. attacker and attackerElement
		// are read only after the 0.1 s wait, so setting them after this call is still in time.
		ActiveSkillControl.instance.StartCoroutine(_DisplayClock());
		attackerElement = playerMonster.mData.mElement;
		isAttackSkill = false;
		attacker = playerMonster;
	}
	private IEnumerator _DisplayClock()
	{
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0.1f);
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new BubbleBurstStatus(_numOfTurn, _id, damageMultiPlier, attackerElement, attacker, _skillOutcome, _burstEveryTurn)));
		GUILibObject.EnableGUIButton();
	}
}
