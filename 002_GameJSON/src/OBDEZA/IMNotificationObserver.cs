/*
 * Lets a type receive notifications identified by an MNotificationIndex value.
 */
namespace OBDEZA
{
    public interface IMNotificationObserver
    {
        void HandleNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null);
    }
}
