using System;
using System.Collections.Generic;

/// <summary>
/// The phone's native side (local notifications, opening web pages, the home-screen shortcut,
/// surveys, ad conversion pings, the widget's user data). There is no phone here: notifications
/// are kept as scheduled (and committed), a page opened is shown in the web view
/// (stubs/WebView), and the rest is recorded without reaching any outside service.
/// </summary>
public static class NativePlugins
{
	public class ScheduledNotification
	{
		public int id;
		public string message = string.Empty;
		public DateTime time;
	}

	private static readonly Dictionary<int, ScheduledNotification> _pending = new Dictionary<int, ScheduledNotification>();
	private static readonly Dictionary<int, ScheduledNotification> _committed = new Dictionary<int, ScheduledNotification>();

	public static bool shortcutCreated;
	public static bool surveyInitialized;
	public static string lastSurveyKey;
	public static readonly List<string> pings = new List<string>();
	public static readonly Dictionary<string, object> storedUserInformation = new Dictionary<string, object>();

	public static void NotificationSchedule(int id, string message, DateTime time)
	{
		_pending[id] = new ScheduledNotification { id = id, message = message ?? string.Empty, time = time };
	}

	public static void NotificationCancel(int id)
	{
		_pending.Remove(id);
		_committed.Remove(id);
	}

	public static void NotificationCancelAll()
	{
		_pending.Clear();
		_committed.Clear();
	}

	/// <summary>
	/// The scheduled notifications take effect (replacing those of the same id).
	/// </summary>
	public static void NotificationCommit()
	{
		foreach (KeyValuePair<int, ScheduledNotification> pair in _pending)
		{
			_committed[pair.Key] = pair.Value;
		}
		_pending.Clear();
	}

	/// <summary>
	/// Opens the page in the web view; onClose runs when it is closed.
	/// </summary>
	public static void OpenUrl(string url, Action onClose = null, float closeButtonDelay = 0f, int closeDelay = 0)
	{
		WebView.Show(url, onClose, closeButtonDelay, closeDelay);
	}

	public static void CreateShortCut()
	{
		shortcutCreated = true;
	}

	public static void InitializeSurveySdk()
	{
		surveyInitialized = true;
	}

	public static void PresentSurveySdk(int surveyType, string surveyKey)
	{
		lastSurveyKey = surveyKey;
	}

	public static void GCT_ConversionPing(string conversionId, string label, string value)
	{
		pings.Add("conversion:" + conversionId + ":" + label + ":" + value);
	}

	public static void GCT_RecordRemarketingPing(string conversionId, string label, string screenName)
	{
		pings.Add("remarketing:" + conversionId + ":" + label + ":" + screenName);
	}

	/// <summary>
	/// The data the home-screen widget shows (uid, name, level, helper monster, stamina and its
	/// recharge).
	/// </summary>
	public static void StoreUserInformation(string uid, string name, int level, int helperMonsterId, int stamina, int maxStamina,
		int now, int lastStaminaRecharge, object timeZone, int staminaRechargeSpan)
	{
		storedUserInformation["uid"] = uid;
		storedUserInformation["name"] = name;
		storedUserInformation["level"] = level;
		storedUserInformation["helperMonsterId"] = helperMonsterId;
		storedUserInformation["stamina"] = stamina;
		storedUserInformation["maxStamina"] = maxStamina;
		storedUserInformation["now"] = now;
		storedUserInformation["lastStaminaRecharge"] = lastStaminaRecharge;
		storedUserInformation["timeZone"] = timeZone;
		storedUserInformation["staminaRechargeSpan"] = staminaRechargeSpan;
	}
}
