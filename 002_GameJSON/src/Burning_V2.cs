/*
 * Adds a burning status to every enemy in the battle zone, running in a coroutine that keeps GUI
 * buttons disabled through a 0.1-second wait, sets the GUI layer, adds the statuses and then
 * re-enables the buttons.
 */
using System.Collections;
using UnityEngine;

public class Burning_V2 : EnemyStatusActiveSkill
{
	public SkillOutcome _skillOutcome;
	OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	float _damagePercent{
		get{
			return this._e_damagePercent.Value;
		}
		set{
			this._e_damagePercent.Value = value;
		}
	}

	public Burning_V2(int numOfTurn, float damagePercent,  int id, SkillOutcome skillOutcome = null)
	{
		this._grouping = new protectedIntArray ();
		this._grouping.Add (2);
		_damagePercent = damagePercent;
		_numOfTurn = numOfTurn;
		_id = id;
		_skillOutcome = skillOutcome;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		ActiveSkillControl.instance.StartCoroutine(this._DisplayClock(playerMonster));
	}

	IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
	{
		GUILibObject.DisableGUIButton ();
		yield return new WaitForSeconds (0.1f);
		GUILibObject.currentGUILayer = -10;
		foreach (EnemyInstance mt in Labyrinth.BattleZoneEnemy) { 
			// Each enemy gets its own BurningStatus_V2 built from the activating monster, turn
			// count, damage percent, id and the shared outcome.
			EnemyStatus.AddToSingle(mt, new BurningStatus_V2(playerMonster, this._numOfTurn, _damagePercent, _id,_skillOutcome), null);
		}
		GUILibObject.EnableGUIButton ();
	}
}
