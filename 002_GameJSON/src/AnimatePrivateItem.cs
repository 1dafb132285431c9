using UnityEngine;

/// <summary>
/// Bit flags that can be OR-combined; up/down share values with top/bottom.
/// </summary>
public class Direction
{
	public const int left  = 0x0002;
	public const int right = 0x0004;
	public const int top   = 0x0008;
	public const int bottom= 0x0010;
	public const int up    = 0x0008;
	public const int down  = 0x0010;
	public const int front = 0x0020;
	public const int back  = 0x0040;
}


/// <summary>
/// Bit flags for the reason a gem's type changed.
/// </summary>
public class ChangePuzzleGemType
{
	public const int changeElementActiveSkill = 0x0004;
	public const int eraseElementActiveSkill = 0x0008;
	public const int changeElementBossSkill = 0x0010;
	public const int init = 0x0020;
	public const int normalEatGem = 0x0040;
	public const int tutorial = 0x0080;
	public const int unHideGem = 0x0100;
	public const int hideGem = 0x0200;

	/// <summary>
	/// Reasons whose changes should leave bombs in place; test with (reason &amp; mask) != 0.
	/// </summary>
	public const int maskForNotRemoveBomb = ChangePuzzleGemType.changeElementActiveSkill |
		                                    ChangePuzzleGemType.unHideGem | 
		                                    ChangePuzzleGemType.changeElementBossSkill |
		                                    ChangePuzzleGemType.hideGem;
		
}

public class Curve : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}

public class AnimateItem : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}


public class AnimatePrivateItem : MonoBehaviour
{
	void Start ()
	{

	}

	void Update ()
	{

	}
}
