/// <summary>
/// The dialog kinds a progress dialog compares its dialog_Type with (Type.SINGLE_BUTTON): a
/// progress dialog in single-button mode builds its own buttons, any other kind lets the shared
/// box collider hide it.
/// </summary>
public partial class ProgressDialog
{
	public static class Type
	{
		public const DialogType SINGLE_BUTTON = DialogType.SINGLE_BUTTON;
	}
}
