/// <summary>
/// The value depends on how many members the query returns: overrideRate[count] when a table is
/// given, else base + multiplier x count up to maxValue.
/// </summary>
public class FloatBaseOnGetPlayerObjectAmount : FloatInterface
{
	readonly GetPlayersObj _getPlayersObj;
	readonly float[] _overrideRate;
	readonly float _baseValue;
	readonly float _multiplier;
	readonly float _maxValue;

	public FloatBaseOnGetPlayerObjectAmount(GetPlayersObj getPlayersObj, float[] overrideRate = null, float baseValue = 1f, float multiplier = 1f, float maxValue = 2f)
	{
		_getPlayersObj = getPlayersObj;
		_overrideRate = overrideRate;
		_baseValue = baseValue;
		_multiplier = multiplier;
		_maxValue = maxValue;
	}

	public int GetAmount()
	{
		PlayerMonsterInstance[] players = _getPlayersObj != null ? _getPlayersObj.Value : null;
		return players == null ? 0 : players.Length;
	}

	public override float Value
	{
		get { return FloatRateHelper.Rate(GetAmount(), _overrideRate, _baseValue, _multiplier, _maxValue); }
	}
}
