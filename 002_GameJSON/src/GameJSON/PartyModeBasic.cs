/*
 * PartyModeBasic gives an integer enable value, a party group id that defaults to -1, and two
 * pairs of start and end times: one general and one for battle.
 */
namespace GameJSON
{
	public class PartyModeBasic
	{
		public int enable;
		public int partyGpId = -1;
		public int startTime;
		public int endTime;
		public int battleStartTime;
		public int battleEndTime;
	}
}
