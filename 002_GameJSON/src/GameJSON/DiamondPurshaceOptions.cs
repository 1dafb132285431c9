/*
 * DiamondPurshaceOptions' Data extends BaseData with a PurchaseOption array named diamonds.
 */
namespace GameJSON
{
	public class DiamondPurshaceOptions: BaseJson
	{
		public Data data;
		public class Data : BaseData
		{
			public PurchaseOption[] diamonds;
        }
	}
}
