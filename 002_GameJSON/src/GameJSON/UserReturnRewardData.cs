/*
 * UserReturnRewardData is one entry: an id, a type, and title and value strings that default to
 * empty.
 */
namespace GameJSON
{
	public class UserReturnRewardData
	{
		public int id;
		public int type;
		public string title = string.Empty;
		public string value = string.Empty;
	}
}
