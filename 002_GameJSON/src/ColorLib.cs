using UnityEngine;

/// <summary>Named colours shared by the battle effects.</summary>
public static class ColorLib
{
	/// <summary>White with no alpha: the start of a fade-in.</summary>
	public static readonly Color transparent = new Color(1f, 1f, 1f, 0f);
}
