/*
 * Keeps application-wide static state for the Game partial class. Login and install values are
 * stored under fixed IMPlayerPrefManager keys, and the gameplay-restore flags are read from
 * storage only outside tutorial mode, only when Core.Config allows restoring, and only outside
 * co-op play. Purchase-restore flows chain callbacks from fetching purchase options, to looking
 * for unfinished transactions, to rebuilding package data and reporting restored diamonds. The
 * Bonus class models a timed offer whose '|'-separated message text becomes a list. The lookup
 * helpers read stages from the static database, and floors and waves from runtimeData's current
 * stage and floor, so those must be filled before the helpers are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;



using TOS;
using UnityEngine;
using GameJSON;
using UnityEngine.SceneManagement;
/// <summary>
/// Singleton object for functions or resources that can by global use by whole lifecycle of the application
/// </summary>
public partial class Game : TOSProfiler.IProfilingDelegate
{

    #region GLOBAL VARIABLES

    /// <summary>
    /// True only while the install flag key is absent. The setter writes the key only when given
    /// false, so assigning true does nothing and the flag can never be turned back on through this
    /// property.
    /// </summary>
    static public bool isFirstInstall
    {
        get
        {
            return !IMPlayerPrefManager.HasKey("GAME_INSTALL_FLAG"); ;
        }
        set
        {
            if (value == false)
                IMPlayerPrefManager.SetInt("GAME_INSTALL_FLAG", 1);
        }
    }

	/// <summary>
	/// Returns an empty string when nothing has been stored. The setter stores whatever it is given
	/// without checking it.
	/// </summary>
	static public string UniqueKey
	{
		get
		{
            return IMPlayerPrefManager.GetString("GAME_UNIQUE_KEY", string.Empty);
		}
		set
		{
            IMPlayerPrefManager.SetString("GAME_UNIQUE_KEY", value);
		}
	}

    /// <summary>
    /// Session and LoginToken follow the same pattern: they are read with an empty-string default
    /// and overwritten as they are.
    /// </summary>
    static public string Session
    {
        get
        {
            return IMPlayerPrefManager.GetString("GAME_SESSION", string.Empty);
        }
        set
        {
            IMPlayerPrefManager.SetString("GAME_SESSION", value);
        }
    }

    static public string LoginToken
    {
        get
        {
            return IMPlayerPrefManager.GetString("GAME_LOGIN_TOKEN", string.Empty);
        }
        set
        {
            IMPlayerPrefManager.SetString("GAME_LOGIN_TOKEN", value);
        }
    }

    static public bool tutorialMode
    {
        get
        {
            return TutorialController.isTutorialMode;
        }
    }

    static public bool runeTutorialMode
    {
        get { return RuneTutorialController.isTutorialMode; }
    }

    /// <summary>
    /// Reports false in tutorial mode, when restoring is disabled in config, or during co-op play.
    /// Otherwise it is true only when the stored int is non-zero, so a missing key and a stored 0
    /// both give false.
    /// </summary>
    static public bool floorDataReady
    {
        get
        {
            if (tutorialMode || !Core.Config.enableRestoreGamePlay || runtimeData.isMultiplayCoopMode)
                return false;

            if (IMPlayerPrefManager.HasKey("GAME_FLOOR_DATA_READY") == false)
            {
                return false;
            }

            if (IMPlayerPrefManager.GetInt("GAME_FLOOR_DATA_READY", 0) == 0)
                return false;

            return true;
        }

        set
        {
            // The setter checks only tutorial mode and config, not co-op, so a value written
            // during co-op is still stored even though the getter reports false until co-op ends.
            if (tutorialMode || !Core.Config.enableRestoreGamePlay)
                return;

            // Must come before the write below. The restoreOnResume setter itself assigns
            // floorDataReady = false, which stores 0. Writing 1 afterwards leaves the flag at 1;
            // if the order were reversed, the nested call would overwrite it with 0.
            if(value == true)
                restoreOnResume = false;
            
            IMPlayerPrefManager.SetInt("GAME_FLOOR_DATA_READY", value == true ? 1 : 0);
            // Every accepted write is passed straight to GameStateManager.Flush(true), so the
            // stored flag and the manager's state stay in step.
            GameStateManager.Flush(true);
        }
    }

    /// <summary>
    /// Under the same conditions that make floorDataReady false, this reads false. Otherwise it
    /// mirrors GameStateManager.restoreOnResume.
    /// </summary>
    static public bool restoreOnResume
    {
        get
        {
            if (tutorialMode || !Core.Config.enableRestoreGamePlay || runtimeData.isMultiplayCoopMode)
                return false;
            else
                return GameStateManager.restoreOnResume;
        }
        set
        {
            if (tutorialMode || !Core.Config.enableRestoreGamePlay)
                return;

            // Any assignment, even false, first clears floorDataReady. The mutual calls stop
            // there: floorDataReady = true sets restoreOnResume = false, which sets floorDataReady
            // = false, and a false value does not call back into restoreOnResume.
            floorDataReady = false;
            GameStateManager.restoreOnResume = value;
        }
    }

    // Daily / Event 1 time difficulty update flag
    static private bool _DailyUpdateAvailable = false;
    static public bool DailyUpdateAvailable
    {
        get {
            // The stored flag is combined with the current context. It stays set while hidden, so
            // it shows up again once a local user exists, gameplay has ended, the game has been
            // entered and the tutorial is over.
            return localUserExists && !tutorialMode && !runtimeData.inGamePlay && BootLoader.gameEntered && _DailyUpdateAvailable ;
        }
        set { _DailyUpdateAvailable = value; }
    }
    static private bool _ShouldShowCheatingAlert = false;
    static public bool ShouldShowCheatingAlert
    {
        get { return _ShouldShowCheatingAlert; }
        set { _ShouldShowCheatingAlert = value; }
    }

    // To save the last filter type between loading cards, so the data can remaind unchanged.
    static private RuneInventoryFilter.FilterType _lastEssenceFilterType = RuneInventoryFilter.FilterType.None;
    /// <summary>
    /// These filter values are static, so they last for the whole process; the initializers reset
    /// them only at class load.
    /// </summary>
    static private RuneInventoryFilter.FilterType _lastRuneFilterType = RuneInventoryFilter.FilterType.None;
    static private bool _printWatchdog = false;

    // Monster Story info
    static public List<StoryTimeLine.MonsterStoryInfo> allMonsterList = new List<StoryTimeLine.MonsterStoryInfo>();

    #endregion


	static public string feedTitle = string.Empty;
	static public string feedDesc = string.Empty;
	static public string feedImgUrl = string.Empty;
	static public string feedUrl = string.Empty;
	static private string _notificationDataStr =string.Empty;
	static private Dictionary<string, object> _notificationData = null;

	static public Texture2D fbCheckupImgTex = null;

    static public Texture2D floorTipsImgTex = null;

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards, until
    /// Rebuild replaces it.
    /// </summary>
    static public Game getInstance()
    {
        if (_instance == null)
            _instance = new Game();
        return _instance;
    }

    /// <summary>
    /// Destory runs first, then a fresh Game is assigned. Later getInstance calls return the new
    /// object.
    /// </summary>
    static public void Rebuild()
    {
        Destory();
        _instance = new Game();
    }

	/// <summary>
	/// The null default makes a bare RunAction() a no-op. This overload logs only when there is an
	/// action to run, while the generic overloads below log before their null check.
	/// </summary>
	static public void RunAction( Action action = null )
    {
        if ( action != null )
        {
            Watchdog.Log("RunAction");
            action();
        }
    }

    static public void RunAction<T>( Action<T> action, T param )
    {
        Watchdog.Log("RunAction<T>");
        if (action != null)
        { action(param); }
    }

    static public void RunAction<T, T2>( Action<T, T2> action, T param, T2 param2 )
    {
        Watchdog.Log("RunAction<T, T2>");
        if (action != null)
        { action(param, param2); }
    }

    static public void RunAction<T, T2, T3>(Action<T, T2, T3> action, T param, T2 param2, T3 param3)
    {
        Watchdog.Log("RunAction<T, T2>");
        if (action != null)
        { action(param, param2, param3); }
    }

    static public void RunAction<T, T2, T3, T4>(Action<T, T2, T3, T4> action, T param, T2 param2, T3 param3, T4 param4)
    {
        Watchdog.Log("RunAction<T, T2>");
        if (action != null)
        { action(param, param2, param3, param4); }
    }

    #region Dew Point Redeem

    /// <summary>
    /// Runs the purchase-restore chain: fetch purchase options, look for unfinished transactions,
    /// ask the user to confirm, fetch the package list, build package options, then restore and
    /// report. Both error callbacks are empty, and the silent mode keeps API failures from being
    /// handled here.
    /// </summary>
    static public void CheckRedeemItemAfterWorldMap(Action onComplete)
    {
        GetPurchaseOptions(
            () =>
            {
                Debug.Log("should check redeem item after google play ");
                CheckForIncompleteTransactions(
                () =>
                {
                    // Found somethind to restore...
                    PresetDialog.Create.Shop_Diamond_Restore_Confirm(() =>
                    {
                        GetPurchasePackageList(
                            (GameJSON.PurchasePackageList packageList) =>
                            {
                                // The package list is stored on runtimeData before the options are
                                // built, so the build step and the restore can read it.
                                runtimeData.PackageMgr.PurchasePackageList = packageList;

                                // Setup Package Data for restore
                                _BuildPackagePurchaseOptions(packageList, () =>
                                {

                                    // NetworkWaiting is opened before the restore request and
                                    // closed at the start of its callback, so the waiting state
                                    // covers only the request.
                                    NetworkWaiting(null);
                                    RestoreIncompleteGooglePlayRedeem((restored, diamonds) =>
                                    {
                                        NetworkCompleted(null);

                                        if (!string.IsNullOrEmpty(runtimeData.redeemRewardMsg))
                                        {
                                            var builder = new DialogBuilder();
                                            builder.SetMessage(runtimeData.redeemRewardMsg, 0, 0);
                                            builder.AddButton(Locale.t("LABEL_OK"),
                                                () =>
                                                {
                                                    // onComplete is called only from this branch, when a
                                                    // reward message exists and the user taps OK. When
                                                    // diamonds are restored without a message, or
                                                    // nothing is restored, it is not called.
                                                    if(onComplete!=null) onComplete();
                                                });
                                            builder.Show();
                                        }
                                        else if (restored != 0)
                                        {
                                            var builder = new DialogBuilder();
                                            // The DIALOG_169 text gets the restored count as @num1
                                            // and the diamond amount as @num2.
                                            builder.SetMessage(Locale.t("DIALOG_169", "@num1", restored, "@num2", diamonds), 0, 0);
                                            builder.AddButton(Locale.t("LABEL_OK"),
                                                () =>
                                                {
                                                });
                                            builder.Show();
                                        }
                                    });
                                },
                                // No data need to be restored....
                                () =>
                                {
                                    // The second callback of _BuildPackagePurchaseOptions still
                                    // tries the restore. The switch to the shop menu below runs in
                                    // the same lambda right after starting the restore, not from
                                    // inside its callback.
                                    NetworkWaiting(null);
                                    RestoreIncompleteGooglePlayRedeem((restored, diamonds) =>
                                    {
                                        NetworkCompleted(null);

                                        if (restored == 0)
                                            Watchdog.Log("*** No pending prchases need to be resumed, continue previous action ***");
                                        else
                                        {
                                            var builder = new DialogBuilder();
                                            builder.SetMessage(Locale.t("DIALOG_169", "@num1", restored, "@num2", diamonds), 0, 0);
                                            builder.AddButton(Locale.t("LABEL_OK"), 
                                                () =>
                                                    {
                                                    });
                                            builder.Show();
                                        }
                                    });
                                    ViewController.SwitchView(ViewIndex.SHOP_MENU, null, null);
                                },
                                API.Mode.INSTANT);

                            },
                            () =>
                            {
                                // If the package list cannot be fetched, the user is sent to the
                                // shop menu instead.
                                ViewController.SwitchView(ViewIndex.SHOP_MENU, null, null);
                            });
                    }).Show();
                },
                () =>
                {
                    // When no unfinished transaction is found, NetworkCompleted closes any waiting
                    // state that is still open.
                    Debug.Log("nothing found in redeem item");
                    //Resume
                    NetworkCompleted(null);
                });
            },
            () =>
            {
                // Callback on error, do nothing...
            },
            () =>
            {
                // Callback on error, do nothing...
            },
            API.Mode.SLIENT_WITHOUT_HANDLE);
    }
    /// <summary>
    /// Runs the same chain as CheckRedeemItemAfterWorldMap, but it takes no completion callback,
    /// and the second callback of _BuildPackagePurchaseOptions does nothing instead of restoring
    /// and opening the shop.
    /// </summary>
    static public void CheckRedeemItem()
    {
        GetPurchaseOptions(
            () =>
            {
                Debug.Log("should check redeem item after google play ");
                CheckForIncompleteTransactions(
                () =>
                {
                    // Found somethind to restore...
                    PresetDialog.Create.Shop_Diamond_Restore_Confirm(() =>
                    {
                        GetPurchasePackageList(
                            (GameJSON.PurchasePackageList packageList) =>
                            {
                                runtimeData.PackageMgr.PurchasePackageList = packageList;

                                // Setup Package Data for restore
                                _BuildPackagePurchaseOptions(packageList, () =>
                                {

                                    NetworkWaiting(null);
                                    RestoreIncompleteGooglePlayRedeem((restored, diamonds) =>
                                    {
                                        NetworkCompleted(null);

                                        if (!string.IsNullOrEmpty(runtimeData.redeemRewardMsg))
                                        {
                                            var builder = new DialogBuilder();
                                            builder.SetMessage(runtimeData.redeemRewardMsg, 0, 0);
                                            builder.AddButton(Locale.t("LABEL_OK"),
                                                () =>
                                                {
                                                });
                                            builder.Show();
                                        }
                                        else if (restored != 0)
                                        {
                                            var builder = new DialogBuilder();
                                            builder.SetMessage(Locale.t("DIALOG_169", "@num1", restored, "@num2", diamonds), 0, 0);
                                            builder.AddButton(Locale.t("LABEL_OK"),
                                                () =>
                                                {
                                                });
                                            builder.Show();
                                        }
                                    });
                                },
                                // No data need to be restored....
                                () =>
                                {
                                    
                                },
                                API.Mode.INSTANT);

                            },
                            () =>
                            {
                                ViewController.SwitchView(ViewIndex.SHOP_MENU, null, null);
                            });
                    }).Show();
                },
                () =>
                {
                    Debug.Log("nothing found in redeem item");
                    //Resume
                    NetworkCompleted(null);
                });
            },
            () =>
            {
                // Callback on error, do nothing...
            },
            () =>
            {
                // Callback on error, do nothing...
            },
            API.Mode.SLIENT_WITHOUT_HANDLE);
    }

    #endregion

    #region User Notification


    /// <summary>
    /// ReturnToWorldMapA through ReturnToWorldMapF all switch straight to the world map view.
    /// </summary>
    static private void ReturnToWorldMapA()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	static private void ReturnToWorldMapB()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	static private void ReturnToWorldMapC()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	static private void ReturnToWorldMapD()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	/// <summary>
	/// The merchant view opens only after the merchandise list arrives. On failure, a
	/// network-failed dialog is shown, and closing it goes to the world map.
	/// </summary>
	static private void OpenMerchantMenu()
	{
		Game.GetMerchandiseList(
            () =>
            {
			    ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MENU);
            },
            () =>
            {
                // Redirect to Merchant, Gold or Shop Menu
                PresetDialog.Create.Network_Failed(
                    () =>
                    {
                        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                    }
                ).Show();

            }
		);
	}

	static private void ReturnToWorldMapE()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);	
	}

	static private void ReturnToWorldMapF()
	{
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

    /// <summary>
    /// As a side effect, this raises topStageslastUpdateTime to x's start timestamp whenever that
    /// is later. The weights make display type outweigh start time, and start time outweigh stage
    /// id, as long as each CompareTo gives -1, 0 or 1. Example: equal display types (0), x starts
    /// earlier (-4) and x has a larger id (+2) sum to -2, so x sorts first. If x is null or
    /// unavailable, the result is -1 when y is available and 0 otherwise.
    /// </summary>
    static private int CompareExpressStages(Stage x, Stage y)
    {
        if (x != null && x.isAvailable)
        {
            var startTimeStamp = Watchdog.GetTimeStamp(x.startTime);
            runtimeData.userExpressInfo.topStageslastUpdateTime = runtimeData.userExpressInfo.topStageslastUpdateTime < startTimeStamp ? startTimeStamp : runtimeData.userExpressInfo.topStageslastUpdateTime;
            return 8 * x.expressDisplayType.CompareTo(y.expressDisplayType) + 4 * x.startTime.CompareTo(y.startTime) + 2 * x.stageId.CompareTo(y.stageId);
        }
        return (y != null && y.isAvailable) ? -1 : 0;
    }

    /// <summary>
    /// An id is treated as composite exactly when it contains '|'. IsSingleId is the negation, and
    /// the three composite checks give the same result.
    /// </summary>
    static private bool IsSingleId(string id)
    {
        return !id.Contains('|');
    }

    static private bool IsCompositeId(string id)
    {
        return id.Contains('|');
    }

    static private bool IsCompositeIdB(string id)
    {
        return id.Contains('|');
    }

    static private bool IsCompositeIdC(string id)
    {
        return id.Contains('|');
    }

    static void OnCheckupImageDownloaded(Texture2D returnTexture, int returnIndex)
    {
        Debug.Log("Fb checkupImg dl complete");

        // The texture held from an earlier download is destroyed before the new one is assigned.
        if (fbCheckupImgTex != null)
        {
            GameObject.Destroy(fbCheckupImgTex);
        }
		if(returnTexture != null)
		{

			// The name ends with the download index, so each texture can be told apart by name.
			returnTexture.name = "FbCheckUpImg_" + returnIndex;
			fbCheckupImgTex = returnTexture;
		}

        if (fbCheckupImgTex != returnTexture)
            GameObject.Destroy(fbCheckupImgTex);
        returnTexture = null;
        GameObject.Destroy(returnTexture);
    }

    /// <summary>
    /// Groups enums under Game.Enum. FeedType and FloorRankingType fix their numbers explicitly, so
    /// reordering members would not change their values; FeedChannel counts from 0.
    /// </summary>
    public class Enum
    {
        public enum FeedChannel
        {
            FACEBOOK,
            TWITTER,
            WEIBO
        }

        public enum FeedType
        {
            NEW_CARD = 1,
            INVENTORY_CARD = 2,
            STAGE_CLEAR = 3,
            UID = 4,
            EXTRA_CLEAR = 5,
            CARD_LV_MAX = 6,
            TEAM = 7
        }

        public enum FloorRankingType
        {
            NORMAL = 0,
            SINGLE_PLAYER_PVE = 1
        }
    }
    #endregion

    #region returnSkillMachine

    /// <summary>
    /// Represents a timed offer: a start and end time plus a list of display messages. The offer
    /// counts as available only inside the window and only while at least one message exists.
    /// </summary>
    public class Bonus
    {
        //--For SP-2004-- New Local Variable--
        public DateTime startTime;
        public DateTime endTime;
        public string imageUrl;
        public string displayMessage;
        public string detailDescription;
        public int[] specialCharacter;
        // -- END --
        public List<string> messageList = new List<string>();

        /// <summary>
        /// With both times at tick 0, the current time is always past endTime, so a default Bonus
        /// is never available or in period.
        /// </summary>
        public Bonus()
        {
            startTime = new DateTime(0);
            endTime = new DateTime(0);
            messageList = new List<string>();
        }

        /// <summary>
        /// Each non-empty piece between '|' becomes one message. For example, "A||B" splits to "A",
        /// "" and "B", and only A and B are kept. Both times are converted with ToUniversalTime so
        /// that they compare against Common.UtcNow.
        /// </summary>
        public Bonus(string title, DateTime startTime, DateTime endTime)
        {
            string[] titles = title.Split('|');
            if (titles != null && titles.Length > 0)
            {
                for (var i = 0; i < titles.Length; i++)
                    if (!string.IsNullOrEmpty(titles[i]))
                        messageList.Add(titles[i]);
            }
            else
            {
                if (!string.IsNullOrEmpty(title))
                    messageList.Add(title);
            }

            this.startTime = startTime.ToUniversalTime();
            this.endTime = endTime.ToUniversalTime();
        }
        /// <summary>
        /// Same message splitting; the start and end times come from Common.getDateTime applied to
        /// the two stamps.
        /// </summary>
        public Bonus(string title, int startTimeStamp, int endTimeStamp)
        {
            string[] titles = title.Split('|');
            if (titles != null && titles.Length > 0)
            {
                for (var i = 0; i < titles.Length; i++)
                    if (!string.IsNullOrEmpty(titles[i]))
                        messageList.Add(titles[i]);
            }
            else
            {
                if (!string.IsNullOrEmpty(title))
                    messageList.Add(title);
            }

            startTime = Common.getDateTime(startTimeStamp);
            endTime = Common.getDateTime(endTimeStamp);
        }

        /// <summary>
        /// Messages from message and then secondMessage are appended in that order. For example,
        /// "A|B" and "C" give A, B, C. A null field adds nothing, and text without '|' is added
        /// whole if it is not empty.
        /// </summary>
        public Bonus(GameJSON.BonusData data)
        {
            if (data.message != null && data.message.Contains("|"))
            {
                string[] titles = data.message.Split('|');
                if (titles != null && titles.Length > 0)
                    for (var i = 0; i < titles.Length; i++)
                        if (!string.IsNullOrEmpty(titles[i]))
                            messageList.Add(titles[i]);
            }
            else
            {
                if (!string.IsNullOrEmpty(data.message))
                    messageList.Add(data.message);
            }
            if (data.secondMessage != null && data.secondMessage.Contains("|"))
            {
                string[] titles = data.secondMessage.Split('|');
                if (titles != null && titles.Length > 0)
                    for (var i = 0; i < titles.Length; i++)
                        if (!string.IsNullOrEmpty(titles[i]))
                            messageList.Add(titles[i]);
            }
            else
            {
                if (!string.IsNullOrEmpty(data.secondMessage))
                    messageList.Add(data.secondMessage);
            }

            // The window uses Common.getDateTimeForDisplay, while the other constructors use
            // ToUniversalTime or getDateTime.
            startTime = Common.getDateTimeForDisplay(data.startTime);
            endTime = Common.getDateTimeForDisplay(data.endTime);

            //--For SP-2004-- New parameters for BonusData--
            imageUrl = data.imgUrl;
            displayMessage = data.displayMessage;
            detailDescription = data.description;
            specialCharacter = data.specialCharacter;
        }

        public bool isAvailable
        {
            get
            {
                // Both bounds are inclusive, so the bonus counts as available at exactly startTime
                // and at exactly endTime.
                return Common.UtcNow >= startTime && Common.UtcNow <= endTime && messageList.Count > 0;
            }
        }

        public bool isInPeriod
        {
            get
            {
                // Same window check as isAvailable, but it ignores whether any messages exist.
                return Common.UtcNow >= startTime && Common.UtcNow <= endTime ;
            }
        }

        public TimeSpan timeLeft
        {
            get
            {
                // timeLeft is zero outside availability, so it never goes negative.
                if (isAvailable)
                    return endTime - Common.UtcNow;
                return new TimeSpan(0);
            }
        }

        public string endTimeOfMachine
        {
            get
            {
                return Locale.t("This machine open until @time.", "@time", endTime.ToShortDateString());
            }
        }

        public string timeLeftInHour
        {
            get
            {
                if (timeLeft.TotalSeconds >= 0)
                {
                    string timeString = string.Empty;
                    int hour = (int)timeLeft.TotalHours;
                    if (hour >= 24)
                    {
                        timeString = Locale.t(Locale.plural((int)timeLeft.TotalDays, "LABEL_82", "LABEL_82_1"), "@num", timeLeft.TotalDays.ToString());
                    }
                    else if (hour >= 1)
                    {
                        timeString = Locale.t(Locale.plural(hour, "LABEL_81", "LABEL_81_1"), "@num", hour.ToString());
                    }
                    else
                    {
                        timeString = Locale.t(Locale.plural((int)timeLeft.TotalMinutes, "LABEL_80", "LABEL_80_1"), "@num", timeLeft.TotalMinutes.ToString());
                    }

                    return timeString;
                }
                else
                    return string.Empty;
            }
        }
    }



    #endregion returnSkillMachine

    #region Guild Ranking

    /// <summary>
    /// A static list kept for the life of the process; nothing here clears it.
    /// </summary>
    static public List<Game.RefineStory> refineStory = new List<RefineStory>();

    #endregion Guild Ranking

    #region GuildShowRoom SFS Data

    static public List<Game.GuildShowRoom> guildShowRoomList = new List<GuildShowRoom>();

    #endregion GuildShowRoom SFS Data

    #region SortType
    /// <summary>
    /// Each screen keeps its own sort choice, and every one starts at NONE.
    /// </summary>
    static SortType _sortInventoryType = SortType.NONE;
    static SortType _sortFriendsType = SortType.NONE;
    static SortType _sortHelpersType = SortType.NONE;
    static SortType _sortGuildMembersType = SortType.NONE;
    static SortType _sortGalleryType = SortType.NONE;
    static SortType _sortMerchandiseType = SortType.NONE;
    static SortType _sortMailContactType = SortType.NONE;
    static SortType _sortAllMaxType = SortType.NONE;

    // SortType
    static SortCardsFor _sortInventoryPurpose = SortCardsFor.NONE;

    #endregion

    #region Database
    [SerializeField]
    static public Database database = new Database();

    /// <summary>
    /// Static per-session state that the floor, wave and restore checks read, such as currentStage,
    /// currentFloor and isMultiplayCoopMode.
    /// </summary>
    static public RuntimeData runtimeData = new RuntimeData();

    public partial class Database
    {
        /// <summary>
        /// The id-keyed tables have no initializer, so they stay null until assigned elsewhere.
        /// Only the two scene-to-BGM maps start out empty.
        /// </summary>
        public Dictionary<int, Zone> zones;
        public Dictionary<int, Stage> stages;
        public Dictionary<int, Story> stories;
        public Dictionary<int, int> itemIdToStageIds;
        // No table sets a scene's own music: every floor plays BATTLE and BOSS (Floor.battleMusic).
        public Dictionary<Stage.Scene, BgmId> scenesBattleBgm = new Dictionary<Stage.Scene, BgmId>();
        public Dictionary<Stage.Scene, BgmId> scenesBossBgm = new Dictionary<Stage.Scene, BgmId>();

        public Dictionary<int, Floor> floors;
        public Dictionary<int, World> worlds;
        public Dictionary<int, NormalSkill> normalSkills;
        public Dictionary<int, TeamSkill> teamSkills;
        public Dictionary<int, CombineNormalSkill> combineNormalSkills;
        public Dictionary<int, CombineNormalSkill> transfigurationNormalSkills;
        public Dictionary<int, Monster> monsters;
        /// <summary>
        /// Cached monster counts start at 0.
        /// </summary>
        private int _cachedCountMonsters = 0;
        private int _cachedCountMonstersLessDummy = 0;
        public Dictionary<int, Fever> fevers;
        public Dictionary<int, RuneEssenceGenus> runeEssenceGenus;

        private Dictionary<int, User.LevelSetting> _userLevelSettings;
        private Dictionary<int, ArenaUser.LevelSetting> _userArenaLevelSettings;
        public Dictionary<int, Guild.GuildLevelSettings> guildLevelSettings;

        public Dictionary<int, int> refineSoulCapacits;
        public Dictionary<int, FeverSkillObject.FeverSkillType> _feverskillTypes;
        public Dictionary<int, FeverSkillObject.ActualFeverSkillType> _actualFeverskillTypes;
        public Dictionary<int, ConvertibleIngredient> convertibleIngredients;
    }
    #endregion

    #region DataBase

    #region Find the database object byi id
    /// <summary>
    /// Returns null for an unknown id. database.stages must already be assigned.
    /// </summary>
    static public Stage FindStageById(int id)
    {
        if (database.stages.ContainsKey(id))
            return database.stages[id];
        else
            return null;
    }

    /// <summary>
    /// Matches on each floor's floorId field rather than its dictionary key, and returns the first
    /// match in the dictionary's enumeration order, or null if none matches. The query is
    /// enumerated twice, once by Count() and once by ToList().
    /// </summary>
    static public Floor FindFloorById(int id)
    {
        IEnumerable<Floor> queryFloors;

        queryFloors = from item in runtimeData.currentStage.floors.Values where item.floorId == id select item;

        if (queryFloors.Count() > 0)
        {
            return queryFloors.ToList()[0];
        }
        else
            return null;
    }

    /// <summary>
    /// Looks up by dictionary key in the current stage's floors, unlike FindFloorById, which
    /// matches floorId.
    /// </summary>
    static public Floor FindFloorByIndex(int index)
    {
        if (runtimeData.currentStage.floors.ContainsKey(index))
            return runtimeData.currentStage.floors[index];
        else
            return null;
    }

    /// <summary>
    /// Despite its name, this takes a list index. Example: with 3 waves, index 2 returns the third
    /// wave, while 3 or -1 returns null.
    /// </summary>
    static public Wave FindWaveById(int index)
    {
		if (index >= 0 && runtimeData.currentFloor.waves.Count > index)
        {
			return runtimeData.currentFloor.waves[index];
        }
        else
            return null;
    }
    #endregion

    #endregion

}
