/// <summary>
/// The older form of CanSurviveWhenHPOver_TS: when HP is at least overPercent of max, a lethal hit
/// leaves the player at 1 HP, up to surviveTime times (-1 = no limit). anyHP skips the HP check.
/// </summary>
public class CanSurviveWhenHPOverTS : CanSurviveWhenHPOver_TS
{
	public CanSurviveWhenHPOverTS(float overPercent, int surviveTime = -1, bool anyHP = false)
		: base(overPercent, !anyHP, null, surviveTime)
	{
	}
}
