/// <summary>
/// The defence cycle's states, as the level Init takes (how many of the cycle's parts are shown):
/// ALONE is one cycle part on its own.
/// </summary>
public partial class DefenceMagicCycle
{
	public enum State
	{
		ALONE = 1,
	}
}
