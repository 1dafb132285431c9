/*
 * TokenExchangeMonster's Data adds one field to BaseData: an integer array of card ids.
 */
namespace GameJSON
{
	public class TokenExchangeMonster : BaseJson
	{
		public Data data;
		public class Data: BaseData
		{
			public int[] cardIds;
		}
	}
}
