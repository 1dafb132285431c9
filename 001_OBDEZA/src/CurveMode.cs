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
	once,
	// Other curves 002 callers name: curve1 steps from each value to the next and wraps, curve4 runs
	// from the first value to each later one; a sine wave, a zigzag, a square, a rise, ease in and
	// out, 0 to 1 and back, one way only, and a wave that reverses and ends on a whole wave.
	curve1,
	curve4,
	SinCurve,
	ZigZag,
	Quadratic,
	Increase,
	SlowInSlowOut,
	LINEAR_0_1_0,
	MONOTONE,
	AutoReversedWithWaveEnd,
	Linear = linear,
	SIN = SinCurve,
	PingPong = LINEAR_0_1_0
}
