/// <summary>
/// Core's flag for the expansion data (the downloaded/bundled assets the resource managers read)
/// and the tips bounds that TipsManager falls back on.
/// </summary>
public static partial class Core
{
	/// <summary>
	/// Set once the expansion data is in place; until then the resource managers' instances stay
	/// null (CSVManager.instance, TextureLoader, AudioLoader, ...).
	/// </summary>
	public static bool expansionLoaded = false;

	public static partial class Config
	{
		/// <summary>
		/// One past the highest numbered tip key in the locale data (TIP_n, and TIP_50_n for players
		/// up to level 50), the exclusive bound TipsManager picks a random key under. No tips ship,
		/// so only TIP_1 / TIP_50_1 are picked.
		/// </summary>
		public static int MAX_TIPS_INDEX = 1;
		public static int MAX_50LV_TIPS_INDEX = 1;
	}
}
