/// <summary>
/// The music an enemy on the field brings (Labyrinth.CheckEnemyMonsterBGM answers a TOS.BgmId):
/// EnemyMonsterBGM.None is the answer when no enemy brings any, so the callers keep the floor's
/// own music then.
/// </summary>
public partial class Sound1
{
	public static class EnemyMonsterBGM
	{
		public const TOS.BgmId None = TOS.BgmId.NONE;
	}
}
