/*
 * EventScoreInfo's Data adds one field to BaseData: a score message string, empty by default.
 */
namespace GameJSON
{
	public class EventScoreInfo : BaseJson
	{
		public Data data;

		public class Data : BaseData
		{
			public string scoreMsg = string.Empty;
		}
	}
}
