/// <summary>
/// Holds the parameters of a player-monster query and runs it again through
/// SkillInstance.GetPlayerMonstersByType on each read of Value, passing null as the last argument.
/// SetPlayerMonsterInstance swaps the monster that is passed in, which changes the result of later
/// reads.
/// </summary>
public class GetPlayersObj
{
	public readonly PlayerMonsterGetType _type;
	public readonly GetPlayersOption _option;
	public readonly int[] _args;
	private PlayerMonsterInstance _playerMonster;
	private readonly bool _isReverse;

	public PlayerMonsterInstance[] Value
	{
		get
		{
			return SkillInstance.GetPlayerMonstersByType(_type, _args, _playerMonster, _option, null);
		}
	}

	public void SetPlayerMonsterInstance(PlayerMonsterInstance playerMonster)
	{
		_playerMonster = playerMonster;
	}

	public GetPlayersObj(PlayerMonsterGetType type, int[] args = null, PlayerMonsterInstance playerMonster = null, GetPlayersOption option = GetPlayersOption.None)
	{
		_type = type;
		_args = args;
		_playerMonster = playerMonster;
		_option = option;
	}
}
