namespace GameJSON
{
	// Token: 0x020045BA RID: 17850
	public class GuildWarfareUserData
	{
	}
}
