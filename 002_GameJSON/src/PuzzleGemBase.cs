using UnityEngine;

/// <summary>
/// A board gem seen through its basic look: element, level and transform, read from the gem.
/// </summary>
public class PuzzleGemBase
{
	public readonly PuzzleGem gem;

	PuzzleGemBase(PuzzleGem gem)
	{
		this.gem = gem;
	}

	public static implicit operator PuzzleGemBase(PuzzleGem gem)
	{
		return gem == null ? null : new PuzzleGemBase(gem);
	}

	public int element
	{
		get { return gem.element; }
	}

	public int gemLv
	{
		get { return gem.gemLv; }
	}

	public Transform myT
	{
		get { return gem.myT; }
	}
}
