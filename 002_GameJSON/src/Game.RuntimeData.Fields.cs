using UnityEngine;
using GameJSON;
using System;
using System.Collections.Generic;
using TOSProfiler;

#region Runtime data structures

// this is the class used to pass data to gameplay
// all other runtime data structures remain global
public partial class Game : IProfilingDelegate
{
    [Serializable]
    public partial class RuntimeData
    {
        /// <summary>
        /// Elapsed time since this launch, in milliseconds; a double keeps the fractional part of
        /// the measurement.
        /// </summary>
        public double bootLoadingTime; //Device boot up time with milliseconds (time from each launch)
        /// <summary>
        /// Unix seconds in an int; later timestamps are subtracted from this value to get the
        /// gameplay duration.
        /// </summary>
        public int serverTime; //unix timestamp of beginning of gameplay, for duration calculation
        /// <summary>
        /// Difference between the device clock and the server clock, added when the client decides
        /// whether a time-gated attempt is open.
        /// </summary>
        public int serverTimeOffset; //time offset compare to server (to calculate when covenant will be able to attempt)
        public String mergeMonsterIndex = ""; //monsters that player had merged before the game
        /// <summary>
        /// Kept as a string rather than a number, so several timings can be held in one field for
        /// reporting.
        /// </summary>
        public String SkillUsedTime = ""; //how many seconds did the player use the skill(after x seconds after being attacked by enemy)

        /// <summary>
        /// Counts waves, not seconds; when the player quits alive it holds the wave count reached
        /// before quitting.
        /// </summary>
        public int dieTime; //number of wave survived by the player (if not dead, this is the wave count before a player quits the fight)
        public int monsterAttackTime; //number of time teammate monsters attacked the target enemy
        public int maxDamageTaken; //maximum damage taken by player in a single wave
        /// <summary>
        /// Waves with zero damage are skipped, so a floor where no damage is ever taken leaves this
        /// at its starting value rather than zero.
        /// </summary>
        public int minDamageTaken; //minimum damage taken by player in a single wave, not including zeros
        /// <summary>
        /// Total for the current floor only, so it has to be reset between floors for the reported
        /// sum to be right.
        /// </summary>
        public int totalDamageTaken; //total damage taken by the player on the current floor
        public int restoreCount = 0; //the number of restore
        public int isShowDefault; //show defalt advertising
        /// <summary>
        /// A float average, so a division by a zero combo count must be avoided before it is
        /// assigned.
        /// </summary>
        public float averageCombo = 0f; //average damage of each combo
        /// <summary>
        /// The four gem positions are strings, so a whole move sequence can be recorded in one
        /// field for each axis.
        /// </summary>
        public String startMoveGemPosX; //initial x-position of placed gem before match
        public String startMoveGemPosY; //initial y-position of placed gem before match
        public String endMoveGemPosX; //final x-position of placed gem before match
        public String endMoveGemPosY; //final y-position of placed gem before match
        public String currentGamePlayTeamData;

        //Damage contributed to enemy
        public int[] playerAttackTimes; //How many hits did the player made on enemy
        /// <summary>
        /// This total is divided by totalDamageCountToEnemy to get the average hit damage; that
        /// count must be above zero first.
        /// </summary>
        public float totalDamageToEnemy; //total damage dealt to enemies
        public int totalDamageCountToEnemy; //attack times for calculating average damage
        /// <summary>
        /// minDamageToEnemy and maxDamageToEnemy follow the current hit count, not the whole
        /// battle.
        /// </summary>
        public float minDamageToEnemy; //lowest damage dealt by player's gem in current hit count
        public float maxDamageToEnemy; //highest damage dealt by player's gem in current hit count

