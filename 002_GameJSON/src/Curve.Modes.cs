/// <summary>
/// Curve's names for the curve modes callers pass to the animation scripts.
/// </summary>
public partial class Curve {
	public const CurveMode linear = CurveMode.linear;
}
