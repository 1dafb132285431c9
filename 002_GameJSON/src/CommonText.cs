public static partial class Common
{
	/// <summary>
	/// Shows the lines, each on a line of its own (a null line is left empty, so columns stay aligned).
	/// </summary>
	public static void SetNormalText(TextContent textContent, string[] lines)
	{
		textContent.Text = string.Join("\n", lines);
	}
}
