namespace GameJSON
{
    /// <summary>
    /// The signed-in user as the server sends it in the user field of a reply.
    /// </summary>
    public partial class User : BaseUser
    {
        public int servertime;
        public int coin;
        public int diamond;
        public int soul;
        public int currentStamina;
        /// <summary>
        /// When a stamina point was last added (a time stamp of the server's clock).
        /// </summary>
        public int lastStaminaRecharge;
        public int currentMultiplayStamina;
        public int inventoryCapacity;
        public int runesInventoryCapacity;
        public int teamRoom;
        public int subNameId;
        public int helperCardId;
        public int helperCraftId;
        public int rentHelperSpecialOfferAmount;
        // The world map slot machine's attempts left.
        public WorldmapSlotMachineInfo worldmapSlotMachineData;
        public KuJiDrawUser[] kujiDraw;
        public ConsumeOptions consumeOptions;
        /// <summary>
        /// One entry per floor: "floorId|star1|star2|star3|achievementUnlock".
        /// </summary>
        public string[] userStars;
        /// <summary>
        /// The user's teams in order, ';' between them: each the card ids of its five slots, "cardId,cardId,..." (0:
        /// empty), then '|' and the rune ids on them, as user/team/save sends them.
        /// </summary>
        public string teams;
    }
}
