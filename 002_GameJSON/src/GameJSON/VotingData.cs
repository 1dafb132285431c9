/*
 * VotingData gives a vote id and start and end times, all -1 by default, plus a URL that is empty
 * by default.
 */
namespace GameJSON
{
	public class VotingData
	{
		public int startTime = -1;
		public int endTime = -1;
		public int voteId = -1;
		public string url = string.Empty;
	}
}
