// The signed-in user's side in the guild warfare (guild score and rank, the user's group, bonus and battle end times,
// raid floors, limited attack monsters, wave and defense points), as the screens outside GameJSON name it: the
// server's own GameJSON.GuildWarfareUser, as Game's guild warfare requests set it (GuildWarfareManager.warfareUser).
global using GuildWarfareUser = GameJSON.GuildWarfareUser;
