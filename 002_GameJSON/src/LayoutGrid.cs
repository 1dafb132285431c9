/// <summary>The grid layouts' shared measures: icons in a row of a card grid.</summary>
public static class LayoutGrid {
	public const int COLUMN = 5;
}
