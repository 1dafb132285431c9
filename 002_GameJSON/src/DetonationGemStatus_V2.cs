/// <summary>
/// The second detonation-gem mark. It behaves as DetonationGemStatus; being its own type lets
/// the skills count or test V2 marks separately (HaveStatus&lt;DetonationGemStatus_V2&gt;()).
/// Nothing in the tree builds this (no id, table or caller names its arguments); it is read only where the detonation counters look for marks of this type.
/// </summary>
public class DetonationGemStatus_V2 : DetonationGemStatus
{
	public DetonationGemStatus_V2(float damagePercent) : base(damagePercent)
	{
	}
}
