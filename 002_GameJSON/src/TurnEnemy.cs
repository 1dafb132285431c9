/*
 * Active skill that disables GUI buttons and waits 0.1 seconds. It then starts a coroutine that
 * adds a TurnEnemyStatus with the given turn count and id to all enemies. The grouping is fixed to
 * {2}.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;
using G = Gem;
using OBDEZA;

public class TurnEnemy : EnemyStatusActiveSkill {

	public TurnEnemy(int numOfTurn, int id)
	{
		_grouping = (protectedIntArray)new int[]{2};
		_numOfTurn = numOfTurn;
		_id = id;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		ActiveSkillControl.instance.StartCoroutine (_DisplayClock (playerMonster));
	}

	IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
	{
               	GUILibObject.DisableGUIButton();

		yield return new WaitForSeconds(0.1f);

                ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new TurnEnemyStatus(playerMonster, _numOfTurn, _id), null));

		// Buttons come back once AddToAll has been started, not when it finishes.
		GUILibObject.EnableGUIButton();
	}
}
