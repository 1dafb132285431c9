using UnityEngine;

/// <summary>
/// One uv set (Vector2[]) as a value, so uv sets can be kept in arrays; a struct, so fresh array
/// elements can have x set at once.
/// </summary>
[System.Serializable]
public partial struct V2Array
{
	public Vector2[] x;

	public V2Array(Vector2[] x)
	{
		this.x = x;
	}

	public V2Array(int length)
	{
		x = new Vector2[length];
	}

	public Vector2 this[int i]
	{
		get
		{
			return x[i];
		}
		set
		{
			x[i] = value;
		}
	}
}
