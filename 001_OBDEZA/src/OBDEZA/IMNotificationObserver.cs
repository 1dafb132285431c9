/*
 * Receives a notification by MNotificationIndex; sender and payload default to null.
 */
namespace OBDEZA
{
	public interface IMNotificationObserver
	{
		void HandleNotification( MNotificationIndex notificationID, object sender = null, object userInfo = null );
	}
}
