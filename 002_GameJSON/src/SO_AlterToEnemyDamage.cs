/*
 * Scales the damage a player monster deals to an enemy by a fixed multiplier, but only when the
 * attacker is in the set the GetPlayersObj returns. When no GetPlayersObj was given, the whole
 * team is used; that object is created on the first valid hit and then kept.
 */
using UnityEngine;

[AutoJSON]
public partial class SO_AlterToEnemyDamage : SkillOutcome
{
	OBDEZA.MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
	
	float _multiplier { get {return _e_multiplier.Value;} set { _e_multiplier.Value = value; } }
	GetPlayersObj _getPlayersObj;
	
	public SO_AlterToEnemyDamage
	(
		float multiplier,
		GetPlayersObj getPlayersObj = null
	)
	{
		_multiplier = multiplier;
		_getPlayersObj = getPlayersObj;
	}
	
	protected override void _Activate()
	{
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
	}
	
	void AlterToEnemyDamageFunc
	(
		PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting = false, int attackType = -1
	)
	{
		if(!_isValidDelegate())
		{
			return;
		}
		if(_getPlayersObj ==  null)
		{
			_getPlayersObj = new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM);
		}
		var players = _getPlayersObj.Value;
		if(players !=  null && System.Array.IndexOf(players, attacker) !=  -1)
		{
			// For example, a multiplier of 1.5 turns 200 damage into 300. The ref parameter hands
			// the result back to the code that raised the event.
			damage = damage * _multiplier;
		}
	}
}
