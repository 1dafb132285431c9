/// <summary>
/// rates[number of members the query returns] (the last entry past the end).
/// </summary>
public class FloatBaseOnPlayerMonsterCount : FloatInterface
{
	readonly float[] _rates;
	readonly GetPlayersObj _getPlayersObj;

	public FloatBaseOnPlayerMonsterCount(float[] rates, GetPlayersObj getPlayersObj)
	{
		_rates = rates;
		_getPlayersObj = getPlayersObj;
	}

	public override float Value
	{
		get
		{
			PlayerMonsterInstance[] players = _getPlayersObj != null ? _getPlayersObj.Value : null;
			return FloatRateHelper.Rate(players == null ? 0 : players.Length, _rates, 0f, 0f, 0f);
		}
	}
}
