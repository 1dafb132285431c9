/// <summary>
/// Where a player of a multiplayer game is (MultiPlay_PlayerResult, from the rank the server
/// reports: -2 quit, -1 over time, 0 still in battle, else completed).
/// </summary>
public enum PLAYER_BATTLE_STATE
{
	STATE_IN_BATTLE,
	STATE_COMPLETE,
	STATE_OVERTIME,
	STATE_USER_QUIT,
}
