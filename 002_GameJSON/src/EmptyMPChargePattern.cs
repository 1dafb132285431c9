/// <summary>
/// Charge pattern that stores the monster and never charges MP; used for id 0 and unknown ids.
/// </summary>
public class EmptyMPChargePattern : MPChargePattern
{
    public EmptyMPChargePattern()
    {
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        base.Activate(playerMonsterInstance);
    }
}
