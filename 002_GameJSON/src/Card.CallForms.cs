/// <summary>
/// A level 1 card of a monster, for a reward that only needs the monster's element. Nothing settles rarity: a
/// card's rarity is its monster's (rare).
/// </summary>
public partial class Card
{
	public Card(int monsterId, int rarity) : this(monsterId)
	{
	}
}
