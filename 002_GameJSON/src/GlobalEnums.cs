/// <summary>Enums shared by several screens.</summary>
public static class GlobalEnums {

	/// <summary>The server's status of a daily package claim: still being claimed day by day, or all claimed.</summary>
	public enum ClaimPackageStatus {
		IN_PROGRESS = 0,
		FINISHED = 1
	}
}
