/// <summary>
/// The stage bonuses on offer (runtimeData.stageBonusList).
/// </summary>
public class StageBonusList {
}
