/*
 * AdButtonInfo holds one ad button's integer start and end times, plus link and image URLs that
 * are empty strings by default.
 */
namespace GameJSON
{
	public class AdButtonInfo
	{
		public int startTime;
		public int endTime;
		public string linkUrl = string.Empty;
		public string imageUrl = string.Empty;
	}
}
