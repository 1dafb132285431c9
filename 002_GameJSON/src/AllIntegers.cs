/// <summary>
/// Named integer constants the board code uses for its grid arithmetic (6 gems a row, 30 cells).
/// </summary>
public static class AllIntegers
{
	public const int ZERO = 0;
	public const int ONE = 1;
	public const int TWO = 2;
	public const int THREE = 3;
	public const int FOUR = 4;
	public const int SIX = 6;
	public const int THIRTY = 30;
}
