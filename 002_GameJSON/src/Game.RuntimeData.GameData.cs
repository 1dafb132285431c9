/*
 * Holds the mutable session state that the game reads and writes while it runs, as one part of the
 * nested RuntimeData class inside Game. This covers gameplay counters, per-wave analysis figures,
 * text and links set from outside, inventories, rewards, multiplayer and guild data. Reference
 * fields start as empty lists, dictionaries or strings, or as new objects, so code that reads them
 * before the first load gets an empty value rather than null. Most gameplay counters sit in a
 * one-element array behind an int or float property whose setter swaps in a fresh array. A few
 * multiplayer flags are read live from the MPGameLogic singleton instead of being stored. One
 * private helper joins a card, a rune and the card's extra data into one pipe-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    #region GameData
    public partial class RuntimeData {
        #region DebugOnly
        /// <summary>
        /// Starts empty, so lookups such as Contains return false until entries are added.
        /// </summary>
        public List<string> cheatingBlackList = new List<string>();
        #endregion


        #region Gameplay
        /// <summary>
        /// Backing store for eatGemRound: the value lives at index 0 of a one-element array. The
        /// field is public, so code can read or replace the array directly. If it is replaced with
        /// an empty array or null, the property getter throws on the next read.
        /// </summary>
        public int[] _eatGemRound = new int[1];
        /// <summary>
        /// The setter does not write into the existing array; it allocates a new one-element array
        /// and stores the value there. A caller that kept a reference to the old array still sees
        /// the old number. For example, save a = _eatGemRound, set eatGemRound = 5, and a[0] keeps
        /// its earlier value while eatGemRound returns 5.
        /// </summary>
        public int   eatGemRound
        {
            get
            {
                return _eatGemRound[0];
            }
            set
            {
                _eatGemRound = new int[1];
                _eatGemRound[0] = value;
            }
        }
        /// <summary>
        /// Same single-slot pattern as eatGemRound: each assignment replaces the array, so earlier
        /// references to _waveMovedTime go stale.
        /// </summary>
        public int[] _waveMovedTime = new int[1];
        public int   waveMovedTime
        {
            get
            {
                return _waveMovedTime[0];
            }
            set
            {
                _waveMovedTime = new int[1];
                _waveMovedTime[0] = value;
            }
        }
        /// <summary>
        /// Same single-slot pattern; retryTime reads index 0, and each set allocates a new array.
        /// </summary>
        public int[] _retryTime = new int[1];
        public int   retryTime
        {
            get
            {
                return _retryTime[0];
            }
            set
            {
                _retryTime = new int[1];
                _retryTime[0] = value;
            }
        }
        /// <summary>
        /// Float version of the single-slot pattern. It starts at 0f because a new float[1] is
        /// zero-filled.
        /// </summary>
        public float[] _gameplayTime = new float[1];
        public float   gameplayTime
        {
            get
            {
                return _gameplayTime[0];
            }
            set
            {
                _gameplayTime = new float[1];
                _gameplayTime[0] = value;
            }
        }
        /// <summary>
        /// Same single-slot pattern for the wave count. It starts at 0 until something sets it.
        /// </summary>
        public int[] _numOfwave = new int[1];
        public int   numOfwave
        {
            get
            {
                return _numOfwave[0];
            }
            set
            {
                _numOfwave = new int[1];
                _numOfwave[0] = value;
            }
        }
        /// <summary>
        /// Same single-slot pattern for the monster count.
        /// </summary>
        public int[] _monsterNum = new int[1];
        public int   monsterNum
        {
            get
            {
                return _monsterNum[0];
            }
            set
            {
                _monsterNum = new int[1];
                _monsterNum[0] = value;
            }
        }

        /// <summary>
        /// Not stored here: each read asks the MPGameLogic singleton, so the value follows that
        /// object's current state.
        /// </summary>
        public bool isMultiPlay { get { return  MPGameLogic.GetInstance().isMultiplay; } }
        /// <summary>
        /// Computed on every read. It is true only when the singleton has a game room and that
        /// room's mode is Coop2Players or Coop3Players. With no room, or with any other mode, it
        /// returns false. GetInstance is called up to three times per read.
        /// </summary>
        public bool isCoopMode
        {
            get
            {
                if (MPGameLogic.GetInstance().gameRoom != null)
                {
                    if (MPGameLogic.GetInstance().gameRoom.gameMode == MPGame.GameMode.Coop2Players || MPGameLogic.GetInstance().gameRoom.gameMode == MPGame.GameMode.Coop3Players)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Live read of canAutoRetry from the MPGameLogic singleton; nothing is cached in
        /// RuntimeData.
        /// </summary>
        public bool isAutoRetry { get { return  MPGameLogic.GetInstance().canAutoRetry; } }
        /// <summary>
        /// Live read of the singleton's handicap mode, returned as the MPGame.HandicapMode enum on
        /// every access.
        /// </summary>
        public MPGame.HandicapMode multiplayHandicapMode { get { return  MPGameLogic.GetInstance().handicapMode; } }

        /// <summary>
        /// Single-slot store for the upper recovery figure. It is independent of minRecoverHP, and
        /// nothing here keeps min at or below max.
        /// </summary>
        public int[] _maxRecoverHP = new int[1];
        public int   maxRecoverHP
        {
            get
            {
                return _maxRecoverHP[0];
            }
            set
            {
                _maxRecoverHP = new int[1];
                _maxRecoverHP[0] = value;
            }
        }
        /// <summary>
        /// Single-slot store for the lower recovery figure; the same replace-on-set behaviour as
        /// the other counters applies.
        /// </summary>
        public int[] _minRecoverHP = new int[1];
        public int   minRecoverHP
        {
            get
            {
                return _minRecoverHP[0];
            }
            set
            {
                _minRecoverHP = new int[1];
                _minRecoverHP[0] = value;
            }
        }
        /// <summary>
        /// Single-slot running total; each set replaces the array, so add to the property, not to a
        /// saved array reference.
        /// </summary>
        public int[] _totalRecoverHP = new int[1];
        public int   totalRecoverHP
        {
            get
            {
                return _totalRecoverHP[0];
            }
            set
            {
                _totalRecoverHP = new int[1];
                _totalRecoverHP[0] = value;
            }
        }
        /// <summary>
        /// Both flags start true and are plain fields, so they stay true until code sets them
        /// false.
        /// </summary>
        public bool firstTimeLoad = true;
        public bool firstTimeEnterWorldMap = true;

        // analysis
        public int[] enemyAttackCountPerWave = new int[1];
        /// <summary>
        /// Unlike the wrapped counters, these per-wave arrays have no property. Code writes to
        /// index 0 of the same array, so any held reference sees every update.
        /// </summary>
        public int[] enemyDamageTakenPerWave = new int[1];
        public int[] maxDamageTakenPerWave = new int[1];
        public int[] maxComboPerWave = new int[1];
        /// <summary>
        /// This one figure has the single-slot wrapper, while its neighbours are bare arrays; reads
        /// through the property always return index 0.
        /// </summary>
        public int[] _maxComboCorrespondToMaxPlayerAttack = new int[1];
        public int   maxComboCorrespondToMaxPlayerAttack
        {
            get
            {
                return _maxComboCorrespondToMaxPlayerAttack[0];
            }
            set
            {
                _maxComboCorrespondToMaxPlayerAttack = new int[1];
                _maxComboCorrespondToMaxPlayerAttack[0] = value;
            }
        }
        /// <summary>
        /// Float-valued per-wave arrays start at 0f. A minimum tracked from 0 stays at 0 unless
        /// code seeds it first.
        /// </summary>
        public float[] minPlayerHPPerWave = new float[1];
        public float[] maxPlayerAttackPerWave = new float[1];
        public int[] sumOfEnemyInitSkillCDPerWave = new int[1];
        public int[] sumOfEnmeyBossSkillIDPerWave = new int[1];
        public int[] sumEnemyHPPerWave = new int[1];
        public int[] sumEnemyAttackPerWave = new int[1];
        public int[] sumEnemyDefencePerWave = new int[1];
        public int[] sumEnemyCDPerWave = new int[1];
        /// <summary>
        /// Per-wave text starts as an empty string rather than null, so appending to it works from
        /// the start.
        /// </summary>
        public string skillUsedPerWave=String.Empty;
        public int[] maxEnemyAttackPerWave = new int[1];
        public string enemyEscapedPerWave=String.Empty;
        public int[] maxUserAttackSumPerWave = new int[1];
        public int[] sumMoveGemRoundPerWave = new int[1];
        /// <summary>
        /// Single-slot counter; replace-on-set as with eatGemRound.
        /// </summary>
        public int[] _numOfStraightLineMoveGem = new int[1];
        public int   numOfStraightLineMoveGem
        {
            get
            {
                return _numOfStraightLineMoveGem[0];
            }
            set
            {
                _numOfStraightLineMoveGem = new int[1];
                _numOfStraightLineMoveGem[0] = value;
            }
        }
        /// <summary>
        /// Single-slot counter with the same replace-on-set behaviour.
        /// </summary>
        public int[] _numOfEqualPointMoveGem = new int[1];
        public int   numOfEqualPointMoveGem
        {
            get
            {
                return _numOfEqualPointMoveGem[0];
            }
            set
            {
                _numOfEqualPointMoveGem = new int[1];
                _numOfEqualPointMoveGem[0] = value;
            }
        }
        /// <summary>
        /// Single-slot store for the HP value; it reads 0 until set.
        /// </summary>
        public int[] _playerHPWhenExitGameplay = new int[1];
        public int   playerHPWhenExitGameplay
        {
            get
            {
                return _playerHPWhenExitGameplay[0];
            }
            set
            {
                _playerHPWhenExitGameplay = new int[1];
                _playerHPWhenExitGameplay[0] = value;
            }
        }
        /// <summary>
        /// Starts empty; like the other string fields it is never null by default.
        /// </summary>
        public string maxAttackPerRoundDuringBossWave=String.Empty;

        
        /// <summary>
        /// Uses Unity's social-platform achievement interface type, so any implementation of
        /// IAchievement can be stored.
        /// </summary>
        public List<UnityEngine.SocialPlatforms.IAchievement> currentAchievements = new List<UnityEngine.SocialPlatforms.IAchievement>();
        /// <summary>
        /// Holds string identifiers; a List allows the same identifier to be added twice.
        /// </summary>
        public List<string>        reportSuccessAchievements = new List<string>();
        public List<Helper>        helpers = new List<Helper>();
        #endregion


        #region MC_Ads
        /// <summary>
        /// Both ad-display flags default to true, so they are on until code turns them off.
        /// </summary>
        public bool   showFullScreenAds = true;
        public bool   showMessage       = true;
        public string fullScreenAdsUrl  = String.Empty;
        public string fullScreenAdsText = String.Empty;
        public string landingScreenBannerUrl = String.Empty;
        public string landingScreenBannerImageUrl = String.Empty;

        /// <summary>
        /// Starts as an empty list, so loops over it run zero times before data arrives.
        /// </summary>
        public List < GameJSON.AdButtonInfo > adButtonLists = new List<GameJSON.AdButtonInfo>();


        #endregion
        
        #region LuckyDraw
        public List<RuntimeData.EventLuckyDrawCountInfo> eventLuckyDrawCountList = new List<RuntimeData.EventLuckyDrawCountInfo>();
        #endregion

        #region CardLogin
        #region SealCard
        // (CardID, CardSkinInfo.x, CardSkinInfo.y)
        //  CardID
        //  CardSkinInfo.x: Seal Card Condition
        //          0: No Condition
        //          1: Seal Floor
        //          2: Zone
        //  CardSkinInfo.y: Seal Card Floor
        public Dictionary<int, Vector2> userCardsSkins = new Dictionary<int, Vector2>();
        /// <summary>
        /// Keyed by int. Indexing a missing key throws KeyNotFoundException, while TryGetValue
        /// returns false.
        /// </summary>
        public Dictionary<int,String> sealFloorRaceLimitation =  new Dictionary<int, String>();
        /// <summary>
        /// Each key maps to a list of monster IDs. The inner lists are not created here, so each
        /// entry needs its own List before Add.
        /// </summary>
        public Dictionary<int,List<int>> zoneObtainMonsters = new Dictionary<int, List<int>>();
        /// <summary>
        /// Same shape as zoneObtainMonsters: an int key maps to a separately allocated
        /// List&lt;int&gt;.
        /// </summary>
        public Dictionary<int,List<int>> zoneRequireMonsters = new Dictionary<int, List<int>>();
        #endregion //sealcard
        #endregion //cardlogin
        #region MaterialMerge
        /// <summary>
        /// The base list and the override list are kept apart; nothing in this class merges them.
        /// </summary>
        public List<Game.SpecificMaterialMergeInfo> specificMaterialMergeLists = new List<Game.SpecificMaterialMergeInfo>();
        public List<Game.SpecificMaterialMergeOverrideInfo> specificMaterialMergeOverrideLists = new List<Game.SpecificMaterialMergeOverrideInfo>();
        #endregion
        #region Registration
        public string offlineRedeemUrl= String.Empty;
        #endregion
        #region Patching Resources
        /// <summary>
        /// Initial values; nothing in this class changes them.
        /// </summary>
        public int versionBundleCount = 3400;
        public int versionBundleSize = 450887680;
        public int targetPatchDownloadTime = 9999;
        #endregion
        /// <summary>
        /// Starts at -1, a value no zero-based index takes.
        /// </summary>
        public int ultimateEvolveIndex = -1;
        /// <summary>
        /// Each key maps to its own list of floor IDs; the inner lists must be created before they
        /// are added to.
        /// </summary>
        public Dictionary<int, List<int>> worldHiddenProgressFloorIds = new Dictionary<int, List<int>>();

        #region Global
        /// <summary>
        /// A fresh, empty login data object exists from the start, so its members can be read
        /// before a login fills it.
        /// </summary>
        public GameJSON.Login.Data runtimeLoginData = new GameJSON.Login.Data();
        public List < string > inventoryMoveData = new List<string>();

        /// <summary>
        /// These ID lists allow duplicates, and Contains scans them linearly; the code here does
        /// not stop an ID being listed twice.
        /// </summary>
        public List < int > seriesIdList = new List<int>();
        public List < int > teamCardIds = new List<int>();
        public List < int > teamRuneIds = new List<int>();
        public List < int > completedStageIds = new List<int>();
        public List < int > completedFloorIds = new List<int>();
        public List < int > playedFloorIds = new List<int>();
        public List < int > lockedFloorIds = new List<int>();
        public List < int > collectedMonsterIds = new List<int>();
        public List < int > appearedMonsterIds = new List<int>();
        public List < int > appearedRuneIds = new List<int>();
        public List < int > unlockedStageIds = new List<int>();
        /// <summary>
        /// Counts keyed by int. An increment through the indexer on a missing key throws, so check
        /// or add the key first.
        /// </summary>
        public Dictionary<int,int> materialMonstersCount = new Dictionary<int, int>();
        /// <summary>
        /// Starts with respond set to 1 and an empty errorMessage, so readers get a filled object
        /// before any reply replaces it.
        /// </summary>
        public GameJSON.BaseJson userJson             = new GameJSON.BaseJson() { respond = 1, errorMessage = String.Empty };


        public string currentFloorHash = String.Empty;

        public string preEnterFloorScript = String.Empty;

        /// <summary>
        /// Kept separate from runtimeCurrentWaveIndex below; this one starts at 0, while the public
        /// index starts at -1.
        /// </summary>
        private OBDEZA.MIntParam _currentWaveIndex = new OBDEZA.MIntParam(0);

        /// <summary>
        /// Both wave indices start at -1, below any zero-based wave number, and are plain ints
        /// without the single-slot wrapper.
        /// </summary>
        public int runtimeCurrentWaveIndex         = -1;
        public int restoreGameplayCurrentWaveIndex = -1;
        /// <summary>
        /// Starts empty; restoreGameplayCurrentWaveIndex keeps its -1 start until set.
        /// </summary>
        public string restoreGamePlayData          = String.Empty;

        private int _indicator = -6501;

        /// <summary>
        /// Starts at -1.
        /// </summary>
        public int gamePlayError = -1;
        /// <summary>
        /// Dungeon waypoints are stored as Int3 values and tag strings in separate lists; nothing
        /// here keeps their lengths equal.
        /// </summary>
        public List < Int3 > gamePlayDungeonWaypointData = new List<Int3>();
        public List < string > gamePlayDungeonTagData   = new List<string>();
        public string gamePlayOverrideData               = String.Empty;

        /// <summary>
        /// Two separate lists, one for entering and one for completing a floor; each starts empty.
        /// </summary>
        public List < AVG_Data > floorEnterAVGs   = new List<AVG_Data>();
        public List < AVG_Data > floorCompleteAVGs = new List<AVG_Data>();

        #region purchase
        /// <summary>
        /// Keyed by string. Duplicate keys passed to Add throw, while the indexer overwrites.
        /// </summary>
        public Dictionary < string, Prime31.GoogleSkuInfo > IAP_Products = new Dictionary<string, Prime31.GoogleSkuInfo>();
        public List < Prime31.GooglePurchase > IAP_IncompleteTransactions = new List<Prime31.GooglePurchase>();

        public String PurchaseData      = String.Empty; //IOS
        public String PurchaseSignature = String.Empty; //ANDROID
        #endregion //purchase

        #region MonsterUpgrade
        /// <summary>
        /// Both arrays are sized by Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES, and every slot
        /// starts null, so readers must check each element.
        /// </summary>
        public Card[] monsterUpgradeChildrens      = new Card[Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES];
        public Card[] currentSettingUpgradeChildrens = new Card[Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES];

        #endregion

        #region MonsterEvolve

        /// <summary>
        /// The string list and the Card list are separate collections; this class does not keep
        /// them in step.
        /// </summary>
        public List<string>     monsterEvolveSacrificesList     = new List<string>();
        public List<Card> monsterEvolveSacrificesCards   = new List<Card>();
        public List<Card> currentSelectedItems           = new List<Card>();
        /// <summary>
        /// Five fixed slots, all null at first; the length stays 5 unless the array is replaced.
        /// </summary>
        public Card[]           monsterEvolveChildren           = new Card[5];
        #endregion //monsterevolve
        #region  MonsterSupremeEvolve

        /// <summary>
        /// Same split as the normal evolve data: a Card list and a string list, each starting
        /// empty.
        /// </summary>
        public List<Card> monsterSupremeEvolveSacrificesCards   = new List<Card>();
        public List<string>     monsterSupremeEvolveSacrificesList     = new List<string>();

        #endregion //Monstersupremeevolve



        #region Registration

        public String registerName = String.Empty;

        #endregion //Regis

        #region Manual
        public String manual_SubTitle = String.Empty;
        public String manual_ContentTitle = String.Empty;
        public String scrollText = String.Empty;
        #endregion //manual
        #region Sorting
        /// <summary>
        /// A fresh sorting-state object per RuntimeData instance.
        /// </summary>
        public RuntimeData.CurrentSortingType currentSortingType = new RuntimeData.CurrentSortingType();
        #endregion //sorting

        #region Testing
        #region event
        public List<int> testing        = new List<int>();
        #endregion // event
        #endregion // testing

        #region UserMessage
        /// <summary>
        /// Starts empty; the ferry message below uses "" rather than String.Empty, which is the
        /// same value.
        /// </summary>
        public List<LuckydrawOption> eventLuckyDrawOptions = new List<LuckydrawOption>();
        public string showFerryMsg = "";
        #endregion //usermessage
        #region Guild
        public String guildCreate_Name = String.Empty;

        /// <summary>
        /// Emblem built from four zero arguments as its starting value.
        /// </summary>
        public GuildEmblem guildStoredEmblem = new GuildEmblem( 0 , 0 , 0 , 0 );
        public List<Guild>                   guildList        = new List<Guild>();
        /// <summary>
        /// Members are keyed by int, so the same key can hold only one Helper.
        /// </summary>
        public Dictionary<int,Helper>        guildMembers     = new Dictionary<int, Helper>();

        /// <summary>
        /// Private list; only code inside RuntimeData can reach it.
        /// </summary>
        private List < int > _newCardsList = new List<int>();

        /// <summary>
        /// Starts at -1, which is not a list index.
        /// </summary>
        public int guildMissionSubmitExpCardSelectedCardId = -1;

        #endregion //guild
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public Boolean showSlotMachinePopUpTips = true;
        public int staminaRechargeSpan  = 600; //10min
        /// <summary>
        /// Multiplayer stamina has its own span, separate from staminaRechargeSpan.
        /// </summary>
        public int multiplayStaminaRechargeSpan = 3600; //1hour

        /// <summary>
        /// Starts empty.
        /// </summary>
        public List<Loot> lootItems = new List<Loot>();


        #region Reward
        /// <summary>
        /// Each bonus field is its own instance, so changing one does not affect the others.
        /// </summary>
        public Bonus diamondStoreBonus = new Bonus();
        public Bonus luckyDrawBonus    = new Bonus();
        public Bonus friendDrawBonus = new Bonus();
        public Bonus kujiBonus         = new Bonus();

        public string landingBannerUrlScheme = String.Empty;
        public GameJSON.BingoEventInfo worldmapBingoEvent = new GameJSON.BingoEventInfo();

        public Game.Bonus      staminaBonus                  = new Game.Bonus();
        public Game.Bonus      multiplayStaminaBonus         = new Game.Bonus();
        public Game.Bonus      packageBonus                  = new Game.Bonus();
        public Game.Bonus      luckydrawMachinesBonus        = new Game.Bonus();
        public Game.Bonus      specialLuckydrawMachinesBonus = new Game.Bonus();
        public Game.Bonus      purchasemerchandiseBonus      = new Game.Bonus();
        public Game.Bonus      extensionBonus                = new Game.Bonus();
        public Game.Bonus recoverBonus = new Game.Bonus();
        /// <summary>
        /// Fresh reward object for the slot machine.
        /// </summary>
        public RuntimeData.WorldMap_SlotMachineReward slotmachineReward = new RuntimeData.WorldMap_SlotMachineReward();
        /// <summary>
        /// Rewards are spread over several independent lists; adding to one does not add to the
        /// others.
        /// </summary>
        public List<Reward>    rewards                     = new List<Reward>();
        public List < Reward > normalRewards    = new List<Reward>();
        public List < Reward > missionRewards     = new List<Reward>();
        public List < Reward > timeLimitedRewards = new List<Reward>();
        public String          packageClaimAllStr          = String.Empty;
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public Boolean enablePackageClaimAllButton = true;
        /// <summary>
        /// Starts at -1.
        /// </summary>
        public int rewardLastPageCatagery = -1;
        public List < Reward > rewardsHistory = new List<Reward>();

        /// <summary>
        /// The card list and the list of int arrays are separate; any pairing by position is kept
        /// by code outside this class.
        /// </summary>
        public List<Card> levelUpCards = new List<Card>();
        public List<int[]> levelUpNormalSkillsIndex = new List<int[]>();
        #endregion //reward

        #region Helper
        public List <Helper> friends        = new List<Helper>();
        public List <Helper> friendRequests = new List<Helper>();
        #endregion
        /// <summary>
        /// Two distinct SelectionGridView instances built with the same arguments, so state in one
        /// does not carry over to the other.
        /// </summary>
        public SelectionGridView selectionGridView = new SelectionGridView(false , 0 , false , null , null);
        public SelectionGridView upgradeSelectionGridViewCache = new SelectionGridView(false , 0 , false , null , null);
        #region contact
        public String contactContent_Title   = String.Empty;
        public String contactContent_Message = String.Empty;
        #endregion //contact



        /// <summary>
        /// Private, starting at -1.
        /// </summary>
        private int _currentTeamIndex = -1;

        #region Equip
        /// <summary>
        /// Team built with argument 0; the empty braces add no members.
        /// </summary>
        public Team overrideTeam = new Team( 0 ){};
        #endregion //equip

        #region SortInventory
        /// <summary>
        /// Sorted card and ingredient lists, held separately and both empty at first.
        /// </summary>
        public List<Card> sortedInventory = new List<Card>();
        public List<Ingredient> sortedIngredientInventory = new List<Ingredient>();
        #endregion //sortInventory

        #region PaginationGallery
        public List<Card> sortedGallery = new List<Card>();
        public List<Card> sortedTokenSelectGallery = new List<Card>();
        #endregion
        /// <summary>
        /// The empty collection initializer gives the same result as a plain new
        /// List&lt;Card&gt;().
        /// </summary>
        public List<Card> sortedLineCards = new List<Card>() { };

        #region PaginationCoop
        public List<Helper> sortedFriend = new List<Helper>();
        #endregion
        #region Guild
        public List<Helper> sortedGuildMemebers = new List<Helper>();
        #endregion

        #region Rune
        public List<Rune> sortedRuneInventory = new List<Rune>();
        public List<Rune> sortedRuneGallery = new List<Rune>();
        #endregion 
        #region Furance
        public List<RuneEssence> sortedRuneEssenceInventory = new List<RuneEssence>();
        public List<RuneEssence> sortedRuneEssenceGallery = new List<RuneEssence>();
        /// <summary>
        /// Private list of Int32 material IDs.
        /// </summary>
        private  List<Int32> _idForRuneFurnaceMaterials = new List<Int32>();
        /// <summary>
        /// Output type defaults to RUNE.
        /// </summary>
        public RunesFurnaceViewMaterialType outputFuranceType = RunesFurnaceViewMaterialType.RUNE;
        /// <summary>
        /// Three embed slots, zero-filled at first; nothing here makes 0 mean an empty slot.
        /// </summary>
        public int[] selectedEssenceMaterialIdsForEmbed = new int[3];
        /// <summary>
        /// Starts at -1, outside the 0–2 range of the three-slot array above.
        /// </summary>
        public int targetEmbedSlotIndex = -1;
        #endregion


        #region Game
        public List < Loot > gamePlayLoot = new List<Loot>();
        #endregion
        #region Corp
        /// <summary>
        /// A list of key/value pairs keeps insertion order and allows repeated keys, unlike the
        /// int-keyed dictionaries below it.
        /// </summary>
        public List < KeyValuePair < string , List < Floor > > > coopRankingList     = new List<KeyValuePair<string, List<Floor>>>();
        public Dictionary < Int32 , Floor >                        coopRankingFloors   = new Dictionary<int, Floor>();
        public Dictionary < Int32 , Stage >                        coopRankingStages   = new Dictionary<int, Stage>();

        public List<Floor>                  coopRankingCurrentfloorList     = new List<Floor>();
        #endregion
        #region Ranking
        /// <summary>
        /// Same structure as the coop ranking fields, kept as separate instances.
        /// </summary>
        public List < KeyValuePair < string , List < Floor > > > rankingList     = new List<KeyValuePair<string, List<Floor>>>();
        public Dictionary < Int32 , Floor >                        rankingFloors   = new Dictionary<int, Floor>();
        public Dictionary < Int32 , Stage >                        rankingStages   = new Dictionary<int, Stage>();

        public List<Floor>                  rankingCurrentfloorList     = new List<Floor>();
        #endregion
        #region Guild Mission
        /// <summary>
        /// Missions are keyed by int.
        /// </summary>
        public Dictionary < int , GuildMission > guildMissions = new Dictionary<int, GuildMission>();
        public String                         guildMissionKey = String.Empty;

        /// <summary>
        /// Zero-length rather than null, so Length reads 0 and loops run zero times.
        /// </summary>
        public int[] guildMissionRewardMonsterIds = new int[0];
        public GuildMissionRewards guildMissionRewards = new GuildMissionRewards();
        #endregion
        #region Multiplay
        /// <summary>
        /// Team built with argument 0, the same way as masterTeam below.
        /// </summary>
        public Team suggestedTeam = new Team( 0 ){};

        #region Multiplay Matching
        public Team masterTeam = new Team( 0 ){};

        public List<Floor> multiplayCurrentfloorList = new List<Floor>();
        public String multiplayAnnouncement = String.Empty;
        public String multiplayStatusMessage = String.Empty;
        /// <summary>
        /// Players are keyed by Int32, so each key holds one Helper.
        /// </summary>
        public Dictionary < Int32 , Helper >                               multiplayerUserList = new Dictionary<int, Helper>();
        public List<RuntimeData.MultiplayUserInfo>        multiplayerResults  = new List<RuntimeData.MultiplayUserInfo>();
        public List<RuntimeData.multiplayRankFloor>   multiplayRankFloorList = new List<RuntimeData.multiplayRankFloor>();

        public RuntimeData.MultiplaySkilDrawInfo multiplaySkillDraw = new RuntimeData.MultiplaySkilDrawInfo();
        public RuntimeData.MultiplaySkillRateInfo multiplaySkillRate = new RuntimeData.MultiplaySkillRateInfo();


        public string multiplayCasualHash = string.Empty;
        public string multiplayRankingHash = string.Empty;
        public string multiplayTipsMessage = string.Empty;
        public String floorStarMessage = String.Empty;
        public String floorDiamondMessage = String.Empty;

        /// <summary>
        /// Private host and key strings, both starting empty.
        /// </summary>
        private String _multiplayHost = String.Empty;
        private String _multiplayKey =  String.Empty;
        public String multiplayRoomNamePrefix = String.Empty;
        public Boolean enableMultiPlayCoop = true;

        public List<MultiPlay_Record> multiPLayRecords = new List<MultiPlay_Record>();

        /// <summary>
        /// Starts at min 15 and max 20 with step 1; nothing here keeps min at or below max.
        /// </summary>
        public int multiplayRetryMinSec = 15;
        public int multiplayRetryMaxSec = 20;
        public int multiplayRetryIncrement = 1;
        #endregion
        #endregion
        #region Multiplay Externals
        /// <summary>
        /// Starts empty.
        /// </summary>
        public List<GameJSON.MonsterSkin> monsterSkins = new List<GameJSON.MonsterSkin>(); 
        #endregion

        #region Lottery
        public List<GameJSON.FloorStars> floorStars = new List<GameJSON.FloorStars>();
        public Dictionary<int, List<GameJSON.StageStars>> stageRewards = new Dictionary<int, List<GameJSON.StageStars>>();

        /// <summary>
        /// Fresh multiplayer data object.
        /// </summary>
        public RuntimeData.MultiplayData multiplayData = new RuntimeData.MultiplayData();
        public List < String > featuresLimitedList = new List<string>();

        public List < GameJSON.UserStars > prevUserStars = new List<GameJSON.UserStars>();

        /// <summary>
        /// Each int key maps to a list that must be created before it is added to.
        /// </summary>
        public Dictionary < int , List < GameJSON.SuggestedTeamInfo > > suggestedTeamList = new Dictionary<int, List<GameJSON.SuggestedTeamInfo>>();
        #endregion




        #region Guild War //EventStage
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool enterGuildWarFromMap = true;


        public string clearNoRtryImgUrl = String.Empty;

        #endregion

        public String  feverModeGuideUrl = String.Empty;

        public String redeemRewardMsg = String.Empty;

        public GameJSON.ConsumeOptions consumeOption = new GameJSON.ConsumeOptions();
        /// <summary>
        /// Zero-length starting array.
        /// </summary>
        public int[] rareItemID = new int[0];

        public List<Game.MergeSkillInfo> mergeSkillInfo = new List<Game.MergeSkillInfo>();
        
        public String eventScoreUrl = String.Empty;

        #region LocalParameter Cache
        /// <summary>
        /// Values are stored as System.Object, so a reader must cast them back, and a wrong cast
        /// throws InvalidCastException. Despite the leading underscore, the field is public.
        /// </summary>
        public Dictionary < string , System.Object > _localParameterCache = new Dictionary<string, System.Object>();

        #endregion //cache
        
        #region local
        /// <summary>
        /// Private index starting at -1.
        /// </summary>
        private int _worldMap_currentMapIndex = -1;
        #endregion

        /// <summary>
        /// Starts empty.
        /// </summary>
        public List<GameJSON.WaveScriptData> waveScriptList = new List<GameJSON.WaveScriptData>();

        public int guildWarResumeSkill = -1;
        public List<int> rewardItemList = new List<int>();
        /// <summary>
        /// Int keys with string values.
        /// </summary>
        public Dictionary < int , String > guildFloorLimitationList = new Dictionary<int, String>();

        public String feverBonusMessage = String.Empty;

        public String floorCompleteMessageToGuild = String.Empty;

        public RuntimeData.UpgradeBonus upgradeBonus = new RuntimeData.UpgradeBonus();

        public String inviteOldUserDisplayMessage = String.Empty;

        public GameJSON.TokenExchangeMonsterEventInfo tokenExchangeMonsterEventInfo = new GameJSON.TokenExchangeMonsterEventInfo();

        public RuntimeData.SoulBonus soulBonus = new RuntimeData.SoulBonus();

        public string oneSignalUID = string.Empty;
        public string oneSignalToken = string.Empty;

        /// <summary>
        /// Built with its no-argument constructor.
        /// </summary>
        public GameJSON.ScheduledDisplay packageImgUrl = new GameJSON.ScheduledDisplay( );
        public List < string > dailyUpdateSlideImg = new List<string>();
        public List < string > dailyUpdateSlideImgUrl = new List<string>();

        public String externalContactUrl = String.Empty;
        public String externalSocialUrl = String.Empty;
        public String externalInformationUrl = String.Empty;
        public String suggestedUrl1 = String.Empty;
        public String suggestedUrl2 = String.Empty;
        public String suggestedUrl3 = String.Empty;

        public List<GameJSON.LoadingDialogImage> loadingDialogImageList = new List<GameJSON.LoadingDialogImage>();

        /// <summary>
        /// Each key maps to its own list.
        /// </summary>
        public Dictionary<int, List<GameJSON.SpecialEventSkill>> specialEventSkill = new Dictionary<int, List<GameJSON.SpecialEventSkill>>();

        public string rewardItemMessage = String.Empty;
        public string staminaSpendRewardMessage = String.Empty;

        /// <summary>
        /// Int-to-int map.
        /// </summary>
        public Dictionary<int, int> mergeExpGroupInfo = new Dictionary<int, int>();

        public List<NewStackableMonster> newStackableMonsterList = new List<NewStackableMonster>();

        public String completeRedeemUrl = String.Empty;

        public String eventBgm = String.Empty;
        public String guildSearchUrl = String.Empty;

        public string additionalTips = String.Empty;
        public string additionalTipsTopic = String.Empty;

        /// <summary>
        /// Keyed by int.
        /// </summary>
        public Dictionary<int, GameJSON.StageScheduledDisplay> dictOfStageScrollMenuBanner = new Dictionary<int, GameJSON.StageScheduledDisplay>();

        //guild shop
        public string featuresHistoryUrl = String.Empty;
        /// <summary>
        /// Starts at 10.
        /// </summary>
        public int maxMerchandiseBuyLimit = 10;
        public Merchant merchant = new Merchant();
        public List< Merchandise > merchandises = new List< Merchandise >();
        public GameJSON.PurchaseInfo purchaseInfo = new GameJSON.PurchaseInfo();
        public FloorBonusList floorBonusList = new FloorBonusList();
        public List< Merchandise > guildPurchaseStages = new List< Merchandise >();
        public PurchaseStage purchaseStage = new PurchaseStage();
        public List< Merchandise > purchaseStages = new List< Merchandise >();
        public List< GameJSON.PurchasedStageData > userPurchasedStage = new List< GameJSON.PurchasedStageData >();
        public List< Merchandise > guildPurchase = new List< Merchandise >();

        public String everyplayId = String.Empty;
        public String screenRecordTutLink = String.Empty;

        #region Mail
        public List < Helper > mailContacts       = new List<Helper>();
        #endregion

        #region MusicSetting
		/// <summary>
		/// Starts empty.
		/// </summary>
		public List<string> musicList= new List<string>();
        #endregion

        #region SubName
        public List < string > collectedSubNameIds = new List<string>();
        public List < GameJSON.SubName > subNameLists = new List<GameJSON.SubName>();
        public List < GameJSON.UserSubname > userSubNames = new List<GameJSON.UserSubname>();
        #endregion

        public List < GameJSON.EventStage > eventStageLists = new List<GameJSON.EventStage>();
        public String eventScoreHistory = String.Empty;

        //TeamScroll
        public protectedIntArray enemiesIndexRecord = new protectedIntArray( 0 );

        public String userNameColorCode = string.Empty;
        public String questionnaireImageUrl = String.Empty;

        public GameJSON.IsNewList isNewList = new GameJSON.IsNewList( );

        public int dailyCheckinV13Count = 24;
        public int dailyCheckinV13Max = 7;

        //map system
        public List < GameJSON.MapSystem > mapSystem = new List<GameJSON.MapSystem>();

        public String appUpdateGuideUrl = String.Empty;

        public List < String > loginEffectDetail = new List<string>();

        public List < Emoji > collectedEmojiList = new List<Emoji>();
        /// <summary>
        /// Array length comes from Emoji.maxEmojiID, with every slot starting at 0.
        /// </summary>
        public int[] selectedEmoji = new int[ Emoji.maxEmojiID ];
        public List < int > emoji = new List<int>();
        /// <summary>
        /// A controller instance is created with the runtime data.
        /// </summary>
        public PlayerMissionProgressController playerMissionProgress = new PlayerMissionProgressController( );
        
        

        public GameJSON.UrgentFloor urgentFloor = new GameJSON.UrgentFloor();
        public String unlimitedLoopShareUrl = String.Empty;

        #region FloorScoreReward
        public string floorScoreReachMessage = String.Empty;
        /// <summary>
        /// Each key maps to a list of reward details.
        /// </summary>
        public Dictionary < Int32 , List < Game.FloorScoreRewardDetails > > floorScoreReward = new Dictionary<int, List<Game.FloorScoreRewardDetails>>();
        #endregion

        #region DiamondLuckyDraw
        /// <summary>
        /// Separate Bonus instances; friendDrawBonusData is distinct from friendDrawBonus.
        /// </summary>
        public Bonus diamondLuckyDrawBonus      = new Bonus();

        public GameJSON.LuckyDrawDisplayMessageData luckyDrawDisplayMessage      = new GameJSON.LuckyDrawDisplayMessageData();
        public GameJSON.LuckyDrawSpecialCharacterData luckyDrawSpecialCharacter      = new GameJSON.LuckyDrawSpecialCharacterData();
        public Bonus friendDrawBonusData =  new Bonus();
        #endregion
        

        #region MonsterRent
        public List<RentHelperCostDetails> rentHelperCostList = new List<RentHelperCostDetails>();
        #endregion

        #region FBBannerUrl
        public string facebookPageUrl = String.Empty;
        public string fbDisplayImgPortal = String.Empty;
        public string cardShareImgUrl = String.Empty;
        public string fbCheckupGpUrl = String.Empty;
        public string floorCompleteShareImg = String.Empty;
        public String suggestMaterialURL = String.Empty;
        public String suggestMaterialImg = String.Empty;
        public String checkUpUrl = String.Empty;
        public List < GameJSON.LoginLogoInfo > inGameSpecialDisplay = new List<GameJSON.LoginLogoInfo>();
        public String fbCheckupImg = String.Empty;

        public String floorTipsUrl = string.Empty;
        public String floorTipsImg = string.Empty;
        #endregion


        #region Worldmap SlotMachine Mission

        public Dictionary < int , String > worldmapSlotMachineMission = new Dictionary<int, String>();

        #endregion

        #region Monster Evolve Data

        /// <summary>
        /// Each monster key maps to its own list of evolve data.
        /// </summary>
        public Dictionary < int , List < MonsterEvolveData > > monsterEvolveList = new Dictionary<int, List<MonsterEvolveData>>();

        #endregion

        #region MonsterList With Weapon Craft
        /// <summary>
        /// Zero-length starting array.
        /// </summary>
        public int[] craftWeaponMonsterList = new int[ 0 ];

        #endregion
        #region SurveyKey
        public String externalSurveyKey = String.Empty;
        #endregion

        #region PartyMode
        public GameJSON.PartyModeBasic partyMode = new GameJSON.PartyModeBasic( );
        #endregion

        #region Guaranteed Luckydraw Event
        /// <summary>
        /// Keyed by int.
        /// </summary>
        public Dictionary<int, GameJSON.GuaranteeEventLuckyDraw> guaranteeEventLuckyDrawDict = new Dictionary<int, GameJSON.GuaranteeEventLuckyDraw>();
        #endregion

        #region UserExpress
        public UserExpressInfo userExpressInfo = new UserExpressInfo();
        #endregion

        #region Login Effect
        public List<LoginEffectInfo> loginEffectList = new List<LoginEffectInfo>();
        #endregion Login Effect
        #endregion








        /// <summary>
        /// Builds three pipe-separated segments: card data, rune data and the card's extra data. A
        /// null card is replaced by Card's dummy strings in both the first and the third segment. A
        /// null rune is replaced by Rune's dummy string. The result always contains exactly two "|"
        /// separators that this method adds. For example, a null card with a rune gives
        /// Card.DummyStringData() + "|" + rune.ToStringData() + "|" + Card.ExrtraDummyStringData().
        /// </summary>
        private string _CardRunePairToStringData( Card card , Rune rune )
        {
            String stringData = String.Empty;

            // Strings are immutable, so each += here allocates a new string; there are five
            // appends in total.
            stringData += card == null ? Card.DummyStringData() : card.ToStringData();
            stringData += "|";
            // The rune segment is the middle one whether or not the card is null.
            stringData += rune == null ? Rune.DummyStringData() : rune.ToStringData();
            stringData += "|";
            // The extra segment depends only on the card, so a null card gives the dummy extra
            // string even when a rune is present.
            stringData += card == null ? Card.ExrtraDummyStringData() : card.ToExtraStringData();
            return stringData;
        }
    }

    #endregion
}
