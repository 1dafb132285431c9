/// <summary>
/// Save tags of the statuses that write their kind from this enum (numbers above the tags other
/// statuses write as literals).
/// </summary>
public enum StatusType
{
	Two_Phase_AS = 150,
	TwoPhaseASStatus_V2 = 151,
}