        /// <summary>
        /// One protected array per column C1 to C6, indexed by the column that held the maximum
        /// attack.
        /// </summary>
        public protectedIntArray[] maxCombo_CorrMaxAtt; //players going to be max combo when the max att is C1~C6
        public protectedIntArray[] maxEatGem_CorrMaxAtt; //the max gem a player can match and move after an attack
        public protectedFloatArray[] maxPlayerAttBeforeJump_CorrMaxAtt; //the max damage a player can deal to the target before a jump
        public protectedFloatArray[] maxPlayerAttAfterJump_CorrMaxAtt; //the max damage a player can deal to the target after a jump
        public protectedFloatArray[] maxPlayerAttBeforeHit_CorrMaxAtt; //the max damage a player can deal to the target before being hitted
        public protectedFloatArray[] maxPlayerAttOriDamage_CorrMaxAtt; //the max damage (after before Hit skills) a player can deal to the target
        public protectedFloatArray[] maxPlayerAttAimDamage_CorrMaxAtt; //the max damage a player can deal to the target (per gem match , exclude lasting DOT, ignore DEF of target)
        /// <summary>
        /// Protected arrays hold counts per column C1 to C6; they are compared with the server
        /// figures, so they must be cleared before each run.
        /// </summary>
        public protectedIntArray sumPlayerNum; //players landed on C1~C6
        public protectedIntArray sumEnemyNum; //enemies landed on C1~C6


        /// <summary>
        /// Seconds since the battle began, not a clock timestamp.
        /// </summary>
        public int feverUsedTime; //time when the player activated FEVER MODE (after x seconds after the battle begin)
        public String feverScores;
        public String feverValues;
        public string numFeverSkillsUsed;

        #region Performance data collection
        //Collect the performance data on gameplay and always use ProtectedIntArray instead of normal int when possible,
        //Check if any variable has not been cleared everytime when validating the game, because not being clear is suspecting the possibility of cheating

        private int _maxLevel; //pass in data about the Max level SB can achieve by full Elite the whole team with uplock and use golden lockon
        /// <summary>
        /// The private fields in this region are collected on the client and checked by the server;
        /// a value left over from an earlier run is treated as a sign of cheating.
        /// </summary>
        private int _appearedMonsterCount; //number of monster has been counted
        private int _maxCombo; //SB compare the server value
        private float _maxAttack; //SB compare the serer value
        /// <summary>
        /// A long, because the coin ceiling can go past the range of an int.
        /// </summary>
        private long _maxCoin; //max coin SB can get when the floor is completed regardless client or server
        private int _maxInfinitveLoopWave; //the maximum number of infinitive wave SB can get given the abitilty of the team on the floor
        private int _totalDamage; //SB calcualte based on the maxCombo, critical hits, and DMG BUFF, DEF/RACE DEBUFF, and X_Rate of monster or player SKILLS

        /// <summary>
        /// Sampled only when a new wave starts, so changes in HP during a wave are not captured.
        /// </summary>
        private int _minHP; //client provide the data based on the tracked HP after new waves start. server validates it under the condition
        private int _maxHP; //client provide the data based on the tracked HP after new waves start. server validates it under the condition
        #endregion
    #region Game Controller Data
        public User user;

        //For user UI
        public Timer dailyUpdateTimer;
        /// <summary>
        /// Serialized explicitly so the stage texts survive Unity serialization along with the
        /// other public state.
        /// </summary>
        [SerializeField]
        public String stageMessage;
        [SerializeField]
        public String stageDetailMessage;
        public bool showFullScreenAdsAgain;

        //daily login bonus pop up window room
        public String[] furnaceImg;
        /// <summary>
        /// Message texts for the daily login pop-up window, kept private here and set through
        /// members of the partial class.
        /// </summary>
        private String _luckyDrawMessage;
        private String _packageMessage;
        public String dailyMessage;
        public String rewardMessage;
        /// <summary>
        /// Bookmarked and sticky id lists are kept separately for cards, runes and essences; each
        /// list only holds ids.
        /// </summary>
        private List<int> _userBookmarkCards;
        private List<int> _userStickyCards;
        private List<int> _userBookmarkRunes;
        private List<int> _userStickyRunes;
        private List<int> _userBookmarkEssences;
        private List<int> _userStickyEssences;
        public GameJSON.AnnouncementHeader announcementHeader;
        public GameJSON.VotingData voting;
        public bool showFireWorkEffect;
        public int bundleDownloadRemain;
        public bool shouldShowCopyBtn;
        public bool seal10RewardUnlock;
        private List<int> _viewedCardId;
        /// <summary>
        /// Tells whether a battle is in progress; several menu fields are read differently
        /// depending on this flag.
        /// </summary>
        private bool _inGamePlay;
        public bool askForNotification;
        public int notificationOffset;

