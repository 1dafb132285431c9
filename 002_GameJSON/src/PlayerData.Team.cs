/// <summary>
/// A team without a helper (Labyrinth.ReadyPlayer builds one when no helper was chosen).
/// </summary>
public partial class PlayerData
{
	public PlayerData(Card[] cards) : this(cards, null)
	{
	}
}
