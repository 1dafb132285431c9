namespace GameJSON
{
	/// <summary>
	/// A server card's rarity, from its monster (database.monsters).
	/// </summary>
	public partial class Card
	{
		public global::Monster.RareType rare
		{
			get
			{
				return global::Game.database.monsters[monsterId].rare;
			}
		}
	}
}
