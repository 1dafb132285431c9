/*
 * Enemy-side skill that, when cast, adds a HypnosisStatus to every enemy through
 * EnemyStatus.AddToAll, run as a coroutine on ActiveSkillControl. GUI buttons are disabled for a
 * 0.1 second pause and re-enabled as soon as AddToAll is started, not when it finishes.
 */
using System.Collections;
using UnityEngine;

public class HypnosisEnemyAS : EnemyStatusActiveSkill
{
	private bool willWakeUpWhenAttacked;
	private int _changeToElement;
	private bool _useEffect;
	public HypnosisEnemyAS(int numOfTurn, int id, bool willWakeUpWhenAttacked = true, bool useEffect = true)
	{
		// Grouping 2 matches the grouping HypnosisStatus.Activate assigns.
		_grouping = new int[1] { 2 };
		_numOfTurn = numOfTurn;
		_id = id;
		_useEffect = useEffect;
		this.willWakeUpWhenAttacked = willWakeUpWhenAttacked;
	}
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		ActiveSkillControl.instance.StartCoroutine(_DisplayClock(playerMonster));
	}
	private IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
	{
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0.1f);
		GUILibObject.currentGUILayer = -10;
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f, new HypnosisStatus(playerMonster, _numOfTurn, _id, willWakeUpWhenAttacked, _useEffect)));
		GUILibObject.EnableGUIButton();
	}
}
