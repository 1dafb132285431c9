namespace TOS
{
	/// <summary>
	/// The rarity steps a got card's effects go by (a card of a step also gets the effects of the
	/// steps below), on the card's metal grade (Monster.RareType): RARE from gold, SR from
	/// platinum, UR from black. The series frames come after BLACK in RareType, so they count as UR.
	/// </summary>
	public static class Rarity
	{
		public const global::Monster.RareType RARE = global::Monster.RareType.GOLD;
		public const global::Monster.RareType SR = global::Monster.RareType.PLATINUM;
		public const global::Monster.RareType UR = global::Monster.RareType.BLACK;
	}
}
