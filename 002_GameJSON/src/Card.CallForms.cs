/// <summary>
/// A level 1 card of a monster built with a rarity given (a reward that only needs the monster's
/// element). A card's rarity is its monster's; the given one is kept in givenRarity, nothing reads it.
/// </summary>
public partial class Card
{
	public int givenRarity;

	public Card(int monsterId, int rarity) : this(monsterId)
	{
		givenRarity = rarity;
	}
}
