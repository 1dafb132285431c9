namespace TOS
{
	/// <summary>
	/// The title bar as some views name it under TOS: the same MenuTitleBar (its nested
	/// ButtonType too).
	/// </summary>
	public class MenuTitleBar : global::MenuTitleBar
	{
	}
}
