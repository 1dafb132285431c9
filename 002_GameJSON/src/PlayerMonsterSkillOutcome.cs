using System.Linq;

/// <summary>
/// Base of the outcomes that work on a set of player monsters, picked by a PlayerMonsterGetType
/// and its arguments around the caster (Set). SetOri keeps the first pick, for outcomes that must
/// undo their change on exactly the monsters they changed.
/// </summary>
public abstract class PlayerMonsterSkillOutcome : SkillOutcome
{
	protected PlayerMonsterGetType _getType;
	protected int[] _getArgs;
	/// <summary>The monsters the outcome works on now.</summary>
	public PlayerMonsterInstance[] availablePlayerMonsterInstance = new PlayerMonsterInstance[0];
	/// <summary>The monsters picked when the outcome was switched on.</summary>
	public PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance = new PlayerMonsterInstance[0];
	/// <summary>Turns the outcome lasts, for outcomes held by a status (0: no limit).</summary>
	protected int _numOfTurn;

	protected PlayerMonsterSkillOutcome(PlayerMonsterGetType type, int[] args)
	{
		_getType = type;
		_getArgs = args;
	}

	/// <summary>Picks the monsters by the outcome's type around the given monster.</summary>
	public void Set(PlayerMonsterInstance playerMonster)
	{
		availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_getType, _getArgs, playerMonster, GetPlayersOption.None);
	}

	/// <summary>Keeps a copy of the pick made now.</summary>
	public void SetOri(PlayerMonsterInstance playerMonster)
	{
		oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_getType, _getArgs, playerMonster, GetPlayersOption.None).ToArray();
	}
}
