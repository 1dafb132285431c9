/*
 * Reward describes one entry of UserRewardList.Data.rewards: id, type, value, title, claimed and
 * expired held as ints, category, guild war owner details, and monster ids. rewardQuantity
 * defaults to 1 and claimEnable defaults to true, so an entry that sets neither reads as one
 * claimable item.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class Reward
    {
        public string rewardId;
        public int rewardType;
        public string rewardValue;
        public string title;
        public int claimed;
        public string extraValue;
        public int expired;
        public string category;
        public string categoryValue;
        public string guildWarOwnerName = string.Empty;
        public string guildWarOwnerUid = string.Empty;
        public string guildWarRewardInfo = string.Empty;
        /// <summary>
        /// guildWarItemCanClaim is a separate bool from claimEnable above; the two are independent
        /// fields.
        /// </summary>
        public bool guildWarItemCanClaim;
        public int claimedTime;
        public int[] monsterIds;
        public int rewardQuantity = 1;
        public bool claimEnable = true;
    }
}
