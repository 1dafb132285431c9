/// <summary>
/// Core's flag for the expansion data (the downloaded/bundled assets the resource managers read).
/// </summary>
public static partial class Core
{
	/// <summary>
	/// Set once the expansion data is in place; until then the resource managers' instances stay
	/// null (CSVManager.instance, TextureLoader, AudioLoader, ...).
	/// </summary>
	public static bool expansionLoaded = false;
}
