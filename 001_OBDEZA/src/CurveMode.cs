/// <summary>
/// Values run 0 to 4 in order, so inserting a member renumbers later ones.
/// </summary>
public enum CurveMode {
	vertical,
	linear,
	normalCurve,
	smoothDampY,
	pulse
}
