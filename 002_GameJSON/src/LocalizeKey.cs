/// <summary>Keys of the text table (Locale.t) that the chat screens name as constants.</summary>
public static class LocalizeKey {
	public const string LABEL_OK = "LABEL_OK";
	public const string LABEL_CANCEL = "LABEL_CANCEL";
	public const string LABEL_6 = "LABEL_6";
	public const string LABEL_514 = "LABEL_514";
	public const string MENU_97 = "MENU_97";
}
