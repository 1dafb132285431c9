/// <summary>
/// What an exhibit board shows: its items in board order (items_id), for a bingo board each
/// cell's icon and its icon once completed, and a saved value the board keeps between visits
/// (extra_param, such as a scroll position). IconPs names the particle effect an item may carry.
/// </summary>
public class ExhibitBoard_Prefab_Data
{
	public enum IconPs
	{
		NONE,
		SEVENTH,
		SUMMER,
	}

	public int[] items_id = new int[0];
	public int[] bingoIcon_id = new int[0];
	public int[] bingoCompleted = new int[0];
	public float extra_param;

	/// <summary>
	/// The particle prefab of an item effect.
	/// </summary>
	public static ResourcesManager.PrefabLoader.ID GetIconPrefabID(IconPs iconPs)
	{
		switch (iconPs)
		{
		case IconPs.SUMMER:
			return ResourcesManager.PrefabLoader.ID.ExhibitItemPS_Summer;
		default:
			return ResourcesManager.PrefabLoader.ID.ExhibitItemPS_Seventh;
		}
	}
}
