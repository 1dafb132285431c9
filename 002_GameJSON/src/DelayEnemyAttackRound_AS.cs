using System.Collections;
using UnityEngine;

/// <summary>
/// Active skill: every enemy gets a DelayEnemyAttackRoundStatus that puts its attack off by
/// delayRound rounds (or by the value of the override source, read when the status starts).
/// strRefIndex names the skill's text; iconIndex is the icon on the enemies.
/// </summary>
public class DelayEnemyAttackRound_AS : EnemyStatusActiveSkill
{
	readonly int _delayRound;
	public readonly int _strRefIndex;
	readonly IconIndex _iconIndex;
	readonly FloatInterface _overrideDelayRoundInterface;
	readonly bool _isUntilEnemyDie;

	public DelayEnemyAttackRound_AS(int id, int delayRound, int strRefIndex = 0, IconIndex iconIndex = IconIndex.NONE, FloatInterface overrideDelayRoundInterface = null, bool isUntilEnemyDie = false)
	{
		_grouping = new[] { 2 };
		_id = id;
		_delayRound = delayRound;
		_numOfTurn = delayRound;
		_strRefIndex = strRefIndex;
		_iconIndex = iconIndex;
		_overrideDelayRoundInterface = overrideDelayRoundInterface;
		_isUntilEnemyDie = isUntilEnemyDie;
	}

	public FloatInterface GetOverrideDelayRoundInterface()
	{
		return _overrideDelayRoundInterface;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		ActiveSkillControl.instance.StartCoroutine(AddToEnemies(playerMonster));
	}

	IEnumerator AddToEnemies(PlayerMonsterInstance playerMonster)
	{
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0.1f);
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f,
			new DelayEnemyAttackRoundStatus(playerMonster, _numOfTurn, _delayRound, _id, _iconIndex, _overrideDelayRoundInterface != null, _overrideDelayRoundInterface, _isUntilEnemyDie)));
		GUILibObject.EnableGUIButton();
	}
}
