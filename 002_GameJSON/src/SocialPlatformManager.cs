using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players' profile pictures ("IM pictures") the multiplayer and ranking screens show: callers
/// queue the players to fetch (socialUserInfo: uid and picture URL) and StartGetUserImPic starts
/// the downloads (through ResourcesManager.ImPicManager, which keeps the pictures). When the last
/// download of a round finishes, SNP_GETUSERINFO_DONE is posted. One instance, made on first use.
/// </summary>
public class SocialPlatformManager
{
	public class UserInfo
	{
		public int UID;
		public string userImPicUrl = string.Empty;
	}

	private static SocialPlatformManager _instance;

	public static SocialPlatformManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new SocialPlatformManager();
		}
		return _instance;
	}

	// Players waiting to be fetched.
	public List<UserInfo> socialUserInfo = new List<UserInfo>();

	private readonly HashSet<int> _downloading = new HashSet<int>();

	/// <summary>
	/// Fetches the queued players' pictures that are not kept yet and have a URL; the queue is
	/// emptied.
	/// </summary>
	public void StartGetUserImPic()
	{
		List<UserInfo> queued = new List<UserInfo>(socialUserInfo);
		socialUserInfo.Clear();
		foreach (UserInfo info in queued)
		{
			if (info == null || string.IsNullOrEmpty(info.userImPicUrl) || IsUserContainIMPic(info.UID) || _downloading.Contains(info.UID))
			{
				continue;
			}
			_downloading.Add(info.UID);
			ResourcesManager.ImPicManager.RequestDownloadIMPic(info.UID, info.userImPicUrl);
		}
		if (_downloading.Count == 0)
		{
			OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.SNP_GETUSERINFO_DONE, this, null);
		}
	}

	public bool IsUserContainIMPic(int uid)
	{
		return ResourcesManager.ImPicManager.isImPicCached(uid);
	}

	public Texture2D GetUserImPic(int uid, string url = "")
	{
		return ResourcesManager.ImPicManager.GetUserImPic(uid, url);
	}

	/// <summary>
	/// A picture arrived (ImPicManager calls this).
	/// </summary>
	public void PlayerIMDownloadFInish(int uid)
	{
		_downloading.Remove(uid);
		if (_downloading.Count == 0)
		{
			OBDEZA.MNotificationController.Instance().PostNotification(OBDEZA.MNotificationIndex.SNP_GETUSERINFO_DONE, this, uid);
		}
	}
}
