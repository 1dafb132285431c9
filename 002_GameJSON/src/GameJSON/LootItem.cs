/*
 * LootItem describes the loot an Enemy can carry: type string, item id, optional Card, amount,
 * rare flag, stackable monster strings and dragon id. Its index defaults to -1 when not set.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class LootItem
    {
        public string type;
        public int itemId;
        public int index = -1;
        public Card card;
        public int amount;
        public bool isRare;
        public string[] stackableMonsters;
        public int dragonId;
    }
}
