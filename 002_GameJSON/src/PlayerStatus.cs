/// <summary>
/// A status on the player's team (buffs from active skills, bad statuses from enemies), shown as
/// an icon with the turns left. Activate puts the effect on (usually by subscribing to the skill
/// events), DeActivate takes it off; FunctionCalledEachEndRound counts a turn down at the end of
/// each whole round and reports (true) when the status has ended. Statuses of one grouping can
/// combine (canCombineNum stacks left). Save writes the status so a restored battle can rebuild it.
/// </summary>
public class PlayerStatus : UnityEngine.Object
{
	/// <summary>Save tags of the statuses that write their kind from this enum.</summary>
	public enum PlayerStatusName
	{
		CANNOT_RECOVER_STATUS = 1001,
		CHANGE_ATTACK_ELEMENT_AND_SINGLE_ATTACK_UP_STATUS = 1002,
		SAVE_COMBO = 1003,
	}

	public int id;
	public int turnLeft;
	public int _numOfTurn;
	public int[] grouping;
	public IconIndex iconIndex;
	public PlayerMonsterInstance _playerMonsterInstance;

	/// <summary>Ends the status at the next round end, whatever turns are left.</summary>
	public bool forceEndStatus;

	/// <summary>Stacks this status may still take from statuses of its grouping.</summary>
	public int canCombineNum;
	public int maxCanCombineNum;

	/// <summary>Slot of a status held per player monster (its team position).</summary>
	public int indexForPlayerMonsterStatus;
	/// <summary>The monster id the per-monster status belongs to.</summary>
	public int monsterIdForForPlayerMonsterStatus;

	/// <summary>The turns left as the icon shows them (blank for statuses that never count down).</summary>
	public virtual string turnLeftDisplay
	{
		get { return turnLeft >= 9999 ? string.Empty : turnLeft.ToString(); }
	}

	public virtual void Activate()
	{
	}

	public virtual void DeActivate()
	{
	}

	/// <summary>
	/// One whole round passed: a turn is counted down; true when the status ended (no turns left
	/// or forced), after DeActivate.
	/// </summary>
	public virtual bool FunctionCalledEachEndRound()
	{
		turnLeft--;
		_InsideFuncCalledEachEndRound();
		if (turnLeft <= 0 || forceEndStatus)
		{
			DeActivate();
			return true;
		}
		return false;
	}

	/// <summary>Work of a status at each round end, before the turn check.</summary>
	protected virtual void _InsideFuncCalledEachEndRound()
	{
	}

	public virtual void FunctionCalledEachEnemyRound(ref float delayTime)
	{
	}

	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	/// <summary>
	/// A status of the same grouping is added again: this one takes one more stack (it is
	/// re-applied with the stack count) and keeps the longer of the two turn counts.
	/// </summary>
	public void Combine(PlayerStatus other)
	{
		if (canCombineNum <= 0 || other == null)
		{
			return;
		}
		DeActivate();
		canCombineNum--;
		if (other.turnLeft > turnLeft)
		{
			turnLeft = other.turnLeft;
		}
		Activate();
	}

	/// <summary>The status's skill outcome may run (there is one, and the status has not ended).</summary>
	public bool CanActivateSkillOutcome(SkillOutcome skillOutcome)
	{
		return skillOutcome != null && !forceEndStatus && turnLeft > 0;
	}
}
