/*
 * Exposes the game's user preferences as static properties of Game.Config and turns two JSON
 * records into Game.Bonus objects. Most preferences are stored through IMPlayerPrefManager as 0/1
 * ints under fixed keys. A few come from ServerPrefManager, and a few live only in static fields.
 * Most setters write the value and then fire onGameConfigChanged through Game.RunAction, so
 * listeners read the new value. Some getters are also gated by Core.Config flags, and the visual
 * effect level setter is the only writer of the cut-in flag. Merchant and PurchaseStage split a
 * pipe-delimited message into a message list and convert the start and end times.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Linq;
using System.Collections.Generic;

using TOSProfiler;
using Prime31;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    public partial class Config
    {
        private static bool _chatOnIsDirty = true;

        /// <summary>
        /// Stored as 1 or 0 under its key; the default of 1 means a user who never changed it sees
        /// bubbles on, and any stored value other than 1 reads as off.
        /// </summary>
        public static bool chatBubbleOn
        {
            get { return IMPlayerPrefManager.GetInt("UserConfig_chatBubbleOn", 1) == 1; }
            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_chatBubbleOn", 
                    (value == true) ? 1 : 0);
                // The event fires after the write, so a handler reading chatBubbleOn already gets
                // the new value; the same order is kept in the other setters that raise the event.
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool socialFeedOn
        {
            // Returns false whenever both OpenGraph and feed publishing are disabled in
            // Core.Config, whatever the user stored. The setter still writes the pref, so the
            // user's choice comes back once either server flag is enabled again.
            get { return ( ((Core.Config.enableOpenGraph == true) || (Core.Config.enableFeedPublishing == true ))
                && (IMPlayerPrefManager.GetInt("UserConfig_socialFeedOn", 1) == 1) ); }
            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_socialFeedOn", 
                    (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool puzzleTipsOn
        {
            get { return IMPlayerPrefManager.GetInt("UserConfig_puzzleTipsOn", 1) == 1; }
            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_puzzleTipsOn",
                    (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }


        }

        public static bool gamePerformance
        {
            // Unlike most flags here this one defaults to 0, so a fresh install reads false; the
            // stored key name differs from the property name, and renaming either would lose
            // existing values.
            get { return IMPlayerPrefManager.GetInt("UserConfig_highFrameRate", 0) == 1; }
            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_highFrameRate",
                    (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool notificationOn
        {
            get { return IMPlayerPrefManager.GetInt("UserConfig_notificationOn", 1) == 1; }
            set
            {

                // The notification calls run before the pref is written and the event fires.
                // Turning on registers for remote notifications and enables local ones; turning
                // off only disables local notifications and makes no remote call.
                if (value)
                {
                    Game.RegisterForRemoteNotifcation();
                    Game.LocalNotificationOn();
                }
                else
                {
                    Game.LocalNotificationOff();
                }

                IMPlayerPrefManager.SetInt("UserConfig_notificationOn",
                    (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool isHelperBindLeader
        {
            get
            {
                // A missing key gives false, which is the same result GetInt's default of 0 would
                // give. The setter writes the key but raises no config-changed event.
                if (IMPlayerPrefManager.HasKey("STORED_IS_HELPER_BIND_LEADER"))
                {
                    return (IMPlayerPrefManager.GetInt("STORED_IS_HELPER_BIND_LEADER", 0) == 1);
                }
                else
                {
                    return false;
                }
            }
            set
            {
                IMPlayerPrefManager.SetInt("STORED_IS_HELPER_BIND_LEADER", (value == true) ? 1 : 0);
            }
        }

        /// <summary>
        /// These change flags are held only in static fields, so they are never persisted, and
        /// setting one raises no event; callers are responsible for setting and clearing them.
        /// </summary>
        public static bool isMyFavChanged
        {
            get
            {
                return _isMyFavChanged;
            }
            set
            {
                _isMyFavChanged = value;
            }
        }
        public static bool isMyStickyChanged
        {
            get
            {
                return _isMyStickyChanged;
            }
            set
            {
                _isMyStickyChanged = value;
            }
        }

        public static bool isMyFavChanged_Rune
        {
            get
            {
                return _isMyFavChanged_Rune;
            }
            set
            {
                _isMyFavChanged_Rune = value;
            }
        }
        public static bool isMyStickyChanged_Rune
        {
            get
            {
                return _isMyStickyChanged_Rune;
            }
            set
            {
                _isMyStickyChanged_Rune = value;
            }
        }

        public static bool isMyFavChanged_Essence
        {
            get
            {
                return _isMyFavChanged_Essence;
            }
            set
            {
                _isMyFavChanged_Essence = value;
            }
        }
        public static bool isMyStickyChanged_Essence
        {
            get
            {
                return _isMyStickyChanged_Essence;
            }
            set
            {
                _isMyStickyChanged_Essence = value;
            }
        }

        public static bool isSkinChanged
        {
            get
            {
                return _isSkinChanged;
            }
            set
            {
                _isSkinChanged = value;
            }
        }
        
        public static bool isRunesUpdated
        {
            get
            {
                return _isRunesUpdated;
            }
            set
            {
                _isRunesUpdated = value;
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent, so a user is asked until something writes
        /// false; no config-changed event is raised.
        /// </summary>
        public static bool firstTimeAskPuzzleTips
        {
            get { return IMPlayerPrefManager.GetInt("firstTimeAskPuzzleTips1", 1) == 1; }
            set
            {
                IMPlayerPrefManager.SetInt("firstTimeAskPuzzleTips1", (value == true) ? 1 : 0);
            }
        }

        private static string VisualEffectLevelPreferenceKey = "UserConfig_GamePlayVisualEffectLevel";
        /// <summary>
        /// Saved as the enum's int value (High 0, Low 1, Off 2), so reordering or inserting members
        /// would change what already-stored values mean.
        /// </summary>
        public enum VisualEffectLevel
        {
            High,
            Low,
            Off,
        }
        public static VisualEffectLevel CurrentVisualEffectLevel
        {
            get
            {
                // Each read goes back to the stored pref and refreshes the cached field, so the
                // cache is never the source of truth; an absent key gives High.
                _CurrentVisualEffectLevel = (VisualEffectLevel)IMPlayerPrefManager.GetInt(VisualEffectLevelPreferenceKey, (int)VisualEffectLevel.High);
                return _CurrentVisualEffectLevel;
            }
            set
            {
                _CurrentVisualEffectLevel = value;
                // Only High turns the cut-in effect on; Low and Off both turn it off, so
                // cutInEnabled follows the level without being set directly.
                switch (_CurrentVisualEffectLevel)
                {
                    case VisualEffectLevel.High:
                        SetCutInEffect(true);
                        break;
                    case VisualEffectLevel.Low:
                        SetCutInEffect(false);
                        break;
                    case VisualEffectLevel.Off:
                        SetCutInEffect(false);
                        break;
                }

                Watchdog.Log("Game.Config > New Visual Effect Level = " + _CurrentVisualEffectLevel + " (int) " + (int)_CurrentVisualEffectLevel);
                // The cut-in flag is written before the level itself, so by the time
                // onGameConfigChanged fires both prefs agree with the new level.
                IMPlayerPrefManager.SetInt(VisualEffectLevelPreferenceKey, (int)_CurrentVisualEffectLevel);
                Game.RunAction(onGameConfigChanged);
            }
        }

        /// <summary>
        /// Writes the same key that cutInEnabled reads, and it is called only from the
        /// CurrentVisualEffectLevel setter.
        /// </summary>
        private static void SetCutInEffect(bool isEnabled)
        {
            IMPlayerPrefManager.SetInt("UserConfig_GamePlaycutInEnable2", (isEnabled) ? 1 : 0);
        }

        /// <summary>
        /// Reads true when the key was never written. The setter stores nothing and only logs an
        /// error, so assignments to this property are ignored.
        /// </summary>
        public static bool cutInEnabled
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_GamePlaycutInEnable2", 1) == 1;
            }
            set
            {
                Watchdog.LogError("Game.Config > You are making changes directly on cutInEnabled. Please make any changes regarding to Visual Effect Level to CurrentVisualEffectLevel.");
            }
        }

        private static string MonsterUpgradeAnimationPreferenceKey = "UserConfig_MonsterUpgradeAnimation";
        private static bool _shouldShowMonsterUpgradeAnimation = true;
        public static bool shouldShowMonsterUpgradeAnimation
        {
            get
            {
                // When Core.Config.showUpgradeAnimation is off, this returns false without reading
                // the pref or touching the cached field. The user's saved choice therefore
                // survives until the flag is turned back on.
                if (Core.Config.showUpgradeAnimation)
                {
                    _shouldShowMonsterUpgradeAnimation = IMPlayerPrefManager.GetBool(MonsterUpgradeAnimationPreferenceKey, true);
                    return _shouldShowMonsterUpgradeAnimation;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                _shouldShowMonsterUpgradeAnimation = value;
                Watchdog.Log("Game.Config > Should show monster upgrade animation = " + _shouldShowMonsterUpgradeAnimation);
                // This flag uses SetBool and GetBool rather than the 0/1 ints used by the other
                // flags, so reading its key with GetInt may not match.
                IMPlayerPrefManager.SetBool(MonsterUpgradeAnimationPreferenceKey, _shouldShowMonsterUpgradeAnimation);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShowMonsterEvolveAnimation
        {
            get
            {
                // Same gating as the upgrade animation, but driven by
                // Core.Config.showEvoAnimation; the setter stores the choice even while the flag
                // hides it.
                if (Core.Config.showEvoAnimation)
                {
                    return IMPlayerPrefManager.GetInt("UserConfig_MonsterEvolveAnimation", 1) == 1;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_MonsterEvolveAnimation", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShareUserInformation
        {
            get
            {
                // The value comes from the server-side preference store as a string, not from
                // local prefs. After parsing, only a result of 1 counts as sharing, and any other
                // number reads as false.
                string serverPref = ServerPrefManager.GetInstance().GetServerPref(ServerPrefManager.SERVER_PREF_TYPE.SHARE_INFO);
                int result = MParser.ParseToInt(ref serverPref, 1);
                return (result == 1) ? true : false;
            }

            set
            {
                // Stored on the server store as the strings "1" and "0", which the getter parses
                // back into an int.
                ServerPrefManager.GetInstance().AddToServerPref(ServerPrefManager.SERVER_PREF_TYPE.SHARE_INFO, (value == true) ? "1" : "0");
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShowUserSubName
        {
            get
            {
                // Defaults to on; this and the flags below follow the same 0/1 pattern, each with
                // its own key and default.
                bool showConfig = (IMPlayerPrefManager.GetInt("UserConfig_ShowUserSubName", 1) == 1);
                return showConfig;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_ShowUserSubName", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShowSpecialGem
        {
            get
            {
                bool showConfig = (IMPlayerPrefManager.GetInt("UserConfig_ShowShowSpecialGem", 1) == 1);
                return showConfig;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_ShowShowSpecialGem", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShowRuneCombineAnimation
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_ShowRuneCombineAnimation", 1) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_ShowRuneCombineAnimation", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool shouldShowMaxDamageAndCombo
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_ShowMaxDamageAndCombo", 1) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_ShowMaxDamageAndCombo", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool isUsingOverrideTeam
        {
            get
            {
                // Defaults to 0, so the override team is off until it is explicitly enabled.
                return IMPlayerPrefManager.GetInt("UserConfig_isUsingOverrideTeam", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_isUsingOverrideTeam", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }
        
        public static bool isChatCardIconShow
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_isChatCardIconShow", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_isChatCardIconShow", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool runeTutorialPlayed
        {
            get
            {
                string feverGuideStatus = ServerPrefManager.GetInstance().GetServerPref(ServerPrefManager.SERVER_PREF_TYPE.FEVER_GUIDE);
                // A missing or empty server value is treated as "0", so the tutorial counts as not
                // played; only the exact string "1" returns true.
                if (string.IsNullOrEmpty(feverGuideStatus))
                {
                    feverGuideStatus = "0";
                }

                return feverGuideStatus.Equals("1");
            }

            set
            {
                // Unlike most setters, this writes to the server store and raises no
                // config-changed event.
                ServerPrefManager.GetInstance().AddToServerPref(ServerPrefManager.SERVER_PREF_TYPE.FEVER_GUIDE, (value == true) ? "1" : "0");
            }
        }

        public static bool isSentAppsFlyerLogin
        {
            get
            {
                // Defaults to false, so an absent key reads as not yet sent.
                return IMPlayerPrefManager.GetInt("UserConfig_isSentAppsFlyerLogin", 0) == 1 ? true : false;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_isSentAppsFlyerLogin", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool HasOmniataAliaSent
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_HasOmniataAliaSent", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_HasOmniataAliaSent", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static int OmniataAPNS_TimeStamp
        {
            get
            {
                // A raw int rather than a flag, returning 0 when the key was never written. Its
                // setter raises no event.
                return IMPlayerPrefManager.GetInt("UserConfig_OmniataAPNS_TimeStamp", 0);
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_OmniataAPNS_TimeStamp", value);
            }
        }

        public static int DailyUpdateUrl2UpdateTime
        {
            get
            {
                // A raw int that defaults to 0 when absent; unlike OmniataAPNS_TimeStamp, its
                // setter does raise onGameConfigChanged.
                return IMPlayerPrefManager.GetInt("UserConfig_DailyUpdateUrl2UpdateTime", 0);
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_DailyUpdateUrl2UpdateTime", value);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool BlackHoleEntryInfoChecked
        {
            get
            {
                // Defaults to false; this and the two flags below are only marked true once
                // something explicitly sets them.
                return IMPlayerPrefManager.GetInt("UserConfig_BlackHoleEntryInfoChecked", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_BlackHoleEntryInfoChecked", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool GuildFirstEntryAfterBingo
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_GuildFirstEntryAfterBingo", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_GuildFirstEntryAfterBingo", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }

        public static bool UpgradeIsShowMaxLvExp
        {
            get
            {
                return IMPlayerPrefManager.GetInt("UserConfig_UpgradeIsShowMaxLvExp", 0) == 1;
            }

            set
            {
                IMPlayerPrefManager.SetInt("UserConfig_UpgradeIsShowMaxLvExp", (value == true) ? 1 : 0);
                Game.RunAction(onGameConfigChanged);
            }
        }
    } // Game.Config

    public class Merchant : Game.Bonus
    {
        /// <summary>
        /// An empty bonus with both times at new DateTime(0), which is DateTime.MinValue, and no
        /// messages.
        /// </summary>
        public Merchant()
            : base()
        {
            startTime = new System.DateTime(0);
            endTime = new System.DateTime(0);
            messageList = new List<string>();
        }

        public Merchant(GameJSON.Merchant data)
            : base()
        {
            // A message containing '|' is split and empty pieces are dropped. For example,
            // "A|B||C" adds A, B and C, while a message of just "|" adds nothing. A message
            // without '|' is added whole unless it is null or empty.
            if ((data.message != null) && data.message.Contains("|") == true)
            {
                string[] list = data.message.Split('|');
                if ((list != null) && (list.Length > 0))
                {
                    for (int index = 0; index < list.Length; index++)
                    {
                        if (string.IsNullOrEmpty(list[index]) == false)
                        {
                            messageList.Add(list[index]);
                        }
                    }
                }
            }
            else if (string.IsNullOrEmpty(data.message) == false)
            {
                messageList.Add(data.message);
            }
            // Both times go through Common.getDateTime whatever the message holds, so a record
            // with no message still gets its time window.
            startTime = Common.getDateTime(data.startTime);
            endTime = Common.getDateTime(data.endTime);
        }

    }

    /// <summary>
    /// Mirrors Merchant for stage purchase records, with the same message splitting and time
    /// conversion.
    /// </summary>
    public class PurchaseStage : Game.Bonus
    {
        public PurchaseStage()
            : base()
        {
            startTime = new System.DateTime(0);
            endTime = new System.DateTime(0);
            messageList = new List<string>();
        }

        public PurchaseStage(GameJSON.StagePurchase data)
            : base()
        {
            // Uses the same split rule as Merchant: "x|y" gives two entries, and empty segments
            // and a null or empty message add nothing.
            if ((data.message != null) && data.message.Contains("|") == true)
            {
                string[] list = data.message.Split('|');
                if ((list != null) && (list.Length > 0))
                {
                    for (int index = 0; index < list.Length; index++)
                    {
                        if (string.IsNullOrEmpty(list[index]) == false)
                        {
                            messageList.Add(list[index]);
                        }
                    }
                }
            }
            else if (string.IsNullOrEmpty(data.message) == false)
            {
                messageList.Add(data.message);
            }
            startTime = Common.getDateTime(data.startTime);
            endTime = Common.getDateTime(data.endTime);
        }
    }

} // Game
