using System.Collections.Generic;

/// <summary>
/// The shared table of "gems of element 1 also act as element 2" shares: skills add their share
/// for each pair with SetValue and take it off again with the negative share. The attack code reads
/// element1AlsoActAsElementList[element1, element2] (0 = no sharing). While an enemy blocks the
/// sharing (Block), the table reads as all zero. Created on first use by whichever skill needs it.
/// </summary>
public class Element1AlsoActAsElementTotal
{
	public static Element1AlsoActAsElementTotal instance;

	private static readonly List<BLockElement1AlsoActAsElementEA> _blockers = new List<BLockElement1AlsoActAsElementEA>();

	private readonly float[,] _values = new float[global::Element.numOfElement, global::Element.numOfElement];
	private readonly int[,] _counts = new int[global::Element.numOfElement, global::Element.numOfElement];
	private readonly float[,] _blocked = new float[global::Element.numOfElement, global::Element.numOfElement];

	/// <summary>A leader skill created the table.</summary>
	public bool hadLeader;

	/// <summary>The shares by [element1, element2]; all zero while blocked.</summary>
	public float[,] element1AlsoActAsElementList
	{
		get { return _blockers.Count > 0 ? _blocked : _values; }
	}

	/// <summary>Makes this the shared table.</summary>
	public void Init()
	{
		instance = this;
	}

	/// <summary>Adds the share (negative to take it off) for the pair.</summary>
	public void SetValue(int element1, int element2, float percent)
	{
		SetValue(element1, element2, percent, percent >= 0f ? 1 : -1);
	}

	/// <summary>Adds the share and the number of sources (count) for the pair.</summary>
	public void SetValue(int element1, int element2, float percent, int count)
	{
		if (element1 < 0 || element2 < 0 || element1 >= global::Element.numOfElement || element2 >= global::Element.numOfElement)
		{
			return;
		}
		_values[element1, element2] += percent;
		_counts[element1, element2] += count;
		if (_values[element1, element2] < 0f || _counts[element1, element2] < 0)
		{
			_values[element1, element2] = 0f;
			_counts[element1, element2] = 0;
		}
	}

	public static void Block(BLockElement1AlsoActAsElementEA blocker)
	{
		if (blocker != null && !_blockers.Contains(blocker))
		{
			_blockers.Add(blocker);
		}
	}

	public static void UnBlock(BLockElement1AlsoActAsElementEA blocker)
	{
		_blockers.Remove(blocker);
	}
}
