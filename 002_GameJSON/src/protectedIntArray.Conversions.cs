/// <summary>
/// protectedIntArray from and to plain int arrays: the skills keep their status groupings in a
/// protectedIntArray and hand them on as int[].
/// </summary>
public partial class protectedIntArray
{
	public protectedIntArray() : base()
	{
	}

	public protectedIntArray(int[] array) : base(array)
	{
	}

	/// <summary>null stays null; otherwise a protected copy of the values.</summary>
	public static implicit operator protectedIntArray(int[] array)
	{
		return array == null ? null : new protectedIntArray(array);
	}

	/// <summary>null stays null; otherwise a plain copy of the values.</summary>
	public static implicit operator int[](protectedIntArray array)
	{
		if (array == null)
		{
			return null;
		}
		int[] result = new int[array.Length];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = array[i];
		}
		return result;
	}
}
