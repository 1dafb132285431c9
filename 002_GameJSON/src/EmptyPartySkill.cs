/// <summary>
/// The team skill of ids that have no effect: activating it changes nothing.
/// </summary>
public class EmptyPartySkill : PartySkill
{
	protected override void _Activate()
	{
	}
}