        #region Valid Gameplay Data Container
        /// <summary>
        /// Snapshot of the player state before battle, used later to validate the gameplay result.
        /// </summary>
        private DataBeforeGamePlay _dataBeforeGamePlay;
        /// <summary>
        /// Stamina recorded before battle, so the amount spent can be checked after the floor ends.
        /// </summary>
        public int staminaBeforeGameplay;

        #endregion

        #region guild
        public GameJSON.Guild userGuildJson;
        public GameJSON.GuildMemberList userGuildMembersJson;
        #endregion

        //World data
        public World currentWorld;
        /// <summary>
        /// currentZone, currentStory, currentStage and currentFloor all point into currentWorld and
        /// should be changed together.
        /// </summary>
        public Zone currentZone;
        public Story currentStory;
        public Stage currentStage;
        public Floor currentFloor;
        /// <summary>
        /// overrideHelper is kept apart from the selected helper; it is set outside the normal
        /// helper choice.
        /// </summary>
        private Helper _currentSelectedHelper;
        public Helper overrideHelper;

        //Almost everything Gameplay Data
        public bool passGameplayRestoreData = false;
        /// <summary>
        /// Serialized string that holds almost all battle state; passGameplayRestoreData controls
        /// whether it is used to restore a battle.
        /// </summary>
        [SerializeField]
        public string gamePlayData;

        //Green Shield CD
        private string _gamePlayDecreaseCD;

        /// <summary>
        /// When set, these script arrays replace the floor's own start, boss, end and game-over
        /// scripts.
        /// </summary>
        public String[] overrideStartScript;
        public String[] overrideBossScript;
        public String[] overrideEndScript;
        public String[] overrideGameOverScript;

        public bool isBossAlive;

        //IAP Logic
        public bool IAP_IncompleteCheckAttempted;
        public bool billingSupported;
        public bool shouldUpdateRedeemItem;
        /// <summary>
        /// The last Google purchase from Prime31, kept so an incomplete transaction can be checked
        /// again later.
        /// </summary>
        public Prime31.GooglePurchase IAP_LastTransaction;

        //Evolve Logic
        #region Menu flow data
        //Merging
        private Rune _runeMergeTarget;
        private Card _monsterUpgradeTarget;
        public Card nextRefineCard;
        /// <summary>
        /// -1 means no slot is selected; currentTeamRoom and userDeckCurrentIndex use the same
        /// sentinel.
        /// </summary>
        public int monsterUpgradeCurrentIndex = -1;
        public Card monsterUpgradeCurrentSelectedCard;
        public int monsterUpgradeBonus;
        /// <summary>
        /// -1 means no team is being edited.
        /// </summary>
        public int currentTeamRoom = -1; // which team is being edited
        public int userDeckCurrentIndex = -1;
        public Card userDeckCurrentSelectedCard;
        public Card monsterEvolveTarget;
        public Card monsterEvolveResult;
        public Card monsterSupremeEvolveBase;
        public Card monsterSupremeEvolveResult;
        /// <summary>
        /// NONE means no partner element has been chosen yet.
        /// </summary>
        public Element.ID selectedPartner = Element.ID.NONE;

        //Check when back to BE
        public bool teamChanged;
        public Card currentHelperCard;
        public User currentSelectedFriend;
        public int manual_Sub_Type;
        public List<GameJSON.ReChallengeInfo> repeatChallengeRecord;
        public List<int> collectedWallpaper;
        public int dialogLinearSubViewIndex;
        public ViewIndex lastView_BeforeAchievementView;
        public bool isInMultiPlayLobby = false;

        //Dungeon update
        public bool isEnteringRefineFloor = false; //suppose this can mix with isEnteringUltimateEvolveFloor
        public bool isEnteringUltimateEvolveFloor = false;
        public bool isEnteringMissionFloor = false;

