using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ResourcesManager
{
	/// <summary>
	/// Downloads pictures (the players' IM pictures) over HTTP and hands back the texture; with
	/// useCache a picture already downloaded under the same name is handed back at once.
	/// A failed download hands back nothing.
	/// </summary>
	public class DownloadManager
	{
		private static DownloadManager _instance;
		private readonly Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();

		public static DownloadManager GetInstance()
		{
			if (_instance == null)
			{
				_instance = new DownloadManager();
			}
			return _instance;
		}

		public void DownloadIMPic(string url, string name, bool useCache, Action<Texture2D> onDownloaded)
		{
			Texture2D cached;
			if (useCache && name != null && _cache.TryGetValue(name, out cached))
			{
				if (onDownloaded != null)
				{
					onDownloaded(cached);
				}
				return;
			}
			CoroutineControl.instance.StartCoroutine(Download(url, name, useCache, onDownloaded));
		}

		private IEnumerator Download(string url, string name, bool useCache, Action<Texture2D> onDownloaded)
		{
			if (string.IsNullOrEmpty(url))
			{
				yield break;
			}
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}
			Texture2D texture = www.texture;
			if (useCache && name != null)
			{
				_cache[name] = texture;
			}
			if (onDownloaded != null)
			{
				onDownloaded(texture);
			}
		}
	}
}
