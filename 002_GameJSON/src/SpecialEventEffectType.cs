/// <summary>
/// The world map's seasonal effects, as the server sends them in eventSpecialEffect (an int).
/// Bit 0 marks the snowy seasonal look (WorldMapZoneButton shows its seasonal art for odd
/// values), so the snow effects are odd and the others even.
/// </summary>
public static class SpecialEventEffectType
{
	public const int None = 0;
	public const int SnowShake = 1;
	public const int TickerTapeParade = 2;
	public const int SnowShakeSSR = 3;
	public const int HanmaHanabi = 4;
	public const int LoveLiveEnvelope = 6;
	public const int SnakeHeart = 8;
}
