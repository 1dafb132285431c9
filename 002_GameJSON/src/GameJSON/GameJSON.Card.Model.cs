namespace GameJSON
{
	/// <summary>
	/// A server card's rarity, from its monster (database.monsters).
	/// </summary>
	public partial class Card
	{
	}
}
