/*
 * ExpressInfo pairs three string arrays (top leaders, monsters and nurtures) with a last-update
 * time each, and every time starts at -1 until set.
 */
namespace GameJSON
{
	public class ExpressInfo
	{
		public int topLeadersLastUpdateTIme = -1;
		public string[] topLeader;
		public int topMonstersLastUpdateTIme = -1;
		public string[] topMonsters;
		public int topNurturesLastUpdateTIme = -1;
		public string[] topNurtures;
	}
}
