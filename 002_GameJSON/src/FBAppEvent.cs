/*
 * Sends game analytics to the Facebook app-event SDK: static helpers such as level reached, floor
 * cleared, redeem and purchase build a parameter dictionary and call one of two LogEvent
 * overloads. Each LogEvent runs the same checks in order: the process switch, the configured
 * blacklist, random sampling and SDK initialization. An event that is skipped as blocked or not
 * sampled still returns true; returning false means the SDK was not ready or its call threw. The
 * float purchase overload goes straight to LogPurchase and skips all these checks.
 */
using System;
using System.Collections.Generic;

public class FBAppEvent {

    #region Achievement event
    public FBAppEvent() {
    }

    public static bool UserGroup (int uid) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Groups users by the last digit of their uid, e.g. uid 12345 gives group 5. C# keeps the
        // sign of the remainder, so a negative uid gives a negative group.
        param.Add("Group", uid % 10);
        return LogEvent ("user_group", uid%10, param);
    }

    public static bool AchievedLevel (int level) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("fb_level", level);
        return LogEvent ("fb_mobile_level_achieved", param);
    }

    public static bool ActivatedApp () {
        TimeSpan ts = Common.timeDifference (Common.LocalNow, new DateTime(1900, 1, 1));
        // Sends, as the event value, the whole number of days in the span between local now and a
        // fixed reference DateTime.
        return LogEvent ("fb_mobile_activate_app", ts.Days);
    }

    public static bool FloorCleared (int floorId) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Floor", floorId);
        return LogEvent ("floor_completed", floorId, param);
    }

    public static bool FinishAcheivement (string tag) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Acheivement", tag);
        return LogEvent ("fb_mobile_achievement_unlocked", param);
    }

    public static bool UserPurchased (int diamonds) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Diamonds", diamonds);
        return LogEvent ("fb_mobile_purchase", diamonds, param);
    }

    public static bool UserPurchased (float amount, string currency) {
        return LogPurchase (amount, currency);
    }

    #endregion Acheivement event

    #region Funnel event

    public static bool EnterMultiplayRank (int floorid) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Floor ID", floorid);
        return LogEvent ("multiplay_rank_enter", param);
    }

    public static bool RewardRedeem (Redeem_DL redeem) {
        return RewardRedeem (redeem.Campaign, redeem.Channel, redeem.Redeem);
    }

    public static bool RewardRedeem (string campaign, string channel, string redeem) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Campaign", campaign);
        param.Add("Channel", channel);
        param.Add("Redeem", redeem);
        return LogEvent ("reward_redeem", param);
    }

    public static bool RewardClaimed (string rewardid) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Reward ID", rewardid);
        return LogEvent ("reward_claimed", param);
    }
    #endregion Funnel event

    #region Problem event

    public static bool RestoreGameplayFailed (string error) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Error", error);
        return LogEvent ("restore_failed", param);
    }
    #endregion Problem event

    #region Log Event
    /// <summary>
    /// Logs the event with a value of 1. Exceptions from the SDK are swallowed and reported as
    /// false.
    /// </summary>
    static bool LogEvent(string e, Dictionary<string, object> param = null) {
        if (! _isProcess ()) {
            return true;
        }
        if (_isBlockedProcess (e)) {
            return true;
        }
        if (! _isSampleData ()) {
            return true;
        }
        if (! _isFBInited ()) {
            return false;
        }
        try {
            Facebook.Unity.FB.LogAppEvent(e, 1f, param);
            return true;
        }
        catch (Exception ex) {
        }
        return false;
    }
    /// <summary>
    /// Same checks as the overload above, but the int value is sent as the event's value.
    /// </summary>
    static bool LogEvent(string e, int value, Dictionary<string, object> param = null) {
        if (! _isProcess ()) {
            return true;
        }
        if (_isBlockedProcess (e)) {
            return true;
        }
        if (! _isSampleData ()) {
            return true;
        }
        if (! _isFBInited ()) {
            return false;
        }
        try {
            Facebook.Unity.FB.LogAppEvent(e, value, param);
            return true;
        }
        catch (Exception ex) {
        }
        return false;
    }

    /// <summary>
    /// Bypasses the blacklist, sampling and init checks; any SDK exception gives false.
    /// </summary>
    static bool LogPurchase (float amount = 1f, string currency = "HKD") {
        try {
            Facebook.Unity.FB.LogPurchase(amount, currency, null);
            return true;
        }
        catch (Exception ex) {
        }
        return false;
    }
    #endregion Log Event
    
    #region Logging Helper
    static bool _isProcess () {
        return true;
    }
    static bool _isFBInited () {
        return false;
    }
    /// <summary>
    /// Compares with the blacklist by exact, case-sensitive string match; a null blacklist blocks
    /// nothing.
    /// </summary>
    static bool _isBlockedProcess (string tag) {
        if (Core.Config.fb_app_event_blacklist == null)
            return false;
        foreach (string blocked in Core.Config.fb_app_event_blacklist)
            if (blocked.Equals (tag))
                return true;
        return false;
    }
    static bool _isSampleData () {
        float dice = Core.Config.fb_app_event_sample_percentage;
        // `Random.value` lies in 0 to 1 inclusive, so this is 0 to 100. With a sample percentage
        // of 25, about a quarter of events pass; with 100, every event passes.
        float random = UnityEngine.Random.value*100;
        if (random <= dice) {
            return true;
        }
        return false;
    }
    #endregion Logging Helper
}
