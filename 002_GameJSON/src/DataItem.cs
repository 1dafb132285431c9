/*
 * Abstract base for data holders; DataItemArray keeps an array of them, and its indexer reads and
 * writes x directly.
 */
using UnityEngine;

public abstract class DataItem
{
    protected DataItem()
    { }
}

public class DataItemArray : DataItem
{
	public DataItem[] x;

	public DataItemArray()
	{
	}

	/// <summary>
	/// The parameterless constructor leaves x null, so only this one allows indexing straight away.
	/// </summary>
	public DataItemArray(int length)
	{
		x = new DataItem[length];
	}

    public DataItem this[int pos]
    {
        get { return x[pos]; }
        set { x[pos] = value; }
    }
}
