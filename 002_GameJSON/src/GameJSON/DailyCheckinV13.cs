namespace GameJSON
{
    /// <summary>
    /// The V13 daily check-in reply: the user envelope, the day's rewards (in the client's reward
    /// form), the card gained, if any, and the stackable monsters gained.
    /// </summary>
    public class DailyCheckinV13 : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public global::Reward[] rewards;
            public Card card;
            public int[] stackableMonsterIds;
        }
    }

    /// <summary>
    /// The pre-enter floor information request's reply (urgent floor times), as UrgentFloorUpdate.
    /// </summary>
    public class V14UrgentFloorUpdate : UrgentFloorUpdate
    {
    }
}
