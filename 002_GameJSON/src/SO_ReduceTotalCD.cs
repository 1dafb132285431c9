/// <summary>
/// Cuts the skill cooldown of the chosen members by amount at once.
/// </summary>
public class SO_ReduceTotalCD : SkillOutcome
{
	readonly GetPlayersObj _getPlayersObj;
	readonly int _amount;

	public SO_ReduceTotalCD(GetPlayersObj getPlayersObj, int amount)
	{
		_getPlayersObj = getPlayersObj ?? new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM);
		_amount = amount;
	}

	protected override void _Activate()
	{
		if (RestoreGameplay.isRestoring) return;
		_getPlayersObj.SetPlayerMonsterInstance(_caster);
		PlayerMonsterInstance[] players = _getPlayersObj.Value;
		if (players == null) return;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null) players[i].ReduceCD(_amount);
		}
	}

	protected override void _DeActivate()
	{
	}
}
