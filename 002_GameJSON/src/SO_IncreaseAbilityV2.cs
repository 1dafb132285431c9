/// <summary>
/// Raises the chosen members' abilities by rates read from float sources (attack, and optionally
/// recovery and HP); it is SO_IncreaseAbilityV4 in its float-source form. GetAttackRate hands back
/// the attack source.
/// </summary>
public class SO_IncreaseAbilityV2 : SO_IncreaseAbilityV4
{
	readonly FloatInterface _attackRateSource;

	public SO_IncreaseAbilityV2(PlayerMonsterGetType type, int[] args, FloatInterface attackRate, FloatInterface recoverRate = null, FloatInterface hpRate = null, GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0)
		: base(type, args, attackRate, recoverRate, hpRate, getPlayersObj, id, numOfTurn)
	{
		_attackRateSource = attackRate;
	}

	public FloatInterface GetAttackRate()
	{
		return _attackRateSource;
	}
}
