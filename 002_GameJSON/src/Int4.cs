/// <summary>
/// Four whole numbers kept together (the treasure kept for display: x and y scaled by 1,000,000,
/// the layer's z, the coin amount), saved as they are with Lib.Save.
/// </summary>
public class Int4
{
	public int x;
	public int y;
	public int z;
	public int w;

	public Int4()
	{
	}

	public Int4(int x, int y, int z, int w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ", " + z + ", " + w + ")";
	}
}
