/// <summary>
/// The fonts MFont.GetFont is asked for by name (one number font is built whatever the index).
/// </summary>
public partial class MFont {
	public static class FontName {
		public const int DefaultColorFont = 0;
	}
}
