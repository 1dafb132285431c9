using UnityEngine;

/// <summary>
/// Base of the active skills whose effect is a player status (lab.AddStatus in Activate). The
/// status gets the skill's id, its number of turns and its grouping: statuses sharing a grouping
/// number replace each other, up to _canCombineNum of them may stand together.
/// </summary>
public abstract class PlayerStatusActiveSkill : ActiveSkill
{
	/// <summary>Status grouping numbers of the status the skill adds.</summary>
	public protectedIntArray _grouping;
	/// <summary>Skill id handed to the status.</summary>
	public int _id;
	/// <summary>Turns the status lasts.</summary>
	public int _numOfTurn;
	/// <summary>How many statuses of the same grouping may stand together (-1: no limit set).</summary>
	public int _canCombineNum = -1;

	protected PlayerStatusActiveSkill()
	{
	}
}
