/*
 * Gives the targeted enemy a second element while active: its current element becomes primary, its
 * original element becomes secondary, and -1 clears it again.
 */
using UnityEngine;

public class SO_AddSecondaryElement : SkillOutcome
{
	public SO_AddSecondaryElement()
	{
		
	}
	
	protected override void _Activate()
	{
		if (_enemyInstance != null && _enemyInstance.mData.secondaryElement < 0)
		{
			_enemyInstance.mData.primaryElement = _enemyInstance.mData.mElement;
			_enemyInstance.mData.secondaryElement = _enemyInstance.mData.mOriElement;
		}
	}
	
	protected override void _DeActivate()
	{
		if (_enemyInstance != null)
		{
			_enemyInstance.mData.secondaryElement = -1;
		}
	}
}
