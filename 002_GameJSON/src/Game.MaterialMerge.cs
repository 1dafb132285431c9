/// <summary>
/// The materials that give a bonus (or a fixed experience) when merged into a card.
/// </summary>
public partial class Game
{
	public partial class SpecificMaterialMergeInfo
	{
		public int monsterId;
		public int bonusExp;
		/// <summary>
		/// Cards the bonus applies to (empty: every card).
		/// </summary>
		public int[] targetMonsterIds = new int[0];
	}

	public partial class SpecificMaterialMergeOverrideInfo
	{
		public int monsterId;
		/// <summary>
		/// The card it applies to (0: every card).
		/// </summary>
		public int targetMonsterId;
		public int exp;
	}
}
