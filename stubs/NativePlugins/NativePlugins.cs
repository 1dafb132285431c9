// Stands in for the phone's native plug-ins (local notifications, opening web pages, the home-screen shortcut,
// surveys, ad conversion pings, the home-screen widget's data). There is no phone: local notifications are kept
// as scheduled and take effect on commit (nothing is shown); a page opened counts as closed at once; the
// shortcut, surveys, pings and widget data are accepted and nothing is sent.
using System;
using System.Collections.Generic;

public static class NativePlugins
{
	static readonly Dictionary<int, KeyValuePair<string, DateTime>> _pending = new Dictionary<int, KeyValuePair<string, DateTime>>();
	static readonly Dictionary<int, KeyValuePair<string, DateTime>> _committed = new Dictionary<int, KeyValuePair<string, DateTime>>();

	public static void NotificationSchedule(int id, string message, DateTime time)
	{
		_pending[id] = new KeyValuePair<string, DateTime>(message ?? string.Empty, time);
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

	// The scheduled notifications take effect (replacing those of the same id).
	public static void NotificationCommit()
	{
		foreach (KeyValuePair<int, KeyValuePair<string, DateTime>> pair in _pending) _committed[pair.Key] = pair.Value;
		_pending.Clear();
	}

	public static void OpenUrl(string url, Action onClose = null, float closeButtonDelay = 0f, int closeDelay = 0)
	{
		if (onClose != null) onClose();
	}

	public static void CreateShortCut() { }

	public static void InitializeSurveySdk() { }

	public static void PresentSurveySdk(int surveyType, string surveyKey) { }

	public static void GCT_ConversionPing(string conversionId, string label, string value) { }

	public static void GCT_RecordRemarketingPing(string conversionId, string label, string screenName) { }

	public static void StoreUserInformation(string uid, string name, int level, int helperMonsterId, int stamina, int maxStamina,
		int now, int lastStaminaRecharge, object timeZone, int staminaRechargeSpan) { }
}
