/// <summary>
/// What the offline (exhibition) mode keeps while it runs: the extra folder its data files may come from
/// (empty: none) and the team picked for the next floor.
/// </summary>
public static class ACG_TmpData {
	public static string additionalDataPath = string.Empty;
	public static int selectedTeamIndex = 0;
}
