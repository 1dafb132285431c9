/*
 * CardEvolve's Data extends BaseData with evolveMonsterId, cardId, coin and level, plus two
 * optional sections: ultimate evolve and supreme evolve.
 */
namespace GameJSON
{
    public class CardEvolve : BaseJson
    {
        public Data data;

        public class Data : BaseData
        {
            public int evolveMonsterId;
            public int cardId;
            public int coin;
            public int level;

            /// <summary>
            /// Each flag pairs with the data object declared right after it, and both data fields
            /// share the UltimateEvolveData type.
            /// </summary>
            public bool ultimateEvolve;
            public UltimateEvolveData ultimateEvolveData;

            public bool supremeEvolve;
            public UltimateEvolveData supremeEvolveData;

            /// <summary>
            /// One shape serves both evolve kinds: a stage id, a floor id and a Team.
            /// </summary>
            public class UltimateEvolveData
            {
                public int stageId;
                public int floorId;
                public Team team;
            }
        }
    }
}
