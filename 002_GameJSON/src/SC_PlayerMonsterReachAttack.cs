/// <summary>
/// Valid when the summed current attack of the chosen members is at least attackRequired.
/// </summary>
public class SC_PlayerMonsterReachAttack : SkillCondition
{
	readonly float _attackRequired;
	readonly GetPlayersObj _getPlayersObj;

	public SC_PlayerMonsterReachAttack(float attackRequired, PlayerMonsterGetType type, int[] values = null)
	{
		_attackRequired = attackRequired;
		_getPlayersObj = new GetPlayersObj(type, values);
	}

	protected override void _Activate()
	{
	}

	protected override void _DeActivate()
	{
	}

	public override bool IsValid()
	{
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (players == null) return false;
		float total = 0f;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null) total += players[i].mData.mAttack;
		}
		return total >= _attackRequired;
	}
}
