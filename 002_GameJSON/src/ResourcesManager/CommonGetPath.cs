using TOS;

public static partial class Common
{
	/// <summary>
	/// Where the resource managers find their assets: a name under Resources, or with isBundle the
	/// bundle name that BundleManager.Load stores under (downloaded bundles start with "/_", as
	/// "/_MonsterTextures/...").
	/// </summary>
	public static class GetPath
	{
		/// <summary>
		/// A data table: "CSV/&lt;id&gt;" under Resources (as CSV/SystemConfig), "/_CSV/&lt;id&gt;" as a bundle.
		/// </summary>
		public static string CsvScripts(CsvId csvId, bool isBundle = false)
		{
			return (isBundle ? "/_CSV/" : "CSV/") + csvId.ToString();
		}

		/// <summary>
		/// A monster-icon sprite table (MHSpriteControllerConfig, MHSpriteList...): its own name under
		/// Resources, "/_MonsterIcons/&lt;name&gt;" as a bundle.
		/// </summary>
		public static string RalteZaCSV(string csvName, bool isBundle = false)
		{
			return (isBundle ? "/_MonsterIcons/" : "") + csvName;
		}

		/// <summary>
		/// A monster-icon atlas texture: "MonsterIcons/&lt;name&gt;" under Resources, "/_MonsterIcons/&lt;name&gt;"
		/// as a bundle.
		/// </summary>
		public static string MonsterIcons(string atlasName, bool isBundle = false)
		{
			return (isBundle ? "/_MonsterIcons/" : "MonsterIcons/") + atlasName;
		}
	}
}