        //Guild system
        public int guildMissionId;
        public bool guildCreate_AcceptRequirement;

        #endregion

        public int worldmapBduckLastMessageIndex = 0;

        /// <summary>
        /// The filters are created with their owner, so menus can read them without a null check.
        /// </summary>
        public InventoryFilter inventoryFilter = new InventoryFilter();
        public RuneInventoryFilter runeInventoryFilter = new RuneInventoryFilter();
        public FilterObject filterObject = new FilterObject();

        public int resultNewItemCount;
        public int resultLastStageId;
        public List<int> storedCollectedMonstersId;


        private bool _isNewCard = false;
        public int musicStationIndex = -1;

        public int guildMissionSubmitExpCardRequireExp;
        public bool isGuildMissionSubmitExpCardIngredient;

        public int drawMachineEffectType;
        public bool isPlayedAnyStoryStage;
        public bool isPlayedAnyStoryChallenge;
        public int clearedStoryStageCount;

        public bool enablePurchasePackage;
        public GameJSON.FloorClear clearFloorData;
        public StageBonusList stageBonusList = new StageBonusList(new GameJSON.StageBonus());   // no reply carries the stage bonuses (GameJSON.StageBonus): none

        public bool isDailyUpdate;

        public int slotmachineAttemptRemaining;
        public int inventoryNextSelectionView;
        /// <summary>
        /// Purchase and package options are looked up by a string key.
        /// </summary>
        public Dictionary<string, PurchaseOption> purchaseOptions;
        public Dictionary<string, PackagePurchaseOption> packagePurchaseOption;
        /// <summary>
        /// The trailing colour notes give the colour each requirement prompt is shown in.
        /// </summary>
        public DiamondRequire diamondRequire; //orange
        public InventoryRequire inventoryRequire; //red

        public bool enterGameplayLoadingFlag;

        /// <summary>
        /// Callbacks start null; callers must check them before invoking.
        /// </summary>
        public Action contactContent_Action = null;
        public Action afterDownloadContent = null;
        private int _uiTeamIndex;

        #region rune menu flow data
        public UpgradeCardInformation updradeCardInformation = new UpgradeCardInformation();
        public RunesFurnaceViewMaterialType runeFuranceMaterialType;
        public RunesFurnaceViewTargetProduct targetRuneFuranceRare;
        public Runes_Furnace_Craft_Report craftReport;
        public Runes_Furnace_Essence_Report essenceReport;
        public Rune selectedToBeEmbedRune;
        public Fever.SlotType targetEmbedSlotType;
        #endregion

        public bool guildMissionRewardAvailable;
        public int guildMissionRewardGuildExp;
        public int guildMissionRewardGuildGold;
        public GuildSharedMission sharedGuildMission;

        public bool hasEnteredGuildMembersView;

        public List<Helper> multiplayHelper;
        /// <summary>
        /// Each entry pairs a string key with its floors; a list of pairs keeps the order instead
        /// of using a dictionary.
        /// </summary>
        public List<KeyValuePair<string, List<Floor>>> multiplayFloorCasualList; // Friend casual PVP
        public List<KeyValuePair<string, List<Floor>>> arenaFloorCasualList;      // arena casual PVP
        public List<KeyValuePair<string, List<Floor>>> multiplayFloorNormalList;
        public List<KeyValuePair<string, List<Floor>>> multiplayFloorCoopList;

        //For replayed floor clear SB response data
        public Card suggestedHelper;
        public Card masterHelper;
        public bool isViolationUser;
        public bool floorStarAcquired;
        public bool floorDiamondAcquired;

        public bool isApplicationPause = false;

        public bool StartEveryPlayInit;//first everytime play init

        public Game.StoryTimeLine storyTimeLine;

        public int worldMapTimeSetting;
        public int worldMapBGMSetting;

        private int _badgeIconShowZone;

        //!--- Guild WAR---!//
        public bool isGuildWarRewardEnable;
        //!--- Guild WAR---!//
        public bool _isGuildWarMissionEnable;
        public bool _isGuildWarStarted;
        
