/// <summary>
/// The program's protected float array: an OBDEZA.MFloatArray under the name the game code uses
/// (runtimeData's per-column damage records).
/// </summary>
public class protectedFloatArray : OBDEZA.MFloatArray {
	public protectedFloatArray(int length) : base(length) {
	}
}
