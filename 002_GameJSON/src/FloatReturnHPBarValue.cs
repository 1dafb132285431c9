/// <summary>
/// The player's current HP (the HP bar) times multiplier.
/// </summary>
public class FloatReturnHPBarValue : FloatInterface
{
	readonly float _multiplier;

	public FloatReturnHPBarValue(float multiplier = 1f)
	{
		_multiplier = multiplier;
	}

	public override float Value
	{
		get { return PlayerData.mCurrentHP * _multiplier; }
	}
}
