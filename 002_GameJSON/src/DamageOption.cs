/// <summary>
/// Attack-type bits that change how a damage is counted.
/// </summary>
public static class DamageOption
{
	/// <summary>
	/// The damage goes past every rule passive skills put on damage (1 &lt;&lt; 29).
	/// </summary>
	public const int Option_IncreaseDamageIgnorePassiveSkill = 536870912;
}
