/// <summary>
/// Marks a gem as electrified. The mark stays until the gem is erased or the status is removed;
/// conditions and enemy skills look for it with HaveStatus&lt;ElectricGemStatus&gt;().
/// </summary>
public class ElectricGemStatus : GemStatus
{
	public ElectricGemStatus()
	{
	}

	protected override void _Activate()
	{
		base._Activate();
	}

	protected override void _DeActivate()
	{
		base._DeActivate();
	}
}
