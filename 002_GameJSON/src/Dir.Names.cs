/// <summary>
/// The directions under the upper-case names the auto-move shape handler uses, and TARGET, the
/// mark of the cell a path leads to (a value no direction or pair of directions takes).
/// </summary>
public partial class Dir {
	public const int UP = up;
	public const int RIGHT = right;
	public const int DOWN = down;
	public const int LEFT = left;
	public const int TARGET = -1;
}
