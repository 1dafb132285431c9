/*
 * CardMerge's Data extends BaseData with coin and bonus integers and a single Card.
 */
namespace GameJSON
{
    public class CardMerge : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public int coin;
            public int bonus;
            public Card card;
        }
    }
}
