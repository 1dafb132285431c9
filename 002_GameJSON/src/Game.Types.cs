/// <summary>
/// Records Game keeps in runtimeData and hands to the views.
/// </summary>
public partial class Game
{
	/// <summary>
	/// One item of a guild showroom as the exhibit boards show it: which item, and whether the
	/// player has claimed it.
	/// </summary>
	public class GuildShowRoomItem
	{
		public int itemId;
		public bool isSelfClaimed;
	}

	/// <summary>
	/// A stackable monster the player got since last looking: how many of it are new.
	/// </summary>
	public class NewStackableMonster
	{
		public int monsterId;
		public int isNewCount;
	}

	/// <summary>
	/// Entries of runtimeData.specificMaterialMergeLists / specificMaterialMergeOverrideLists.
	/// </summary>
	public partial class SpecificMaterialMergeInfo
	{
	}

	public partial class SpecificMaterialMergeOverrideInfo
	{
	}
}
