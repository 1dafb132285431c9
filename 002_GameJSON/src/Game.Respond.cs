using System;

public partial class Game
{
	/// <summary>
	/// Checks a reply against the hash the server sent with it (the HASH header): "true" when the
	/// MD5 of the reply text matches it, "false" when it differs or no hash came. API marks the
	/// preferences invalid on "false" but still hands the reply on.
	/// </summary>
	public static string CalcRespond(string serverHash, string localHash, string path)
	{
		if (string.IsNullOrEmpty(serverHash) || string.IsNullOrEmpty(localHash)) return "false";
		return string.Equals(serverHash, localHash, StringComparison.OrdinalIgnoreCase) ? "true" : "false";
	}
}
