/// <summary>
/// The program's protected int array: an OBDEZA.MIntArray (each element held in its own
/// MIntParam) under the name the game code uses. The number given is the starting length, every
/// element 0.
/// </summary>
public partial class protectedIntArray : OBDEZA.MIntArray {
	public protectedIntArray(int length) : base(length) {
	}
}
