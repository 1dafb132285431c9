/*
 * Shared static helpers for a Unity game: screen safe-area geometry, scale factors,
 * server-adjusted time, sprite and locale lookups, and colour strings. SetScreenAreaValue turns
 * Screen.safeArea into world coordinates through the MenuLayer camera and caches edges, centres
 * and footer offsets in static properties, so the properties it fills read 0 until it first runs.
 * The time helpers read Game.runtimeData.serverTimeOffset and, for user or local variants, a time
 * zone in hours, and they add these to Watchdog timestamps or DateTime values. The lookup helpers
 * map Monster.RacialType, Element.ID, star counts and ingredient types to sprite names or Locale
 * keys, and ColorText builds rich-text colour tags from ColorToHex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using static Monster;

public static partial class Common
{
  private static float _origPos;
  /// <summary>
  /// Returns the constant -10000f on every read.
  /// </summary>
  public static float ORIG_POS {
    get {
      return -10000f;
    }
  }

  #region Screen Area
  private static float _screenSafeAreaHeight;
  /// <summary>
  /// Reads the live Screen.height in pixels, not a world-space value like the edges set in
  /// SetScreenAreaValue; SF_SCREEN_SAFE_AREA_HEIGHT and SF_SCREEN_SAFE_AREA_WIDTH divide it by the
  /// width as a pixel aspect.
  /// </summary>
  public static float SCREEN_SAFE_AREA_HEIGHT {
    get { return Screen.height; }
    set { _screenSafeAreaHeight = value; }
  }

  private static float _screenSafeAreaWidth;
  public static float SCREEN_SAFE_AREA_WIDTH {
    get { return Screen.width; }
    set { _screenSafeAreaWidth = value; }
  }

  private static float _screenSafeAreaBottom;
  public static float SCREEN_SAFE_AREA_BOTTOM {
    get { return _screenSafeAreaBottom; }
    set { _screenSafeAreaBottom = value; }
  }

  private static float _screenSafeAreaTop;
  public static float SCREEN_SAFE_AREA_TOP {
    get { return _screenSafeAreaTop; }
    set { _screenSafeAreaTop = value; }
  }

  private static float _screenSafeAreaLeft;
  public static float SCREEN_SAFE_AREA_LEFT {
    get { return _screenSafeAreaLeft; }
    set { _screenSafeAreaLeft = value; }
  }

  private static float _screenSafeAreaRight;
  public static float SCREEN_SAFE_AREA_RIGHT {
    get { return _screenSafeAreaRight; }
    set { _screenSafeAreaRight = value; }
  }

  private static float _screenSafeAreaCenterX;
  public static float SCREEN_SAFE_AREA_CENTER_X {
    get { return _screenSafeAreaCenterX; }
    set { _screenSafeAreaCenterX = value; }
  }

  private static float _screenSafeAreaCenterY;
  public static float SCREEN_SAFE_AREA_CENTER_Y {
    get { return _screenSafeAreaCenterY; }
    set { _screenSafeAreaCenterY = value; }
  }

  private static float _screenSafeAreaToCenterX;
  public static float SCREEN_SAFE_AREA_TO_CENTER_X {
    get { return _screenSafeAreaToCenterX; }
    set { _screenSafeAreaToCenterX = value; }
  }

  private static float _screenSafeAreaToCenterY;
  public static float SCREEN_SAFE_AREA_TO_CENTER_Y {
    get { return _screenSafeAreaToCenterY; }
    set { _screenSafeAreaToCenterY = value; }
  }

  public static float SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER {get; set;}
  public static float MENULAYER_CONTAINER_SCALE {get; set;}
  private static float _footerRootScale;
  /// <summary>
  /// Backed by _footerRootScale; SetScreenAreaValue stores the footer sprite's top edge times
  /// MENULAYER_CONTAINER_SCALE here.
  /// </summary>
  public static float MENUFOOTER_Y {
    get { return _footerRootScale; }
    set { _footerRootScale = value; }
  }
  #endregion

  #region Viewport Area

  /// <summary>
  /// Projects the bottom-left (xMin, yMin) and top-right (xMax, yMax) pixel corners of
  /// Screen.safeArea through the MenuLayer camera to get world-space edges, then derives centres
  /// and half-extents from them. Call it again whenever the safe area or camera changes, because
  /// every dependent property is a cached copy.
  /// </summary>
  public static void SetScreenAreaValue() {
    SCREEN_SAFE_AREA_BOTTOM = MenuLayer.getCamera().ScreenToWorldPoint(new Vector3(Screen.safeArea.xMin, Screen.safeArea.yMin)).y;
    SCREEN_SAFE_AREA_TOP = MenuLayer.getCamera().ScreenToWorldPoint(new Vector3(Screen.safeArea.xMax, Screen.safeArea.yMax)).y;
    SCREEN_SAFE_AREA_LEFT = MenuLayer.getCamera().ScreenToWorldPoint(new Vector3(Screen.safeArea.xMin, Screen.safeArea.yMin)).x;
    SCREEN_SAFE_AREA_RIGHT = MenuLayer.getCamera().ScreenToWorldPoint(new Vector3(Screen.safeArea.xMax, Screen.safeArea.yMax)).x;

    // Midpoint of the edges; with left -3 and right 3, the centre is -3 + 6 / 2 = 0.
    SCREEN_SAFE_AREA_CENTER_X = SCREEN_SAFE_AREA_LEFT + (SCREEN_SAFE_AREA_RIGHT - SCREEN_SAFE_AREA_LEFT) / 2;
    SCREEN_SAFE_AREA_CENTER_Y = SCREEN_SAFE_AREA_TOP + (SCREEN_SAFE_AREA_BOTTOM - SCREEN_SAFE_AREA_TOP) / 2;

    SCREEN_SAFE_AREA_TO_CENTER_X = (SCREEN_SAFE_AREA_RIGHT - SCREEN_SAFE_AREA_LEFT) / 2;
    // Computed as bottom minus top, so it is negative whenever the top edge has the larger world
    // y: top 5 and bottom -5 give -5.
    SCREEN_SAFE_AREA_TO_CENTER_Y = (SCREEN_SAFE_AREA_BOTTOM - SCREEN_SAFE_AREA_TOP) / 2;

    // Without a menu layer yet the container scale is the menu layer's default, 1.
    MENULAYER_CONTAINER_SCALE = MenuLayer.OriCamRect;

    // Without a MenuLayer instance the footer values are skipped and keep whatever they held
    // before, which is 0 on first use.
    if (MenuLayer.GetInstance() != null)
    {
      // The sprite bounds' max.y is scaled by the container scale. With max.y 1.2 and scale 1,
      // MENUFOOTER_Y is 1.2, and a safe-area bottom of -5 gives a bottom above the footer of -3.8.
      MENUFOOTER_Y = ((tk2dBaseSprite)MenuLayer.GetInstance().menuLayerFooter.gameObject.GetComponent<tk2dSprite>()).GetBounds().max.y * MENULAYER_CONTAINER_SCALE;
      SCREEN_SAFE_AREA_BOTTOM_ABOVE_FOOTER = SCREEN_SAFE_AREA_BOTTOM + (((tk2dBaseSprite)MenuLayer.GetInstance().menuLayerFooter.gameObject.GetComponent<tk2dSprite>()).GetBounds().max.y * MENULAYER_CONTAINER_SCALE);
    }
  }
  #endregion

  #region Scale
  /// <summary>
  /// Piecewise on ratio / _devRatio: below 0.76 it jumps to 1.15, from 0.76 to 1 it is 1, and above
  /// 1 it follows the ratio. For example, 0.7 gives 1.15, 0.9 gives 1, and 1.2 gives 1.2.
  /// </summary>
  public static float IHATEDOGULAR_SCALE {
    get
    {
      if (ratio / _devRatio < 0.76f) {
        return 1.15f;
      } else {
        return (ratio / _devRatio <= 1f) ? 1f : ratio / _devRatio;
      }
    }
  }

  /// <summary>
  /// Caps the ratio at 1, so 1.3 gives 1 and 0.8 stays 0.8.
  /// </summary>
  public static float NORMALIZED_SCALE {
    get { return (ratio / _devRatio >= 1) ? 1f : ratio / _devRatio; }
  }

  public static float SCALE_TO_169_RATIO {
    get { return (ratio / _devRatio); }
  }

  public static float SF_SCREEN_SAFE_AREA_HEIGHT {
    get
    {
      // Below the 1.5 threshold the height is fixed at 960 and the width scales. Otherwise the
      // width is fixed at 640 and the height follows the pixel aspect: 2436 by 1125 pixels gives
      // 2436 / 1125 * 640 ≈ 1386.
      if (Common.ratio < 1.5f)
      {
        return 960;
      }
      return (SCREEN_SAFE_AREA_HEIGHT / SCREEN_SAFE_AREA_WIDTH) * 640;
    }
  }

  public static float SF_SCREEN_SAFE_AREA_WIDTH {
    get
    {
      if (Common.ratio < 1.5f)
      {
        // Fixed-height branch; a 768 by 1024 pixel screen gives 768 / 1024 * 960 = 720.
        return (SCREEN_SAFE_AREA_WIDTH /SCREEN_SAFE_AREA_HEIGHT) * 960;
      }
      return 640;
    }
  }
  #endregion

  //-------------------------TEMP Table-------------------------
  public static string GetRuneSkillDesc(int type, string value) {
    // Value is a comma-separated list whose six positions fill @attribute1, @attribute2, @race1,
    // @race2, @num1 and @num2. Fields past the sixth are ignored, a null value throws on Split,
    // and a non-numeric id makes int.Parse throw.
    string[] columnValue = value.Split(',');
    string description = Locale.t("RUNESKILL_DESC_" + type);
    // With fewer than six fields, the localized template comes back with all its placeholders
    // untouched.
    if (columnValue.Length < 6)
      return description;

    //屬性1
    if (columnValue[0] != "0" && columnValue[0] != string.Empty) {
      // A "0" or empty field leaves its placeholder in the text. For "1,0,2,0,30,0", element 1
      // fills @attribute1, race 2 fills @race1 and "30" fills @num1, while @attribute2, @race2 and
      // @num2 stay literal.
      description = description.Replace("@attribute1", Element.ToLocaleString(int.Parse(columnValue[0])));
    }

    //屬性2
    if (columnValue[1] != "0" && columnValue[1] != string.Empty) {
      description = description.Replace("@attribute2", Element.ToLocaleString(int.Parse(columnValue[1])));
    }

    //種族1
    if (columnValue[2] != "0" && columnValue[2] != string.Empty) {
      description = description.Replace("@race1", _RaceTypeName(int.Parse(columnValue[2])));
    }

    //種族2
    if (columnValue[3] != "0" && columnValue[3] != string.Empty) {
      description = description.Replace("@race2", _RaceTypeName(int.Parse(columnValue[3])));
    }

    //數字1
    if (columnValue[4] != "0" && columnValue[4] != string.Empty) {
      // Numbers are inserted as the raw field text, with no parsing or thousands grouping.
      description = description.Replace("@num1", columnValue[4]);
    }

    //數字2
    if (columnValue[5] != "0" && columnValue[5] != string.Empty) {
      description = description.Replace("@num2", columnValue[5]);
    }

    return description;
  }

  private static string _RaceTypeName(int raceType) {
    // Maps a numeric race id to its localized singular name. Unlike Race2Name, an unmatched id
    // yields "??" rather than an empty string.
    switch (raceType) {
      case (int)Monster.RacialType.HUMAN:   return Locale.t("LABEL_92");            //人類
      case (int)Monster.RacialType.MONSTER: return Locale.t("LABEL_93");            //獸類
      case (int)Monster.RacialType.FAIRY:   return Locale.t("LABEL_94");            //妖精
      case (int)Monster.RacialType.DRAGON:  return Locale.t("LABEL_95");            //龍類
      case (int)Monster.RacialType.GOD:     return Locale.t("LABEL_96");            //神族
      case (int)Monster.RacialType.EVOLVE:  return Locale.t("LABEL_97");            //進化
      case (int)Monster.RacialType.UPGRADE: return Locale.t("LABEL_98");            //強化
      case (int)Monster.RacialType.DEVIL:   return Locale.t("LABEL_162");           //惡魔
      case (int)Monster.RacialType.BONUS:   return Locale.t("LABEL_179");
      case (int)Monster.RacialType.MECH:    return Locale.t("LABEL_1413");          //機械
    }
    return "??";
  }

  //----
  public static string RealBuddyColorString(string str)
  {
    // Null or empty input stays empty rather than becoming an empty colour tag.
    if (string.IsNullOrEmpty(str))
    {
      return string.Empty;
    }

    // Goes through ColorText and ColorToHex, producing "<color=#ff4000ff>" around the text.
    return Common.ColorText(str, 255, 64, 0);
  }

  public static bool GetChatMessageVisible(ChatManager.MessageType type)
  {
    bool visible = false;
    // The result depends on the static filter currently chosen on ChatUIPanelButton, not only on
    // the message type. ALL shows every type, and any filter value not handled here leaves visible
    // false.
    switch (ChatUIPanelButton.chatFilterType)
    {
      case ChatUIPanelButton.ChatFilterType.ALL:
        visible = true;
        break;

      case ChatUIPanelButton.ChatFilterType.CHAT:
        if (type == ChatManager.MessageType.NORMAL)
        {
          visible = true;
        }
        break;

      case ChatUIPanelButton.ChatFilterType.GAME_SHARE:
        // Game-share messages are achievement, card and stage-clear style notices; any other type
        // is hidden under this filter.
        if (type == ChatManager.MessageType.CARD_LV_CD_MAX      ||
            type == ChatManager.MessageType.EXTRA_CLEAR         ||
            type == ChatManager.MessageType.ELITE_CLEAR         ||
            type == ChatManager.MessageType.EXTRA_CLEAR_WITH_ACHIEVEMENT ||
            type == ChatManager.MessageType.HARD_CLEAR_WITH_ACHIEVEMENT ||
            type == ChatManager.MessageType.HELPER_WANTS        ||
            type == ChatManager.MessageType.LEVEL_UP            ||
            type == ChatManager.MessageType.NEW_CARD            ||
            type == ChatManager.MessageType.SHARE_CARD          ||
            type == ChatManager.MessageType.SHARE_MP_PERSONAL_INFO   ||
            type == ChatManager.MessageType.SHARE_MP_ROOM           ||
            type == ChatManager.MessageType.SHARE_TEAM          ||
            type == ChatManager.MessageType.SHARE_UID           ||
            type == ChatManager.MessageType.STAGE_CLEAR         ||
            type == ChatManager.MessageType.STAGE_CLEAR_WITH_ALL_ACHIEVEMENT ||
            type == ChatManager.MessageType.ZERO_RETRY          ||
            type == ChatManager.MessageType.PVE_CLEAR ||
            type == ChatManager.MessageType.FLOOR_COMPLETE_SEND_MESSAGE_TO_GUILD ||
            type == ChatManager.MessageType.SHARE_USER_INFO ||
            type == ChatManager.MessageType.UNLIMITED_LOOP_FLOOR_COMPLETE ||
            type == ChatManager.MessageType.KILL_MONSTER_GAIN_SCORE)
        {
          visible = true;
        }
        break;

      case ChatUIPanelButton.ChatFilterType.GUILD_SHARE:
        if (type == ChatManager.MessageType.ANNOUNCEMENT       ||
            type == ChatManager.MessageType.DONATE_COIN        ||
            type == ChatManager.MessageType.FINISH_MISSION     ||
            type == ChatManager.MessageType.GUILD_LEVEL_UP     ||
            type == ChatManager.MessageType.GUILD_MISSION_COMPLETE ||
            type == ChatManager.MessageType.MEMBER_JOIN        ||
            type == ChatManager.MessageType.MEMBER_LEAVE       ||
            type == ChatManager.MessageType.A_PRESIDENT_ASSIGN ||
            type == ChatManager.MessageType.A_PRESIDENT_RETIRE ||
            type == ChatManager.MessageType.LEADER_PURCHASED_STAGE ||
            type == ChatManager.MessageType.LEADER_RENT_HELPER ||
            type == ChatManager.MessageType.GUILD_NAME_CHANGE)
        {
          visible = true;
        }
        break;
    }

    return visible;
  }

  public static bool CanShowDropDown() {
    bool showDropDown = true;
    // The dropdown is blocked while the friend-draw view is current or while any dialog, Owl
    // instance or ShowBoard instance exists.
    if (ViewController.currentViewIndex == ViewIndex.DRAWCARD_FRIEND_DRAW || DialogBuilder.currentDialog != null || Owl.instance != null || ShowBoard.instance != null) {
      showDropDown = false;
    }

    return showDropDown;
  }

  public static bool HasStoryItem(int id) {
    // Requires Game.runtimeData.user to be set; a count of one or more is enough.
    return (Game.runtimeData.user.inventory.ItemCount(id) >= 1);
  }

  public static void iTweenChange(GameObject go, float duration, Action<float> onUpdate) {
    // Tweens a value from 0 to 1 linearly over duration seconds. The Action<object> wrapper casts
    // each boxed value to float before calling onUpdate, so callers receive progress as a
    // fraction.
    iTween.ValueTo(go, iTween.Hash("from", 0f, "to", 1f, "time", duration,
                                   "easetype", iTween.EaseType.linear,
                                   "onupdate", new Action<object>((object newVal) => { onUpdate((float)newVal); })));
  }

  #region DateTime
  public static DateTime LocalNow {
    get { return DateTime.Now; }
  }

  public static DateTime Now {
    get
    {
      // Server time adjusted by the user's time zone; both shifts apply when a user exists,
      // otherwise plain UTC is returned.
      DateTime now = DateTime.UtcNow;
      // With UTC at 12:00, a time zone of 8 and an offset of 30 seconds, the result is 20:00:30.
      if (Game.runtimeData != null) {
        if (Game.runtimeData != null && Game.runtimeData.user != null) {
          now = now.AddHours(Game.runtimeData.user.timeZone);
          now = now.AddSeconds(Game.runtimeData.serverTimeOffset);
        }
      }

      return now;
    }
  }

  public static DateTime UtcNow {
    get
    {
      DateTime now = DateTime.UtcNow;
      // Applies only the server offset, with no time zone; skipping the add when the offset is 0
      // gives the same result.
      if (Game.runtimeData != null && Game.runtimeData.serverTimeOffset != 0) {
        now = now.AddSeconds(Game.runtimeData.serverTimeOffset);
      }

      return now;
    }
  }

  public static string second2TimeString(int totalSecond)
  {
    // Only the Hours, Minutes and Seconds components are formatted, so whole days drop out: 90000
    // seconds (1 day 1 hour) prints "01:00:00".
    TimeSpan ts = TimeSpan.FromSeconds(totalSecond);
    return (second2TimeString(ts));
  }

  public static string second2TimeString(TimeSpan timeSpan)
  {
    return String.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
  }

  public static string time2DateTimeString(DateTime dt)
  {
    // Day first, then month and year, as DD/MM/YYYY hh:mm:ss with zero padding.
    return String.Format("{0:D2}/{1:D2}/{2:D4} {3:D2}:{4:D2}:{5:D2}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second);
  }

  public static string time2DateString(DateTime dt)
  {
    return String.Format("{0:D4}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
  }

  public static int getTimeStamp()
  {
    // Unlike the DateTime helpers, this dereferences Game.runtimeData without a null check.
    return Watchdog.GetTimeStamp() + Game.runtimeData.serverTimeOffset;
  }

  public static long getLocalTimeStamp()
  {
    // Adds the device time zone as seconds, so a zone of 8 adds 8 * 60 * 60 = 28800.
    return Watchdog.GetTimeStamp() + Game.runtimeData.serverTimeOffset + (Native.SystemInformation.TimeZone * 60 * 60);
  }

  public static long getUserTimeStamp()
  {
    // Same as getLocalTimeStamp but uses the user's stored time zone instead of the device's.
    return Watchdog.GetTimeStamp() + Game.runtimeData.serverTimeOffset + (Game.runtimeData.user.timeZone * 60 * 60);
  }

  public static int getTimeStampByDateTime(DateTime dt)
  {
    // Unix epoch as an unspecified-kind DateTime; subtraction ignores Kind, so dt is treated as if
    // on the same clock.
    DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    if (Game.runtimeData != null && Game.runtimeData.serverTimeOffset != 0)
    {
      // Shifting the epoch forward by the server offset subtracts that offset from the result,
      // undoing the offset that getDateTime adds. The cast to int truncates fractional seconds
      // toward zero.
      epoch = epoch.AddSeconds(Game.runtimeData.serverTimeOffset);
    }

    return (int)(dt - epoch).TotalSeconds;
  }

  public static DateTime getDateTime(int unixTimeStamp)
  {
    DateTime dt = Watchdog.GetDateTime(unixTimeStamp);

    if (Game.runtimeData != null && Game.runtimeData.serverTimeOffset != 0)
    {
      // Adds the server offset to the converted time; getDateTimeForDisplay is the same conversion
      // without this shift.
      dt = dt.AddSeconds(Game.runtimeData.serverTimeOffset);
    }

    return dt;
  }

  public static DateTime getDateTimeForDisplay(int unixTimeStamp)
  {
    DateTime dt = Watchdog.GetDateTime(unixTimeStamp);

    return dt;
  }

  public static DateTime getLocalDateTime(int unixTimeStamp)
  {
    // Layers the device time-zone hours on top of the server-offset time from getDateTime.
    return Common.getDateTime(unixTimeStamp).AddHours(Native.SystemInformation.TimeZone);
  }

  public static DateTime getLocalDateTimeForDisPlay(int unixTimeStamp)
  {
    // Device time-zone hours are added to the timestamp as converted, with no server offset.
    return Common.getDateTimeForDisplay(unixTimeStamp).AddHours(Native.SystemInformation.TimeZone);
  }

  public static string GetTimeString(int totalSeconds)
  {
    return GetTimeString(TimeSpan.FromSeconds(totalSeconds));
  }

  public static string GetTimeString(TimeSpan timeSpan)
  {
    // Chooses the largest unit with a whole count and truncates it: 90000 seconds is 25 hours, so
    // 1 day; 5400 seconds is 1 hour; 59 seconds is 0 minutes. Each unit has singular and plural
    // label keys passed to Locale.plural.
    long hour = (long)timeSpan.TotalHours;
    if (hour >= 24) {
      return Locale.plural((int)timeSpan.TotalDays, "LABEL_273", "LABEL_273_1");
    } else
    if (hour >= 1) {
      return Locale.plural((int)hour, "LABEL_272", "LABEL_272_1");
    }
    return Locale.plural((int)timeSpan.TotalMinutes, "LABEL_271", "LABEL_271_1");
  }

  public static string GetTimeLeftString(TimeSpan timeSpan)
  {
    // Negative spans, meaning the deadline has passed, get a fixed label. Zero still goes down the
    // minutes branch and shows 0 minutes.
    if (timeSpan.TotalSeconds >= 0)
    {
      long hour = (long)timeSpan.TotalHours;
      if (hour >= 24)
      {
        return Locale.plural((int)timeSpan.TotalDays, "LABEL_82", "LABEL_82_1");
      }
      else
      if (hour >= 1)
      {
        return Locale.plural((int)hour, "LABEL_81", "LABEL_81_1");
      }
      return Locale.plural((int)timeSpan.TotalMinutes, "LABEL_80", "LABEL_80_1");
    }
    else
    {
      return Locale.t("LABEL_461");
    }
  }

  public static TimeSpan timeDifference(DateTime time1, DateTime time2)
  {
    return time1 - time2;
  }

  public static bool timeWithinPeriod(DateTime startTime, DateTime endTime, DateTime checkTime = new DateTime())
  {
    // A default DateTime argument stands for "not given" and is replaced with the device's local
    // DateTime.Now, not Common.Now. Passing DateTime.MinValue explicitly behaves the same way.
    if (checkTime == new DateTime())
    {
      checkTime = DateTime.Now;
    }

    // Both bounds are exclusive, so a check time equal to startTime or endTime returns false.
    return (checkTime > startTime && checkTime < endTime);
  }

  public static bool timeAfterDateTime(DateTime startTime, DateTime checkTime = new DateTime())
  {
    if (checkTime == new DateTime())
    {
      checkTime = DateTime.Now;
    }

    // Strictly after; equal times return false.
    return (checkTime > startTime);
  }

  #endregion

  public static string Race2SpriteWithoutBg (RacialType race) {
    string spriteName = string.Empty;

    switch (race) {
      case Monster.RacialType.GOD:     spriteName = "teamIcon_GOD"; break;
      case Monster.RacialType.DEVIL:   spriteName = "teamIcon_DEVIL"; break;
      case Monster.RacialType.HUMAN:   spriteName = "teamIcon_HUMAN"; break;
      case Monster.RacialType.MONSTER: spriteName = "teamIcon_MONSTER"; break;
      case Monster.RacialType.DRAGON:  spriteName = "teamIcon_DRAGON"; break;
      case Monster.RacialType.FAIRY:   spriteName = "teamIcon_FAIRY"; break;
      case Monster.RacialType.UPGRADE: spriteName = "teamIcon_UPGRADE"; break;
      case Monster.RacialType.EVOLVE:  spriteName = "teamIcon_EVOLVE"; break;
      // BONUS and unmatched races fall back to the RACE_ prefixed names instead of a teamIcon_
      // name.
      case Monster.RacialType.BONUS:   spriteName = "RACE_BONUS"; break;
      case Monster.RacialType.MECH:    spriteName = "teamIcon_MECH"; break;
      default:                         spriteName = "RACE_NONE"; break;
    }

    return spriteName;
  }

  public static string Race2SmallSprite(RacialType race) {
    return Race2Sprite(race, true);
  }

  public static string Race2Sprite(RacialType race, bool isSmallIcon = false) {
    string spriteName = string.Empty;

    switch (race) {
      case Monster.RacialType.GOD:     spriteName = "RACE_GOD"; break;
      case Monster.RacialType.DEVIL:   spriteName = "RACE_DEVIL"; break;
      case Monster.RacialType.HUMAN:   spriteName = "RACE_HUMAN"; break;
      case Monster.RacialType.MONSTER: spriteName = "RACE_ANIMAL"; break;
      case Monster.RacialType.DRAGON:  spriteName = "RACE_DRAGON"; break;
      case Monster.RacialType.FAIRY:   spriteName = "RACE_FAIRY"; break;
      case Monster.RacialType.UPGRADE: spriteName = "RACE_UPGRADE"; break;
      case Monster.RacialType.EVOLVE:  spriteName = "RACE_EVO"; break;
      case Monster.RacialType.BONUS:   spriteName = "RACE_BONUS"; break;
      case Monster.RacialType.MECH:    spriteName = "RACE_MECH"; break;
      default:                         spriteName = "RACE_NONE"; break;
    }

    // The suffix is appended to every result, including the fallback: MONSTER small gives
    // "RACE_ANIMAL_SMALL", and an unknown race gives "RACE_NONE_SMALL".
    return spriteName + (isSmallIcon ? "_SMALL" : string.Empty);
  }

  public static string Element2SpriteColorOnly(Element.ID element) {
    string spriteName = string.Empty;

    switch (element) {
      case Element.ID.WATER: spriteName = "teamIcon_WATER"; break;
      case Element.ID.FIRE:  spriteName = "teamIcon_FIRE"; break;
      case Element.ID.GRASS: spriteName = "teamIcon_GRASS"; break;
      case Element.ID.LIGHT: spriteName = "teamIcon_LIGHT"; break;
      case Element.ID.DARK:  spriteName = "teamIcon_DARK"; break;
      default:               spriteName = "ELEMENT_NONE"; break;
    }

    return spriteName;
  }

  public static string Element2Sprite(Element.ID element) {
    string spriteName = string.Empty;

    switch (element) {
      case Element.ID.WATER: spriteName = "ELEMENT_WATER"; break;
      case Element.ID.FIRE:  spriteName = "ELEMENT_FIRE"; break;
      case Element.ID.GRASS: spriteName = "ELEMENT_GRASS"; break;
      case Element.ID.LIGHT: spriteName = "ELEMENT_LIGHT"; break;
      case Element.ID.DARK:  spriteName = "ELEMENT_DARK"; break;
      default:               spriteName = "ELEMENT_NONE"; break;
    }

    return spriteName;
  }

  public static string Star2Sprite(int star) {
    string spriteName = string.Empty;

    // Stars share a sprite in pairs; 0, negative counts and 9 or more all get "STAR_all".
    switch (star) {
      case 1:
      case 2: spriteName = "STAR_1to2"; break;
      case 3:
      case 4: spriteName = "STAR_3to4"; break;
      case 5:
      case 6: spriteName = "STAR_5to6"; break;
      case 7:
      case 8: spriteName = "STAR_7to8"; break;
      default: spriteName = "STAR_all"; break;
    }

    return spriteName;
  }

  public static string number(int num) {
    // Groups digits by thousands using the current culture's separator: 1234567 gives "1,234,567",
    // 0 gives "0", and -1500 gives "-1,500".
    return string.Format("{0:#,###0}", num);
  }

  public static string number(long num) {
    return string.Format("{0:#,###0}", num);
  }

  public static bool ListCompare<T>(List<T> list1, List<T> list2)
  {
    // Compares as sets using default equality, so order and duplicates are ignored: [1,1,2]
    // against [2,1] is true. A null list throws.
    var difflist1 = (from l1 in list1 select l1).Except((from l2 in list2 select l2));
    var difflist2 = (from l2 in list2 select l2).Except((from l1 in list1 select l1));
    var alldifflist = difflist1.Union(difflist2);   

    return !alldifflist.Any();
  }

  public static Color HexToColor(string hex) {
    // Both prefixes are removed wherever they occur. At least six hex digits must remain or
    // Substring throws, and invalid digits make byte.Parse throw.
    hex = hex.Replace ("0x", string.Empty);
    hex = hex.Replace ("#", string.Empty);

    byte a = 255;
    byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
    byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
    byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);

    // Alpha is read only when exactly eight digits remain; otherwise it stays 255, and a seventh
    // digit is ignored. "#ff4000" gives r 255, g 64, b 0, a 255.
    if (hex.Length == 8) {
      a = byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
    }

    return (Color)new Color32 (r, g, b, a);
  }

  public static string ColorToHex (Color32 color) {
    string r = color.r.ToString ("X2");
    string g = color.g.ToString ("X2");
    string b = color.b.ToString ("X2");
    string a = color.a.ToString ("X2");
    // Emits #rrggbbaa in lowercase, for example "#ff4000ff", which HexToColor reads back through
    // its eight-digit branch.
    string hexColor = "#" + r + g + b + a;
    return hexColor.ToLower();
  }

  public static string ColorText(string text, int r, int g, int b)
  {
    return ColorText(text, r, g, b, 255);
  }

  /// <summary>
  /// 設定 textColor 顏色
  /// </summary>
  public static string ColorText(string text, int r, int g, int b, int a)
  {
    // Channels are scaled by 1/255 into 0 to 1. Values outside 0 to 255 are clamped later when
    // Unity converts the Color to Color32 for ColorToHex.
    return ColorText(text, new UnityEngine.Color((float)r / 255f, (float)g / 255f, (float)b / 255f, (float)a / 255f));
  }

  public static string ColorText(string text, Color color)
  {
    // Produces a rich-text colour tag, so it only shows as colour where rich text is enabled.
    return "<color=" + Common.ColorToHex(color) + ">" + text + "</color>";
  }

  public static float GetAccurateBoundHeight(TextMesh tm)
  {
    if (tm != null)
    {
      // Reuses an existing BoxCollider's size even if the text has changed since it was fitted.
      // The size is in local space, so object scale is not applied.
      if (tm.gameObject.GetComponent<BoxCollider>() != null)
      {
        return tm.gameObject.GetComponent<BoxCollider>().size.y;
      }
      else
      {
        // Adding a collider is a lasting side effect: Unity fits a new BoxCollider to the
        // renderer's bounds, and later calls reuse it through the branch above.
        return tm.gameObject.AddComponent<BoxCollider>().size.y;
      }
    }

    return 0;
  }

  public static float GetAccurateBoundWidth(TextMesh tm)
  {
    if (tm != null)
    {
      if (tm.gameObject.GetComponent<BoxCollider>() != null)
      {
        return tm.gameObject.GetComponent<BoxCollider>().size.x;
      }
      else
      {
        // Same collider approach as GetAccurateBoundHeight, returning the x extent; a null
        // TextMesh gives 0.
        return tm.gameObject.AddComponent<BoxCollider>().size.x;
      }
    }

    return 0;
  }
  public static void ChangeVertexColor(MeshFilter meshFilter, Color color)
  {
    // Reading MeshFilter.mesh gives this object its own mesh instance, so the colour change does
    // not touch other objects sharing the original mesh.
    Mesh mesh = meshFilter.mesh;
    Color[] colors = new Color[mesh.vertexCount];
    for (int i = 0; i < mesh.vertexCount; ++i)
    {
      colors[i] = color;
    }
    mesh.colors = colors;
  }

  public static string ItemId2Name(int itemId) {
    // The sign is dropped, so item ids -5 and 5 both look up "ITEM_5".
    return Locale.t("ITEM_" + Mathf.Abs(itemId));
  }

  public static string IngredientType2Name(Monster.IngredientType ingredientType) {
    // MUSIC is tested first, so the range check below never applies to it.
    if (ingredientType == Monster.IngredientType.MUSIC) return Locale.t("MENU_264");

    if ((int)ingredientType == 0 || (int)ingredientType >5) {
      return string.Empty;
    }

    // The label key is formed as MENU_23 followed by the value plus 1: type 1 gives "MENU_232" and
    // type 5 gives "MENU_236". Negative values pass the range check, so -1 gives "MENU_230".
    return Locale.t("MENU_23" + (1 + (int)ingredientType).ToString ());
  }

  public static string Element2Name (Element.ID elementId) {
    // Unmatched elements, including any "none" value, yield an empty string rather than a label.
    switch (elementId) {
      case Element.ID.WATER: return Locale.t("LABEL_86");
      case Element.ID.FIRE: return Locale.t("LABEL_85");
      case Element.ID.GRASS: return Locale.t("LABEL_87");
      case Element.ID.LIGHT: return Locale.t("LABEL_88");
      case Element.ID.DARK: return Locale.t("LABEL_89");
      default: return string.Empty;
    }
  }

  public static string Race2Name (Monster.RacialType raceType, bool isPlural = false) {
    // Plural forms use the singular key plus "_s", for example "LABEL_95_s". Unmatched races yield
    // an empty string.
    switch (raceType) {
      case Monster.RacialType.BONUS:   return isPlural ? Locale.t("") : Locale.t("");
      case Monster.RacialType.DEVIL:   return isPlural ? Locale.t("LABEL_162_s") : Locale.t("LABEL_162");
      case Monster.RacialType.DRAGON:  return isPlural ? Locale.t("LABEL_95_s") : Locale.t("LABEL_95");
      case Monster.RacialType.EVOLVE:  return isPlural ? Locale.t("LABEL_97_s") : Locale.t("LABEL_97");
      case Monster.RacialType.FAIRY:   return isPlural ? Locale.t("LABEL_94_s") : Locale.t("LABEL_94");
      case Monster.RacialType.GOD:     return isPlural ? Locale.t("LABEL_96_s") : Locale.t("LABEL_96");
      case Monster.RacialType.HUMAN:   return isPlural ? Locale.t("LABEL_92_s") : Locale.t("LABEL_92");
      case Monster.RacialType.MONSTER: return isPlural ? Locale.t("LABEL_93_s") : Locale.t("LABEL_93");
      case Monster.RacialType.UPGRADE: return isPlural ? Locale.t("LABEL_98_s") : Locale.t("LABEL_98");
      case Monster.RacialType.MECH:    return isPlural ? Locale.t("LABEL_1413_s") : Locale.t("LABEL_1413");
      default:                           return string.Empty;
    }
  }
}
