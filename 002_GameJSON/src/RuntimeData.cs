/*
 * Holds client-side runtime state and plain data classes nested in the partial Game class. The
 * sorting and mini-game properties write through to IMPlayerPrefManager, so their values live in
 * the shared preference store rather than in the object. Several properties are computed on every
 * read. Team snapshots are rebuilt from a string, stamina costs are halved inside bonus windows,
 * and bonus checks compare the current time against stored start and end stamps. DailyCheckinItem
 * and MergeSkillInfo build their contents once, in their constructors, by parsing delimited server
 * strings and filling localized text templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Game
{
    public partial class RuntimeData
    {
        /// <summary>
        /// The value is kept in the preference store under "MINIGAME_SCORE", so it persists across
        /// sessions and every instance sees the same number.
        /// </summary>
        public int miniGameRanking
        {
            get
            {
                // The getter goes to the store on each read and returns 0 when nothing has been
                // saved yet.
                return IMPlayerPrefManager.GetInt("MINIGAME_SCORE", 0);
            }
            set
            {
                _miniGameRanking = value;
                // This write to the store is what a later get reads back, so the new value is
                // visible through the property as soon as the setter returns.
                IMPlayerPrefManager.SetInt("MINIGAME_SCORE", value);
            }
        }

        public class EventLuckyDrawCountInfo
        {
            public int luckyDrawId;
            public int drawCount;
        }

        /// <summary>
        /// Remembers the chosen sort order for each list screen. Apart from rewardList, every
        /// property reads and writes its own preference key. Each getter checks HasKey first,
        /// because the default it must return when nothing is stored differs per screen and is
        /// often not 0. The GetInt fallback of 0 is only reached once the key exists. A stored
        /// value is found only through its exact key string, so renaming a key silently returns
        /// screens to their defaults.
        /// </summary>
        public class CurrentSortingType
        {
            /// <summary>
            /// This is a plain field and is not persisted. It starts at Norm for every new instance
            /// and is lost when the object goes away.
            /// </summary>
            public int rewardList = (int)SortType.Norm;

            /// <summary>
            /// Typed as SortType rather than int. The stored int is cast back to the enum, and
            /// level order (Lv) is used until a value has been saved.
            /// </summary>
            public SortType gallery
            {
                get { return (SortType)(IMPlayerPrefManager.HasKey("SORTING_TYPE__GALLERY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__GALLERY", 0) : (int)SortType.Lv); }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__GALLERY", (int)value); }
            }
            /// <summary>
            /// Member lists default to Stage ordering when no choice is stored. The enum value is
            /// stored as its int.
            /// </summary>
            public SortType guildMemberList
            {
                get { return (SortType)(IMPlayerPrefManager.HasKey("SORTING_TYPE__GUILD_MEMBER_LIST") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__GUILD_MEMBER_LIST", 0) : (int)SortType.Stage); }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__GUILD_MEMBER_LIST", (int)value); }
            }
            public int inventory
            {
                // Same HasKey-then-GetInt pattern that most of the int properties below use, here
                // with a Norm default.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__INVENTORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__INVENTORY", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__INVENTORY", value); }
            }
            public int team
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__TEAM") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__TEAM", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__TEAM", value); }
            }
            public int helper
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__HELPER") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__HELPER", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__HELPER", value); }
            }
            public int sell
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__SELL") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__SELL", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__SELL", value); }
            }

            public int runeSell
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNESELL") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNESELL", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNESELL", value); }
            }

            public int essenceSell
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__ESSENCESELL") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__ESSENCESELL", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__ESSENCESELL", value); }
            }
            public int upgrade
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__UPGRADE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__UPGRADE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__UPGRADE", value); }
            }

            /// <summary>
            /// Friend screens default to Stage rather than Norm, matching guildMemberList.
            /// </summary>
            public int friends
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__FRIENDS") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__FRIENDS", 0) : (int)SortType.Stage; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__FRIENDS", value); }
            }
            public int friendSelector
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__FRIEND_SELECTOR") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__FRIEND_SELECTOR", 0) : (int)SortType.Stage; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__FRIEND_SELECTOR", value); }
            }
            /// <summary>
            /// The ally list is the only one that falls back to Skill order.
            /// </summary>
            public int ally
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__ALLY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__ALLY", 0) : (int)SortType.Skill; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__ALLY", value); }
            }
            public int stories
            {
                // The property is named stories, but the key is "SORTING_TYPE__STORY". Both must
                // stay as they are for saved values to be found. The default is Bestiary.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__STORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__STORY", 0) : (int)SortType.Bestiary; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__STORY", value); }
            }
            public int runeInventory
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNEINVENTORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNEINVENTORY", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNEINVENTORY", value); }
            }
            public int runeInventoryUpgrade
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNEINVENTORY_UPGRADE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNEINVENTORY_UPGRADE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNEINVENTORY_UPGRADE", value); }
            }

            public int essenceInventory
            {
                // This key and the one for essenceInventoryUpgrade use a single underscore after
                // SORTING_TYPE, unlike the other keys. Changing them would leave already saved
                // choices unread.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE_ESSENCEINVENTORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE_ESSENCEINVENTORY", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE_ESSENCEINVENTORY", value); }
            }

            public int essenceInventoryUpgrade
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE_ESSENCEINVENTORY_UPGRADE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE_ESSENCEINVENTORY_UPGRADE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE_ESSENCEINVENTORY_UPGRADE", value); }
            }

            public int runeTeam
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNETEAM") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNETEAM", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNETEAM", value); }
            }
            public int runeHelper
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNEHELPER") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNEHELPER", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNEHELPER", value); }
            }
            public int runeHelperGuild
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNEHELPER_GUILD") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNEHELPER_GUILD", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNEHELPER_GUILD", value); }
            }
            public int lastRuneInventory
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNEINVENTORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNEINVENTORY", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNEINVENTORY", value); }
            }

            public int lastRuneInventory_Upgrade
            {
                // The key ends in mixed-case "_Upgrade". Exact spelling and case matter for the
                // lookup, so it must not be normalized to match its neighbours.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNEINVENTORY_Upgrade") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNEINVENTORY_Upgrade", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNEINVENTORY_Upgrade", value); }
            }

            // 精华使用
            public int lastEssenceInventory
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTESSENCEINVENTORY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTESSENCEINVENTORY", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTESSENCEINVENTORY", value); }
            }

            public int lastEssenceInventoryUpgrade
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTESSENCEINVENTORY_UPGRADE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTESSENCEINVENTORY_UPGRADE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTESSENCEINVENTORY_UPGRADE", value); }
            }

            public int embedSelect
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__EMBEDSELECT") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__EMBEDSELECT", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__EMBEDSELECT", value); }
            }

            public int lastRuneTeam
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNETEAM") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNETEAM", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNETEAM", value); }
            }
            public int lastRuneHelper
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNEHELPER") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNEHELPER", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNEHELPER", value); }
            }
            public int lastRuneHelperGuild
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNEHELPER_GUILD") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNEHELPER_GUILD", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNEHELPER_GUILD", value); }
            }

            /// <summary>
            /// Both rune gallery properties default to Lv, like gallery, rather than Norm.
            /// </summary>
            public int RuneGallery
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RUNEGALLERY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RUNEGALLERY", 0) : (int)SortType.Lv; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RUNEGALLERY", value); }
            }

            public int lastRuneGallery
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__LASTRUNEGALLERY") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__LASTRUNEGALLERY", 0) : (int)SortType.Lv; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__LASTRUNEGALLERY", value); }
            }

            public int rankList
            {
                // Rank lists default to RankPoint ordering.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__RANKLIST") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__RANKLIST", 0) : (int)SortType.RankPoint; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__RANKLIST", value); }
            }
            
            public int mailContactList
            {
                // With no saved choice, this getter returns SortType.Unknown as an int.
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__MAILCONTACTLIST") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__MAILCONTACTLIST", 0) : (int)SortType.Unknown; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__MAILCONTACTLIST", value); }
            }

            public int title
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__TITLE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__TITLE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__TITLE", value); }
            }

            public int changeTitle
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__CHANGE_TITLE") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__CHANGE_TITLE", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__CHANGE_TITLE", value); }
            }

            public int arenaDefenseTeam
            {
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__ARENA_DEFENSE_TEAM") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__ARENA_DEFENSE_TEAM", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__ARENA_DEFENSE_TEAM", value); }
            }
            /// <summary>
            /// Another enum-typed property. It converts to and from int just as gallery does and
            /// defaults to Lv.
            /// </summary>
            public SortType tokenSelectMonster
            {
                get { return (SortType)(IMPlayerPrefManager.HasKey("SORTING_TYPE__TOKEN_SELECT_MONSTER") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__TOKEN_SELECT_MONSTER", 0) : (int)SortType.Lv); }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__TOKEN_SELECT_MONSTER", (int)value); }
            }
            
            public int convertIngredient
            {
                // Same pattern as the rest: Norm until a value is written under
                // "SORTING_TYPE__CONVERT_INGREDIENT".
                get { return IMPlayerPrefManager.HasKey("SORTING_TYPE__CONVERT_INGREDIENT") ? IMPlayerPrefManager.GetInt("SORTING_TYPE__CONVERT_INGREDIENT", 0) : (int)SortType.Norm; }
                set { IMPlayerPrefManager.SetInt("SORTING_TYPE__CONVERT_INGREDIENT", value); }
            }
        }   // class CurrentSortingType

        /// <summary>
        /// Snapshot of the data chosen before a play session starts. The team is kept in serialized
        /// form so later edits to the live team do not change the snapshot.
        /// </summary>
        public class DataBeforeGamePlay
        {
            public Helper helper;
            public User user;
            public Stage stage;
            public Floor floor;
            public List<int> collectedMonstersId;

            /// <summary>
            /// Holds the only stored copy of the team. The team property converts to and from this
            /// string.
            /// </summary>
            private string teamString;

            public Team team
            {
                // Stores value.ToString(), so only what Team's string form carries survives the
                // round trip.
                set { teamString = value.ToString(); }
                // A new Team is built from the string on every read. Changes made to the returned
                // object are not saved unless the team is assigned again.
                get { return new Team(teamString); }
            }

            /// <summary>
            /// Compares the snapshot team with runtimeData.user.currentTeam, slot by slot. A card
            /// from the current team is returned when both slots hold a card with the same cardId,
            /// the snapshot card's soul is greater than the current card's soul, and the current
            /// card canRefine. Example: in one slot the snapshot has soul 5 and the current team
            /// has soul 3, with the same id and canRefine true, so that slot's current card is
            /// added.
            /// </summary>
            public List<Card> maxChargedCards
            {
                get
                {
                    List<Card> cards = new List<Card>();
                    // Read once, before the loop, so every slot is compared against the same
                    // current team object.
                    Team thisTeam = runtimeData.user.currentTeam;

                    // team is read here only once, so the string is parsed into a Team a single
                    // time per call. ToList copies the entries before the ForEach runs.
                    team.cards.ToList().ForEach((cardDict) =>
                    {
                        // The checks run in order and stop at the first false. Null slots on
                        // either side are excluded before cardId, soul or canRefine is read.
                        if (cardDict.Value != null
                        && thisTeam.cards[cardDict.Key] != null
                        && cardDict.Value.cardId == thisTeam.cards[cardDict.Key].cardId
                        && cardDict.Value.soul > thisTeam.cards[cardDict.Key].soul
                        && thisTeam.cards[cardDict.Key].canRefine)
                        {
                            // The card added comes from the current team, not the snapshot.
                            cards.Add(thisTeam.cards[cardDict.Key]);
                        }
                    });
                    return cards;
                }
            }
        }   // class DataBeforeGamePlay

        public class WorldMap_SlotMachineReward
        {
            /// <summary>
            /// Allocated with three entries, so the array always has length 3 unless it is
            /// replaced.
            /// </summary>
            public int[] resultPattern = new int[3];
            public List<Reward> rewards = new List<Reward>();
        }
        public class GuildMissionRewards
        {
            public int rewardGuildExp;
            public int rewardGuildGold;
            public int rewardKeys;
            /// <summary>
            /// Starts as an empty list rather than null, so readers can enumerate it without a null
            /// check.
            /// </summary>
            public List<int> rewardMonsterIds = new List<int>();
        }

        /// <summary>
        /// Pairs a floor id with start and end times held as plain ints.
        /// </summary>
        public class multiplayRankFloor
        {
            public int floorId;
            public int startTime;
            public int endTime;
        }

        public class MultiplaySkilDrawInfo
        {
            public List<int> skillGp1 = new List<int>();
            public List<int> skillGp2 = new List<int>();
            public List<int> skillGp3 = new List<int>();
            public List<int> skillGp4 = new List<int>();
            public List<int> skillGp5 = new List<int>();

            /// <summary>
            /// Empties the five group lists in place without replacing them, so any other code
            /// holding one of these lists sees it empty too.
            /// </summary>
            public void ResetSkillDrawInfo()
            {
                skillGp1.Clear();
                skillGp2.Clear();
                skillGp3.Clear();
                skillGp4.Clear();
                skillGp5.Clear();
            }
        }
        public class MultiplaySkillRateInfo
        {
            public List<int> skillRate1 = new List<int>();
            public List<int> skillRate2 = new List<int>();
            public List<int> skillRate3 = new List<int>();
            public List<int> skillRate4 = new List<int>();
            public List<int> skillRate5 = new List<int>();
            public List<int> skillRate6 = new List<int>();
            public List<int> skillRate7 = new List<int>();
            public List<int> skillRate8 = new List<int>();
            public List<int> skillRate9 = new List<int>();
            public List<int> skillRate10 = new List<int>();
            public List<int> skillRate11 = new List<int>();

            /// <summary>
            /// Clears all eleven rate lists in place. Like the draw-info reset, it keeps the same
            /// list objects.
            /// </summary>
            public void ResetSkillRateInfo()
            {
                skillRate1.Clear();
                skillRate2.Clear();
                skillRate3.Clear();
                skillRate4.Clear();
                skillRate5.Clear();
                skillRate6.Clear();
                skillRate7.Clear();
                skillRate8.Clear();
                skillRate9.Clear();
                skillRate10.Clear();
                skillRate11.Clear();
            }
        }

        // 多人模式 및 관련 시즌 정보
        public class MultiplayData
        {
            /// <summary>
            /// Plain counters and statistics for multiplayer play. The stamina bonus time fields
            /// further down are the inputs to the computed stamina costs.
            /// </summary>
            public int currentStreak;
            public int score;
            public int maxDamage;
            public int minimumWave;
            public int battleJoinCount;
            public int completeCount;
            public int winCount;
            public int winRate;
            public int maxStreak;
            public int averageCombo;

            public int rankStaminaBonus_StartTime;
            public int rankStaminaBonus_EndTime;
            public int casualStaminaBonus_StartTime;
            public int casualStaminaBonus_EndTime;

            public string rootAlertMessage = string.Empty;
            public string casualModeDesc = string.Empty;

            /// <summary>
            /// Holds the base cost as assigned. Only the getter applies the bonus, so the stored
            /// value is never halved.
            /// </summary>
            private int _casualModeStamina;
            public int casualModeStamina
            {
                get
                {
                    // Inside the casual bonus window the cost is halved and rounded up: a base of
                    // 15 gives 7.5, which becomes 8, and a base of 1 gives 1. Outside the window
                    // the base is returned unchanged.
                    return casualStaminaBonus ?
                        Mathf.CeilToInt(_casualModeStamina / 2f) : _casualModeStamina;
                }
                set
                {
                    _casualModeStamina = value;
                }
            }
            private int _rankModeStamina;
            public int rankModeStamina
            {
                get
                {
                    // Same halving rule as casual mode but driven by the rank bonus window, for
                    // example 10 becomes 5 and 9 becomes 5.
                    return rankStaminaBonus ?
                        Mathf.CeilToInt(_rankModeStamina / 2f) : _rankModeStamina;
                }

                set
                {
                    _rankModeStamina = value;
                }
            }
            /// <summary>
            /// Evaluated on every read, so the result changes as time passes without any field
            /// being updated.
            /// </summary>
            public bool rankStaminaBonus
            {
                get
                {
                    // Both ends are inclusive, so a time exactly at the start or end stamp counts
                    // as inside the window.
                    return Common.UtcNow >= Watchdog.GetDateTime(rankStaminaBonus_StartTime)
                        && Common.UtcNow <= Watchdog.GetDateTime(rankStaminaBonus_EndTime);
                }
            }
            /// <summary>
            /// Same inclusive-window test as rankStaminaBonus, using the casual start and end
            /// fields.
            /// </summary>
            public bool casualStaminaBonus
            {
                get
                {
                    return Common.UtcNow >= Watchdog.GetDateTime(casualStaminaBonus_StartTime)
                        && Common.UtcNow <= Watchdog.GetDateTime(casualStaminaBonus_EndTime);
                }
            }
            /// <summary>
            /// Starts as an empty list of season entries.
            /// </summary>
            public List<GameJSON.MultiplaySeasonData> seasonsData = new List<GameJSON.MultiplaySeasonData>();
        }

        /// <summary>
        /// Per-player state for one multiplayer game. The nested team, battle and result objects
        /// are created with the instance, so none of them start as null.
        /// </summary>
        public class MultiplayUserInfo
        {
            public int uid;
            public int retryWave;
            public int retryRound;
            public int gameId;
            public string token = string.Empty;
            public string name = string.Empty;
            public string roomName = string.Empty;

            /// <summary>
            /// One entry per monster in the player's team, holding the level, skill, refine and
            /// skin values.
            /// </summary>
            public List<TeamData> teamData = new List<TeamData>();
            public class TeamData
            {
                public int monsterId;
                public int monsterLv;
                public int monsterSkillLv;
                public int monsterRefineLv;
                public int skinId;
            }

            /// <summary>
            /// Timing and performance figures for the battle. maxDamage is a long, while the
            /// score-related fields are ints.
            /// </summary>
            public BattleData battleData = new BattleData();
            public class BattleData
            {
                public float clientTime;
                public float completeTime;
                public float maxTime;
                public float avgCombo;
                public int timeFlag;
                public long maxDamage;
                public int moveGemRound;
                public float progress;
                public bool giveUp;
            }                                           

            /// <summary>
            /// Filled with the rank and score change once a battle has finished.
            /// </summary>
            public BattleResult battleResult = new BattleResult();
            public class BattleResult
            {
                public int rank;
                public int oldScore;
                public int scoreOffset;
                public int process;
                public int staminaCompensated;
                public int extraScore;
            }

            /// <summary>
            /// A fresh Helper is created with each MultiplayUserInfo.
            /// </summary>
            public Helper selectedhelper = new Helper();
        }                                               // class MultiplayUserInfo

        public class UpgradeBonus
        {
            public int[] upgradeBonusID;
            public int upgradeBonusStartTime;
            public int upgradeBonusEndTime;

            /// <summary>
            /// Returns true only when the id array is non-null and non-empty and the current
            /// timestamp is strictly between the start and end stamps. A timestamp equal to either
            /// stamp gives false. The stamps are read from Game.runtimeData.upgradeBonus, while the
            /// id array is this instance's own.
            /// </summary>
            public bool HasUpgradeBonus()
            {
                if (upgradeBonusID != null && upgradeBonusID.Length > 0
                    && Common.getTimeStamp() > Game.runtimeData.upgradeBonus.upgradeBonusStartTime && Common.getTimeStamp() < Game.runtimeData.upgradeBonus.upgradeBonusEndTime)
                {
                    return true;
                }
                return false;
            }

            public bool CheckUpgradeBonusByID(int seriesId)
            {
                // HasUpgradeBonus is evaluated first. Because of that, Contains never runs on a
                // null array.
                if (HasUpgradeBonus() && upgradeBonusID.Contains(seriesId))
                {
                    return true;
                }
                return false;
            }
        }

        public class SoulBonus
        {
            public int[] soulBonusID;
            public int soulBonusStartTime;
            public int soulBonusEndTime;

            /// <summary>
            /// Starts at 1 and is not changed anywhere in this class.
            /// </summary>
            public int soulBonusFactor = 1;
            public bool HasSoulBonus()
            {
                // Uses the same strict window as the upgrade bonus check. The stamps come from
                // Game.runtimeData.soulBonus, and the id array belongs to this instance.
                if (soulBonusID != null && soulBonusID.Length > 0
                    && Common.getTimeStamp() > Game.runtimeData.soulBonus.soulBonusStartTime && Common.getTimeStamp() < Game.runtimeData.soulBonus.soulBonusEndTime)
                {
                    return true;
                }
                return false;
            }

            public bool CheckSoulBonusByID(int seriesId)
            {
                // A series id counts only while the bonus window is open. Outside the window this
                // returns false even if the id is listed.
                if (HasSoulBonus() && soulBonusID.Contains(seriesId))
                {
                    return true;
                }
                return false;
            }
        }
   
        /// <summary>
        /// The values are given explicitly, so their int forms stay 0 and 1 even if members are
        /// reordered.
        /// </summary>
        public enum LaunchType
        {
            NORMAL = 0,
            QQ_HALL = 1
        };
    }   // class RuntimeData

    public class LoginEffectInfo
    {
        public int loginDayCount;
        public int effectType;
    }

    public class UserExpressInfo
    {
        /// <summary>
        /// These update times start at -1 rather than 0. The four lists start empty.
        /// </summary>
        public int topLeaderlastUpdateTime = -1;
        public int topMonsterlastUpdateTime = -1;
        public int topNurtureslastUpdateTime = -1;
        public int topStageslastUpdateTime = -1;
        public List<UserExpressDetail> topLeaderList = new List<UserExpressDetail>();
        public List<UserExpressDetail> topMonsterList = new List<UserExpressDetail>();
        public List<UserExpressDetail> topNurturesList = new List<UserExpressDetail>();
        public List<Stage> recommendedFloorList = new List<Stage>();
    }

    public class UserExpressDetail
    {
        public int rank;
        public int prevRank;
        /// <summary>
        /// Starts at -1 until a monster id is assigned.
        /// </summary>
        public int monsterId = -1;
    }

    public class MonsterEvolveData
    {
        
        public int sourceMonsterId;
        public int targetMonsterId;
        /// <summary>
        /// Holds the material ids in two forms, a string and an array. Nothing in this class keeps
        /// them in step.
        /// </summary>
        public string materialMonsterIds;
        public int[] materialMonsterIdList;
        public int evolveType;
        public int evolveIndex;
        public int replacementID;
    }

    public class RentHelperCostDetails
    {
        public int levelMin;
        public int levelMax;
        public int cost;
    }

    public class FloorScoreRewardDetails
    {
        public int score;
        public string rewardInfo = string.Empty;
    }


    /// <summary>
    /// Parses check-in reward data for the current period and the next one.
    /// </summary>
    public class DailyCheckinItem
    {
        public enum RewardType
        {
            NONE = 0,
            MONSTER = 1,
        }

        public int currStartTime;
        public int nextStartTime;
        public int currEndTime;
        public int nextEndTime;
        /// <summary>
        /// Entry 0 of dailyCheckinData describes the current period and entry 1 the next. Each has
        /// the form start|end|rewardType|rewards. The array itself must not be null. Missing
        /// entries, and entries with fewer than four '|' fields, leave that period's times at 0 and
        /// its card list empty.
        /// </summary>
        public DailyCheckinItem(string[] dailyCheckinData)
        {
            currMonsters = new List<Card>();
            nextMonsters = new List<Card>();
            currStartTime = 0;
            nextStartTime = 0;
            currEndTime = 0;
            nextEndTime = 0;
            currMonsters.Clear();
            nextMonsters.Clear();
            // A single-entry array fills only the current period. The next period keeps its zero
            // defaults.
            if (dailyCheckinData.Length >= 1)
            {
                string[] _currDailyInfoArr = dailyCheckinData[0].Split('|');
                // Requires all four fields before any field is read, so a partial entry sets none
                // of its values.
                if (_currDailyInfoArr != null && _currDailyInfoArr.Length >= 4)
                {
                    currStartTime = MParser.ParseToInt(ref _currDailyInfoArr[0], 0);
                    currEndTime = MParser.ParseToInt(ref _currDailyInfoArr[1], 0);

                    // Only reward type 1 (MONSTER) produces cards. Any other type keeps the times
                    // but leaves currMonsters empty.
                    int _rewardType = MParser.ParseToInt(ref _currDailyInfoArr[2], 0);
                    if (_rewardType == (int)RewardType.MONSTER)
                    {
                        // The rewards field is a comma-separated list of cards. For example,
                        // "5#2#10#0,7#1" yields two cards.
                        string[] _rewardInfoArr = _currDailyInfoArr[3].Split(',');

                        for (int i = 0; i < _rewardInfoArr.Length; i++)
                        {
                            // Each card token is split on '#' into up to four numbers, which
                            // GetCard reads.
                            string[] _tokenArr = _rewardInfoArr[i].Split('#');
                            // A card is added only when GetCard returns one, which happens
                            // whenever the token array is non-null.
                            Card card = GetCard(_tokenArr);
                            if (card != null)
                            {
                                currMonsters.Add(card);
                            }
                        }
                    }
                }
            }

            // Same parsing as the current period, applied to entry 1 and written to the
            // next-period fields.
            if (dailyCheckinData.Length >= 2)
            {
                string[] _nextDailyInfoArr = dailyCheckinData[1].Split('|');
                if (_nextDailyInfoArr != null && _nextDailyInfoArr.Length >= 4)
                {
                    nextStartTime = MParser.ParseToInt(ref _nextDailyInfoArr[0], 0);
                    nextEndTime = MParser.ParseToInt(ref _nextDailyInfoArr[1], 0);

                    int _rewardType = MParser.ParseToInt(ref _nextDailyInfoArr[2], 0);
                    if (_rewardType == (int)RewardType.MONSTER)
                    {
                        string[] _rewardInfoArr = _nextDailyInfoArr[3].Split(',');

                        for (int i = 0; i < _rewardInfoArr.Length; i++)
                        {
                            string[] _tokenArr = _rewardInfoArr[i].Split('#');
                            Card card = GetCard(_tokenArr);
                            if (card != null)
                            {
                                nextMonsters.Add(card);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both lists are created in the constructor, so they are never null after construction.
        /// </summary>
        public List<Card> currMonsters;
        public List<Card> nextMonsters;

        /// <summary>
        /// Builds a Card from up to four numeric fields in the order coin, type, level, cost.
        /// Returns null only for a null array.
        /// </summary>
        private Card GetCard(string[] mValues)
        {
            if (mValues == null)
            {
                return null;
            }

            // These defaults are kept for any trailing field that is absent. For example, "12#2"
            // gives coin 12, type 2, level 1 and cost 0.
            int coin = 0;
            int type = 1;
            int level = 1;
            int cost = 0;
            if (mValues.Length >= 1) coin = MParser.ParseToInt(ref mValues[0], 0);
            if (mValues.Length >= 2) type = MParser.ParseToInt(ref mValues[1], 1);
            if (mValues.Length >= 3) level = MParser.ParseToInt(ref mValues[2], 1);
            if (mValues.Length >= 4) cost = MParser.ParseToInt(ref mValues[3], 0);

            // The remaining Card arguments are fixed at 0 or false.
            return new Card(coin, type, level, 0, cost, 0, 0, false, 0);
        }
    }

    public class MergeExpGroup
    {
        public int groupId;
        public int expBonus;
    }

    public class MergeSkillInfo
    {
        public int baseMonsterId;
        public List<int> monsterIds = new List<int>();
        public NormalSkill mergeSkill;
        public string newDescription = string.Empty;

        /// <summary>
        /// Copies the base monster, the monster ids and the skill from the combined skill, then
        /// builds the description once. mergeSkill must be non-null, because its skillId is read
        /// here. Later changes to monsterIds do not update newDescription.
        /// </summary>
        public MergeSkillInfo(CombineNormalSkill cSkill)
        {
            baseMonsterId = cSkill.baseMonsterId;
            // ToList makes a separate list, so changes to this list do not affect
            // cSkill.typeValue.
            monsterIds = cSkill.typeValue.ToList();
            mergeSkill = cSkill.normalSkill;
            newDescription = GetMergeSkillDescription(mergeSkill.skillId, baseMonsterId, monsterIds.ToArray());
        }

        private string GetMergeSkillDescription(int skillId, int baseMonsterId, int[] subMonsterIds)
        {
            string desc = Locale.t("NORMAL_DESC_" + skillId);
            if (baseMonsterId > 0)
            {
                // The base monster always fills @monster1. With a base id of 0 or less, the
                // placeholder text is left in place.
                desc = desc.Replace("@monster1", Locale.t("MONSTER_" + baseMonsterId));
            }
            // Each sub id at index i fills @monster(i + 2). For subs {10, 20, 30}, @monster2,
            // @monster3 and @monster4 are replaced, using ids 10, 20 and 30.
            for (int i = 0; i < subMonsterIds.Length; i++)
            {
                // Ids of 0 or less are skipped, so their placeholder stays in the returned text.
                if (subMonsterIds[i] > 0)
                {
                    desc = desc.Replace("@monster" + (i + 2), Locale.t("MONSTER_" + subMonsterIds[i]));
                }
            }
            return desc;
        }
    }

    public class StoryTimeLine
    {
        public string storyHeader = string.Empty;
        public List<StoryInfo> storyList = new List<StoryInfo>();

        public class StoryInfo
        {
            public int storyIcon;
            public string timeText = string.Empty;
            public string storyTitle = string.Empty;
            public string storyBackground = string.Empty;
            public List<SubStoryInfo> subStory = new List<SubStoryInfo>();
        }

        public class SubStoryInfo
        {
            public string displayName = string.Empty;
            /// <summary>
            /// Left null by default, unlike the other collections here that start empty, so readers
            /// must check it before use.
            /// </summary>
            public MonsterStoryInfo[] monsterInfo = null;
        }

        public class MonsterStoryInfo
        {
            public int monsterId = -1;
            
            /// <summary>
            /// This is the only constructor, so every MonsterStoryInfo must be created with a
            /// monster id.
            /// </summary>
            public MonsterStoryInfo(int monsterId)
            {
                this.monsterId = monsterId;
            }

            public List<MonsterRefineData> monsterRefineData = new List<MonsterRefineData>();
        }

        public class MonsterRefineData
        {
            public int refineLevel = 0;
            public bool showMonsterIcon = false;
            public string enterScript = string.Empty;
            public string startScript = string.Empty;
            public string bossScript = string.Empty; 
            public string endScript = string.Empty;
            public string clearScript = string.Empty;
            
        }
        
    }

    /// <summary>
    /// Holds the five script strings for one refine level, together with the monster ids they apply
    /// to. All strings start empty rather than null.
    /// </summary>
    public class RefineStory
    {
        public int refineLv;
        public List<int> monsterId = new List<int>();
        public string enterScript = string.Empty;
        public string startScript = string.Empty;
        public string bossScript = string.Empty;
        public string endScript = string.Empty;
        public string clearScript = string.Empty;
    }

    public partial class GuildShowRoom
    {
        /// <summary>
        /// Room id and type are plain ints for the guild show room.
        /// </summary>
        public int roomId;

        public int showRoomType;
    }
}
