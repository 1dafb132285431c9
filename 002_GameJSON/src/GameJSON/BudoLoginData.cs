/*
 * BudoLoginData carries reward, battle and started flags, plus an image URL and a message that are
 * both empty by default.
 */
namespace GameJSON
{
	public class BudoLoginData
	{
		public bool rewardEnable;
		public bool battleEnable;
		public bool started;
		public string imgUrl = string.Empty;
		public string message = string.Empty;
	}
}
