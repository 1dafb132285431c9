/*
 * Keeps downloaded IM pictures in a dictionary keyed by user id on a lazily created scene object.
 * RequestDownloadIMPic's download callback fills it and GetUserImPic reads it. Update clears the
 * whole cache once it holds more than 19 entries, so any cached picture can disappear between
 * frames.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;
using System;
using System.Linq;
using OBDEZA;

namespace ResourcesManager
{
	public class ImPicManager : MonoBehaviour
	{
        private static ImPicManager _instance;
        public Dictionary<int, Texture2D> imPicList = new Dictionary<int, Texture2D> ();
		public static ImPicManager instance
        {
            get
            {
                if (_instance == null)
                {
					_instance = Common.CreateObject<ImPicManager>("[ResourcesManager.ImPicManager]");
                    _instance._Init();
                }

                return _instance;
            }
        }


		void _Init ()
		{
			imPicList = new Dictionary<int, Texture2D> ();
		}

		void Update ()
		{
            // On the first frame the count reaches 20, all entries are dropped, not just the
            // oldest.
            if (imPicList.Count > 19)
            {
                imPicList.Clear();
            }
		}

		public static int GetCurrentCacheSize ()
		{
			return instance.imPicList.Count();
		}

        public static bool isImPicCached(int uid)
		{
			return instance.imPicList.ContainsKey(uid);
		}

		public static void RequestDownloadIMPic (int uid, string url)
		{
            DownloadManager.GetInstance().DownloadIMPic(url, uid.ToString(), true, returnTexture => {
                // The first texture stored for a uid is kept and a later download for the same uid
                // is discarded, but the two finish notifications below still run.
                if (!instance.imPicList.ContainsKey(uid))
				{
                    instance.imPicList.Add(uid, returnTexture);
                }
                SocialPlatformManager.GetInstance().PlayerIMDownloadFInish(uid);
                MNotificationController.Instance().PostNotification(MNotificationIndex.IM_DOWNLOAD_FINISH, uid, null);
            });
		}

		public static Texture2D GetUserImPic (int uid, string url = "")
        {
            if (instance.imPicList.ContainsKey(uid))
            {
                Texture2D returnImage;
                instance.imPicList.TryGetValue(uid, out returnImage);
                return returnImage;
            }
			// Null means the uid is not cached, possibly because Update has just cleared the
			// dictionary.
			return null;
        }

		public void RemoveUserImPic (int uid)
		{
			if (instance.imPicList.ContainsKey (uid)) {
				instance.imPicList.Remove (uid);
			}
		}
	}
}
