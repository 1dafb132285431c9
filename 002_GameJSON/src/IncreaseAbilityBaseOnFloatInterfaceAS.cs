/*
 * Adds the ability status with rates read from FloatInterface sources at the moment of activation,
 * so they can differ between uses; each source may be null.
 */
using UnityEngine;

public class IncreaseAbilityBaseOnFloatInterfaceAS : IncreaseAbilityAS 
{
	FloatInterface _attackRate;
	FloatInterface _recoverRate;
	FloatInterface _addMoveGemTime;

	public IncreaseAbilityBaseOnFloatInterfaceAS (int id, int numOfTurn, int[] grouping, IconIndex iconIndex, GetPlayersObj getPlayersObj, FloatInterface attackRate = null, FloatInterface recoverRate = null, FloatInterface addMoveGemTime = null, bool canUseButCannotSuperimpose = false) : base(id, numOfTurn, grouping, iconIndex, getPlayersObj, canUseButCannotSuperimpose)
	{
		_attackRate = attackRate;
		_recoverRate = recoverRate;
		_addMoveGemTime = addMoveGemTime;
	}

	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		// These defaults leave the status neutral: rates of 1 and no added move time.
		float attackRate = 1f;
		float recoverRate = 1f;
		float addMoveGemTime = 0f;

		if (_attackRate != null)
		{
			attackRate = _attackRate.Value;
		}
		if (_recoverRate != null)
		{
			recoverRate = _recoverRate.Value;
		}
		if (_addMoveGemTime != null)
		{
			addMoveGemTime = _addMoveGemTime.Value;
		}
		// Goes through AddPlayerStatus, so the base stacking check still applies.
		AddPlayerStatus (attackRate, recoverRate, addMoveGemTime);
	}
}
