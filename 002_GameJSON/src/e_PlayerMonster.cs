/// <summary>
/// The team's slots (PlayerMonsterInstance._team) by name: setTeam1 is the first slot, the
/// leader's.
/// </summary>
public enum e_PlayerMonster
{
	setTeam1 = 0,
}
