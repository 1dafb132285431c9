/// <summary>
/// The names the dialogs compare currentType with: "no loading image chosen".
/// </summary>
public partial class LoadingDialogImageManager
{
	public static class Type
	{
		public const LoadingImageType unset = LoadingImageType.LOADING_NONE;
	}

	public static class LoadingType
	{
		public const LoadingImageType TYPE_NONE = LoadingImageType.LOADING_NONE;
	}
}
