using UnityEngine;

/// <summary>
/// Base of the active skills whose effect is a status put on enemies (poison, burning, freeze,
/// delay...). While an enemy attribute blocks enemy statuses (blockedEnemyStatusActiveSkill above
/// zero) these skills cannot be used.
/// </summary>
public abstract class EnemyStatusActiveSkill : ActiveSkill
{
	/// <summary>Number of enemy attributes in effect that block enemy statuses.</summary>
	public static int blockedEnemyStatusActiveSkill;

	/// <summary>Status grouping numbers of the status the skill puts on enemies.</summary>
	public protectedIntArray _grouping;
	/// <summary>Skill id handed to the status.</summary>
	public int _id;
	/// <summary>Turns the status lasts.</summary>
	public int _numOfTurn;

	protected EnemyStatusActiveSkill()
	{
	}

	public override bool CheckCanUse()
	{
		return blockedEnemyStatusActiveSkill <= 0 && base.CheckCanUse();
	}
}
