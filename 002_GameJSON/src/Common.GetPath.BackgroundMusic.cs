/// <summary>
/// A piece of music by its name (the BgmId's name, or a gallery track's file name): the same
/// place as BackgroundMusic(BgmId), "BGM/&lt;name&gt;" under Resources, "/_BGM/&lt;name&gt;" as a bundle.
/// </summary>
public static partial class Common
{
	public static partial class GetPath
	{
		public static string BackgroundMusic(string bgmName, bool isBundle = false)
		{
			return _Path("BGM", bgmName, isBundle);
		}
	}
}
