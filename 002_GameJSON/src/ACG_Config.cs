/// <summary>
/// The offline (ACG) game's configuration: dataSet names the data set its floors and texts are read
/// from, as a path whose first part is the folder under Resources/json (e.g. "event01/v2" reads
/// json/event01/...). Empty until the offline mode sets one.
/// </summary>
public static class ACG_Config
{
	public static string dataSet = string.Empty;
}
