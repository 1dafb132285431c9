using System.Collections.Generic;

/// <summary>
/// The settings the sell views and the patcher name as plain Config: the sell warnings' rarity
/// threshold and the monsters that never warn, and the patch settings, which are Core.Config's.
/// </summary>
public static class Config
{
	/// <summary>
	/// Selling a card of at least this star asks first.
	/// </summary>
	public static int MIN_RARE_WARNING = 4;

	/// <summary>
	/// Monsters sold without the rarity or potential warning (none listed).
	/// </summary>
	public static List<int> SELL_CARD_WARN_WHITE_LIST = new List<int>();

	public static string[] Patch_Server_URL { get { return Core.Config.Patch_Server_URL; } }
	public static double VERSION { get { return Core.Config.VERSION; } }
	public static long MIN_AVAILABLE_DISK_SPACE { get { return Core.Config.MIN_AVAILABLE_DISK_SPACE; } }
}
