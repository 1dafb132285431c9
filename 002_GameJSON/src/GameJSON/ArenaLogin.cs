namespace GameJSON
{
	// Token: 0x02004598 RID: 17816
	public class ArenaLogin : BaseJson
	{
		// Token: 0x04017EC0 RID: 98240
		public ArenaUserData data;
	}
}
