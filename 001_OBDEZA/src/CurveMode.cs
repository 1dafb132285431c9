/// <summary>
/// Values run 0 to 4 in order, so inserting a member renumbers later ones.
/// </summary>
public enum CurveMode {
	vertical,
	linear,
	normalCurve,
	smoothDampY,
	pulse,
	// The modes of 002's own CurveMode (declared in its Animate_TKSpriteColor.cs): none jumps between
	// colours, normal drifts toward the next entry and wraps, once drifts from the first entry to a
	// later one each interval, double_ accelerates and then decelerates.
	none,
	normal,
	double_,
	lagAtEnd,
	once
}
