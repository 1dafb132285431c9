/// <summary>
/// The colour rows of the bitmap fonts, by name, for JText.fixedColor: the same rows as
/// GUILib.FColor (the treasure's coin amount is shown in Yellow).
/// </summary>
public static class JColor
{
	public const int Yellow = GUILib.FColor.Yellow;
}
