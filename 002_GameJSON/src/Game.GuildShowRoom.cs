/// <summary>
/// A guild show room; the "guild/showroom" reply has this shape too (its rooms under data), so
/// it is read straight into it.
/// </summary>
public partial class Game
{
	public partial class GuildShowRoom : GameJSON.BaseJson
	{
		public GameJSON.GuildShowRoom.Data data;

		public string roomName = string.Empty;
		public string roomDesc = string.Empty;
		public GameJSON.GuildShowRoomItemData[] items = new GameJSON.GuildShowRoomItemData[0];
	}
}
