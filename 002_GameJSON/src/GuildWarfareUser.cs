/// <summary>
/// The signed-in user's side in the guild warfare, as the screens outside GameJSON name it: the
/// server's GameJSON.GuildWarfareUser (guild score and rank, the user's group, bonus and battle
/// end times, raid floors, limited attack monsters, wave and defense points).
/// </summary>
public class GuildWarfareUser : GameJSON.GuildWarfareUser
{
	public GuildWarfareUser()
	{
	}
}