        /// <summary>
        /// Used together with serverTimeOffset when server times are turned into local displays.
        /// </summary>
        public int serverTimeZone;
        public int zone8DisplayHintId = 0;
        /// <summary>
        /// Defaults to 2, the diamond draw page, matching the index order in indexRecord.
        /// </summary>
        public int preferenceLastActivePageIndex = 2;//Default preference is diamond draw page(2)
        public bool enableNewbieDraw = false;
        public string[] disableRecordDevices;
        public InventoryFilter.FilterType invFilterType;
        public InventoryFilter.FilterType powerUpFilterType;
        public InventoryFilter.FilterType helperFilterType;
        public InventoryFilter.FilterType monsterfilterType;

        public bool lock_InvFilter = false;
        public bool lock_PowerUpFilter = false;
        public bool lock_HelperFilter = false;
        public bool hadEasterEgg = false;
        public int eventScoreRefreshTime;
        /// <summary>
        /// Drag flags let a finger release after a drag be told apart from a tap.
        /// </summary>
        private bool _chatBubbleDragged = false; //the chat bubble has been dragged or not before certain operation
        private bool _mapDragged = false; //map has been dragged or not before certain operation.
        public String[] newFeaturePreview; //New Feature previw in Game Start View.
        public int inviteOldUserStartTime;
        public int inviteOldUserEndTime;
        public int appInviteRemainCount=0;
        //The max amount of monsters to take from each user to the end of admin setting time
        public int tokenExchangeMonsterLimit = 0;
        public GameJSON.ScheduledDisplay staminaRecoverMessage;
        public GameJSON.ScheduledDisplay warStaminaRecovermessage;
        public GameJSON.ScheduledDisplay diamondStoreImgUrl;
        public GameJSON.ScheduledDisplay packageStoreImgUrl;
        public GameJSON.ScheduledDisplay luckyDrawImgUrl;
        public List<GameJSON.BonusDisplayMessage> purchasePackageBannerList;
        //1st,2nd,3rd URL post time
        public int url1PostTime;
        public int url2PostTime;
        public int url3PostTime;
        /// <summary>
        /// Gamer External Link for Setting Interface, can be used after loginResult.
        /// </summary>
        public string gamerExternalLink;
        public string facebookFeedLink;
        public string lineShareURL;
        public int[] lineMonsterWhiteList;

        private bool _fullScreenAdDeepLinkChecking = false;

        public int[] staminaSpendRewardList;
        public int[] rewardStackableMonsters;
        public int[] staminaSpendRewardStackableMonsters;
        public bool shouldShowSlotmachineCA;
        public int eventSpecialEffect;
        //Gallery Filter content
        public int[] galleryFilter;
        //Rent a helper
        public int rentHelperCost;
        public int rentHelperTime;
        public bool rentHelperShouldUpdateHelperList;
        /// <summary>
        /// merchandise selected to purchase in merchant
        /// </summary>
        public Merchandise selectedMerchandise;
        public bool merchantEnterFromUserPurchase;

        //Challenge rewards to be shown after triggering download content and battle finished
        public ChallengeRewards challengeRewards;
        /// <summary>
        /// When entered from a purchase, only the last zone is opened, if that is possible.
        /// </summary>
        public bool singlePlayerPVEEnterFromUserPurchase; // only open the last zone if able
        public int flurryACC;
        private bool _progressMissionCompleted = false;//For Draw UI Animation
        //userTitle
        public int subNameId;
        /// <summary>
        /// Both start at a sentinel: 0 for no title acquired, and -1 for the mini game ranking,
        /// which means no ranking.
        /// </summary>
        private int _userSubNameAquired = 0;
        //!--- Challenge Dual Max Level ---!//
        public int challengeDualMax;
        public int luckyDrawCount;
        public int loginDayCount;
        public int storyExtraCompleted;
        public int mainStorySeal;
        public int galleryCount;
        public int allMaxCount;
        public int userCreateTime;

        //!--- Mini Game Ranking ---!//
        private int _miniGameRanking = -1;
        //!--- TGS Score ---!//
        public String TGSScoreHistory;
        //!--- EventStageScore ---!//
        public int eventStageScoreTime;
        //upadteTime00:00:00+nextTime's random value  
        public long nextUpdateStageScore;

