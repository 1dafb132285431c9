/*
 * Enemy describes one enemy of a Wave: monster id, level, characteristic, optional Extras, loot,
 * position offsets, skills and dialog lines. Through child and nextEnemy, one Enemy can head a
 * chain of further Enemy objects; null ends the chain. The four guildWar stats start at -1 rather
 * than 0 when nothing sets them.
 */
using Newtonsoft.Json;

namespace GameJSON
{
    public class Enemy
    {
        public int monsterId;
        public int level;
        public int characteristic;
        public Extras extras;
        public Enemy child;
        public int dragonId;
        public LootItem lootItem;
        public float offsetX;
        public float offsetY;
        public int[] skillList;
        public int positionType;
        public int effectType;
        public int isRareAppear;
        public int singlePlayerPVEScore;
        public Enemy nextEnemy;
        public string[] personalDialogData;
        public int escapeTurn;
        public int guildWarHp = -1;
        public int guildWarAttack = -1;
        public int guildWarDefense = -1;
        public int guildWarAttackDuration = -1;

        /// <summary>
        /// In Extras, HP, attack, defense and attackDuration default to -1. cdLock,
        /// initAttackDuration, iconId and remainAfterDefeat default to false or 0.
        /// </summary>
        public class Extras
        {
            public bool cdLock;
            public int initAttackDuration;
            public int HP = -1;
            public int attack = -1;
            public int defense = -1;
            public int attackDuration = -1;
            public int iconId;
            public bool remainAfterDefeat;
        }
    }
}
