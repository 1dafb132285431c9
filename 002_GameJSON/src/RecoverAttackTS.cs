/// <summary>
/// Team skill: the card-id members (the whole team with wholeTeam) gain attack equal to their
/// original recovery times rate.
/// </summary>
public class RecoverAttackTS : PartySkill
{
	readonly float _rate;
	readonly bool _wholeTeam;

	public RecoverAttackTS(float rate, bool wholeTeam = false)
	{
		_rate = rate;
		_wholeTeam = wholeTeam;
	}

	protected override void _Activate()
	{
		PlayerMonsterInstance[] players = _wholeTeam
			? new GetPlayersObj(PlayerMonsterGetType.WHOLE_TEAM).Value
			: GetValidPlayerMonster(_cardIDs);
		if (players == null) return;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] == null) continue;
			players[i].mData.mAttackManager.Add(players[i].mData.mOriRecover * _rate, this);
		}
	}
}
