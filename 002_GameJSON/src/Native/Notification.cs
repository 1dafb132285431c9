/*
 * Wraps native notification plugins behind static calls. Push registration goes through
 * AndroidNotification, and local notifications go through NativePlugins, keyed by the message
 * text's hash code. Cancelling therefore needs the same string that was scheduled. Listen passes
 * the current token and fixed flag values to subscribers.
 */
using UnityEngine;
using System;

namespace Native {
	public class Notification {
		
		public static bool badge = false;
		public static bool alert;
		public static bool sound;
		
		/// <summary>
		/// Queried from AndroidNotification on every read, not cached.
		/// </summary>
		public static string token { get { return AndroidNotification.GetId(); } }
		
		public static event Action<string, bool, bool, bool> onReceivedRemoteNotificationToken;
		
		public static void Register() {
            Watchdog.Log("Native.Notification.Register()");
			AndroidNotification.Register();
		}
		
		public static void Unregister() {
		}
		
		public static void Listen() {
			if ((onReceivedRemoteNotificationToken != null) && (token != string.Empty)) {
				// The flags are overwritten with fixed values each time subscribers are notified.
				badge = false;
				alert = true;
				sound = true;
				onReceivedRemoteNotificationToken(token, badge, alert, sound);
			}
		}
		
		public static void ScheduleLocalNotification(string message, System.DateTime timeToShow, bool byPassChecking = false) {
			Watchdog.LogWarning("*** Scheduled Notification with message : " + message + " ( "+timeToShow.ToShortDateString()+" "+timeToShow.ToShortTimeString()+" UTC )");
            Debug.Log("notification message is "+message+" hash id is "+message.GetHashCode());
			// Passing byPassChecking skips the three guards below.
			if(!byPassChecking){
				if (SystemInformation.isSimulator) {
					Watchdog.LogWarning("Skipping notification");
					return;
				}
				if (DateTime.Compare(timeToShow, Common.UtcNow) <= 0) {
					Watchdog.LogWarning("Notification has not been scheduled due to time is ealier than this moment.");
					return;
				}
				// Local times from 01:00 to 06:59 are dropped without logging, while 07:00 is
				// scheduled.
				if (timeToShow.ToLocalTime().Hour >= 1 && timeToShow.ToLocalTime().Hour < 7 ) {
					return;
				}
			}
			
            Debug.Log("notification message is "+message+" hash id is "+message.GetHashCode());
			// Within one run, scheduling the same text again reuses the same id.
			NativePlugins.NotificationSchedule(message.GetHashCode(), message, timeToShow);
		}
		
		public static void CancelLocalNotification(string message) {
            NativePlugins.NotificationCancel(message.GetHashCode());
		}

		public static void CancelAllLocalNotifications() {
			Watchdog.Log("Native.Notification.CancelAllLocalNotifications()");
			NativePlugins.NotificationCancelAll();
		}
		
		public static void ClearAllRemoteNotifications() {
			Watchdog.Log("Native.Notification.ClearAllRemoteNotifications()");
		}
		
		/// <summary>
		/// Returns true when every bit of value is set in variable. For example, 5 and 4 give
		/// 5&amp;4=4, so true, and 5 and 2 give 0, so false. Null arguments, or a value undefined
		/// in variable's enum type, give false.
		/// </summary>
		public static bool EnumHasFlag(Enum variable, Enum value) {
			if(variable == null) return false;
			if(value == null) return false;
			if (!Enum.IsDefined(variable.GetType(), value)) return false;
			
			// Convert value and variable to UInt64.
			ulong numValue = Convert.ToUInt64(value);
			return ((Convert.ToUInt64(variable) & numValue) == numValue);
		}
	}
}
