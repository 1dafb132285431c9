/*
 * Damages the player once, on activation, by a fixed amount or by a fraction of max or current HP;
 * deactivation does nothing. During a restore it runs only when _isActivateAtRestore is set.
 */
using UnityEngine;

public class SO_PlayerDamageTakenWhenCalled : SkillOutcome 
{
	readonly float _theValue;
	readonly bool _isAbsoluteValue;
	readonly bool _isActivateAtRestore;
	readonly bool _isMinusBaseOnMaxHP;
	
	public SO_PlayerDamageTakenWhenCalled(float theValue, bool isAbsoluteValue = true, bool isActivateAtRestore = true, bool isMinusBaseOnMaxHP = true)
	{
		_theValue = theValue;
		_isAbsoluteValue = isAbsoluteValue;

		_isActivateAtRestore = isActivateAtRestore;
		_isMinusBaseOnMaxHP = isMinusBaseOnMaxHP;
	}

	protected override void _Activate()
	{
		if(RestoreGameplay.isRestoring){
			if (!_isActivateAtRestore) {
				return;
			}
		}

		// A fixed amount passes false as the second argument, while both HP fractions pass true.
		if (_isAbsoluteValue)
		{
			Labyrinth.instance.MinusPlayerHP(_theValue,false);
		}
		else if (_isMinusBaseOnMaxHP)
		{
			Labyrinth.instance.MinusPlayerHP(_theValue * PlayerData.mMaxHP,true);
		}
		else
		{
			Labyrinth.instance.MinusPlayerHP(_theValue * PlayerData.mCurrentHP,true);
		}
	}

	protected override void _DeActivate()
	{
		
	}
}
