/*
 * TokenExchangeMonsterEventInfo gives a monster limit, start and end times, and a display message
 * that is empty by default.
 */
namespace GameJSON
{
	public class TokenExchangeMonsterEventInfo
	{
		public int monsterLimit;
		public int startTime;
		public int endTime;
		public string displayMessage = string.Empty;
	}
}
