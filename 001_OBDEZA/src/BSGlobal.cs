/// <summary>
/// Facing directions as bit values; the name says the axis, the sign and the value.
/// </summary>
public static class BSGlobal
{
	public const int directionZnegativeAs2 = 2;
	public const int directionZpositiveAs4 = 4;
	public const int directionXpositiveAs8 = 8;
	public const int directionXnegativeAs16 = 16;
	public const int directionYnegativeAs32 = 32;
	public const int directionYpositiveAs64 = 64;
}