        /// <summary>
        /// 0: DiamondDraw，1:FriendDraw，2:EventDraw
        /// 3:Diamons_10_Draw
        /// 4:KujiDraw
        /// </summary>
        public int[] indexRecord;

        public int questionnaireStartDate;
        public int questionnaireEndDate;
        public int questionnaireResultDate;
        public GameJSON.Questionnaire questionnaire;

        public int dailyCheckin;
        public int dailyCheckinMax;
        public DailyCheckinManager dailyCheckinMgr;
        /// <summary>
        ///IOS 1.3 Next checkin mgr here;
        /// </summary>
        public DailyCheckinV13Manager dailyCheckinV13Mgr = new DailyCheckinV13Manager();   // no reply carries the check-in schedule (GameJSON.V13CheckinData): none

        public bool isUnlimitLoopVictory = false;
        public int purchaseEffectCount;
        public int loginEffectCount;

        //UserReturnReward
        public int returnRewardCheckin;
        public int returnRewardCheckinMax;
        public UserReturnRewardManager userReturnRewardMgr;

        /// <summary>
        /// Package manager to handle package function
        /// </summary>
        public PackageManager PackageMgr = new PackageManager();

        public bool multiplayEnable = false;
        public bool refreshRewardList = false;
        //urgentFloorGp1StartTime and urgentFloorGp2StartTime
        //persist between sessions until game admin update with new value
        public int urgentFloorGp1StartTime;
        public int urgentFloorGp2StartTime;

        //!-------------------------------------------------------------------!//
        // Blue Message
        public GameJSON.Notification[] generalNotification;

        /// <summary>
        /// Kept from the last floor entered and completed, for the result screens.
        /// </summary>
        public int lastEntryFloorTotalWave;
        public int lastCompletedFloorEndWaveIndex;

        public GameJSON.FloorScoreSystem floorScoreInfo;
        public GameJSON.FloorScoreObject[] userFloorScoreList;
        public int gainScoreByMonsterKillStageResultScore;

        //KujiData
        public bool isKujiDrawView;
        public GameJSON.KujiDrawInfo[] kujiDrawInfo;
        public GameJSON.KuJiDrawUser[] kujiDrawUser;
        public bool kujiAutoReset;
        public GameJSON.KujiReward[] kujiRewards;
        /// <summary>
        /// Time of the Kuji transaction that the draw and reward arrays above refer to.
        /// </summary>
        public int transactionTime;
        /// <summary>
        /// Last draw page index in luckydraw model
        /// </summary>
        public int currentLuckyDrawPageIndex;
        //!--------Lucky Draw------------!/
        /// <summary>
        /// get draw tokens in diamond draw
        /// </summary>
        public int drawTokenGetInDiamondDraw;
        /// <summary>
        /// get draw token in friend draw
        /// </summary>
        public int drawTokenGetInFriendDraw;
        /// <summary>
        /// get draw token in event draw
        /// </summary>
        public int drawTokenGetInEventDraw;
        /// <summary>
        /// get draw token in 10 Diamonds draw
        /// </summary>
        public int drawTokenGetIn10DiamondDraw;
        /// <summary>
        /// get draw token in Kuji
        /// </summary>
        public int drawTokenGetInKujiDraw;
        //!--------Lucky Draw------------!/
        public int merchantMaxAmount;
        public bool enableStackMonster;
        public GameJSON.LoginLogoInfo displayLoginLogo;
        public GameJSON.WorldmapSlotMachine worldmapSlotMachineResult = null;
        public bool floorAnimation;
        public int DLCDownloadCount;
        public bool showRateDialog;
        public int checkupNewMessageCount;
        //Feature: Select a monster in rule reward bar
        public bool selectedRewardMonsterTapped;
        //Location based features switch (currently outing event)
        public bool enableLocationFeatures;
        #endregion

        //IOS1.4 define if has facebook bind
        public bool facebookBindRemind;
    }
    #endregion
}
