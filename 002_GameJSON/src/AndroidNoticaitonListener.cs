/*
 * Takes a push payload as a JSON string, deserializes it into NMessage, wraps it as a
 * NotificationMessage and passes it to Game.
 */
using UnityEngine;

public class AndroidNoticaitonListener : MonoBehaviour
{
	public class NMessage
	{
		public string alert = string.Empty;

		public string alertId = string.Empty;

		public string alertType = string.Empty;

		public string from = string.Empty;

		public string collapse_key = string.Empty;
	}

	public void OnPushReceived(string jsonString)
	{
		// Pushes that arrive during gameplay are dropped, not queued.
		if (!Game.runtimeData.inGamePlay)
		{
			Watchdog.Log("OnPushReceived >>> " + jsonString);
			NMessage message = JsonFx.Json.JsonReader.Deserialize<NMessage>(jsonString);
			NotificationMessage remoteNotification = new NotificationMessage(message);
			Game.ReceivedRemoteNotification(remoteNotification);
		}
	}
}
