/*
 * Keeps one observer list for each notification index and calls those observers when that
 * notification is posted. A single shared instance is created on the first Instance() call.
 * Observers register per index and unregister from one index or from every index. PostNotification
 * calls HandleNotification on each observer registered for that index, from position 0 upward,
 * before it returns.
 */
using UnityEngine;



namespace OBDEZA
{
	#region Notification System

	public class MNotificationController
	{
		private static MNotificationController _instance;
		
		public static MNotificationController Instance()
		{
			if(_instance == null)
			{
                _instance = new MNotificationController();
			}
			return _instance;
		}

		private MArray<IMNotificationObserver>[] _observers;

		protected MNotificationController()
		{
			// One slot per notification (COUNT of them); an MNotificationIndex cast to COUNT or more
			// would index outside this array.
			int notificationCount = (int)MNotificationIndex.COUNT;
			_observers = new MArray<IMNotificationObserver>[notificationCount];
			for(int i=0;i<notificationCount;i++)
			{
				_observers[i] = new MArray<IMNotificationObserver>();
			}
		}

		public void RegisterObserver(IMNotificationObserver observer, MNotificationIndex notificationID)
		{
			// The index must be below COUNT, since it is used directly as an array position.
			_observers[(int)notificationID].AddObject(observer);
        }
		public void UnregisterObserver(IMNotificationObserver observer, MNotificationIndex notificationID)
		{
			_observers[(int)notificationID].RemoveObject(observer);
		}

		public void UnregisterObserver(IMNotificationObserver observer)
		{
			int notificationCount = (int)MNotificationIndex.COUNT;
			for(int i=0;i<notificationCount;i++)
			{
				UnregisterObserver(observer, (MNotificationIndex)i);
			}
		}

		/// <summary>
		/// sender and userInfo are passed to every observer unchanged and default to null.
		/// </summary>
		public void PostNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null)
		{
			MArray<IMNotificationObserver> obsvArr = _observers[(int)notificationID];
			for(int i=0;i<obsvArr.Length();i++)
			{
				IMNotificationObserver obsv = obsvArr[i];
				obsv.HandleNotification(notificationID,sender,userInfo);
			}
		}
	}
    
    #endregion
}
