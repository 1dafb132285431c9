
/*
 * MurchantPurchase's Data extends BaseData with stackable monster ids, a cardCompensated integer,
 * a Card and card ids.
 */
namespace GameJSON
{
    public class MurchantPurchase : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public int[] stackableMonsterIds;
            public int cardCompensated;
            public Card card;
            public int[] cardIds;
        }
    }
}
