/*
 * BingoEventInfo gives an enable flag, image and page URLs, a message, integer start and end
 * times, an integer array of display numbers and a winner flag.
 */
namespace GameJSON
{
	public class BingoEventInfo
	{
		public bool enable;
		public string imgUrl = string.Empty;
		public string url = string.Empty;
		public string message = string.Empty;
		public int startTime;
		public int endTime;
		public int[] displayNumber;
        public bool isBingoEventWinner;
	}
}
