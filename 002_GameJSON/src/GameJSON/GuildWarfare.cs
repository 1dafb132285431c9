namespace GameJSON
{
	// Token: 0x020045B6 RID: 17846
	public class GuildWarfare
	{
	}
}
