/*
 * Response listing a user's rewards. Data extends BaseData with the Reward array and further
 * fields: a Card, card ids, claimedSoul, compensation counts, the claimed count, the item amount,
 * the machine effect type, and monster id arrays. arenaUser sits beside data at the top level.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class UserRewardList : BaseJson
    {
        public Data data;
        public ArenaUser arenaUser;

        public class Data : BaseData
        {
            public Reward[] rewards;
            public Card card;
            public int[] cardIds;
            public int claimedSoul;
            public int diamondCompensated;
            public int claimed;
            public int cardCompensated;
            /// <summary>
            /// These two arrays match the ones in CheckinRedeem.Data and GuildMissionClaim.Data.
            /// </summary>
            public int[] stackableMonsterIds;
            public int[] extraStackableMonsterId;
            public int itemAmount;
            public int machineEffectType;
            public int[] monsterIds;
            public string[] claimedMonster;
        }
    }
}
