/// <summary>
/// Names for FieldAnimation.mode (0 fades in, 1 holds, 2 fades out and removes the field with its
/// parent). Callers that end a field set Mode.Destroy or AnimateMode.Shrink: both are the
/// fade-out mode, the only one that ends the field.
/// </summary>
public partial class FieldAnimation
{
	public static class Mode
	{
		public const int Destroy = 2;
	}

	public static class AnimateMode
	{
		public const int Shrink = 2;
	}
}
