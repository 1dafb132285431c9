/// <summary>
/// The title list's filter: subname level (Copper, Silver, Gold) and completion (No, Yes), one bit
/// each, combined with &amp;.
/// </summary>
public class TitleFilter {

	public enum FilterType {
		NONE = 0,
		Copper = 1,
		Silver = 2,
		Gold = 4,
		No = 8,
		Yes = 16
	}

	/// <summary>
	/// Static, so the active filter is shared and stays while the list is hidden.
	/// </summary>
	private static FilterType currentFilterType = FilterType.NONE;

	public static FilterType GetFilters() {
		return TitleFilter.currentFilterType;
	}
}
