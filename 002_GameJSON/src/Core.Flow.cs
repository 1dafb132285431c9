using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Core's flow between the menus and the gameplay scene: entering gameplay once the floor data
/// is ready, the daily update (a new login when the day changed or the server asks for it), the
/// announcement shown after login, and the view pool's size.
/// </summary>
public static partial class Core
{
	/// <summary>
	/// Views kept loaded before ViewController unloads the oldest.
	/// </summary>
	public static int viewPoolSize = 5;

	/// <summary>
	/// The scene the battle runs in.
	/// </summary>
	public const string GAMEPLAY_SCENE = "GamePlay";

	static bool _gamePlayDataReady;
	static bool _gamePlayEntering;

	/// <summary>
	/// True once the floor's data (enter reply, team, helper) is in place. Setting it while
	/// GamePlayEnter waits loads the gameplay scene.
	/// </summary>
	public static bool gamePlayDataReady
	{
		get { return _gamePlayDataReady; }
		set
		{
			_gamePlayDataReady = value;
			if (value && _gamePlayEntering)
			{
				_EnterGamePlayScene();
			}
		}
	}

	/// <summary>
	/// Goes to the gameplay scene now if the data is ready, else as soon as it is.
	/// </summary>
	public static void GamePlayEnter()
	{
		_gamePlayEntering = true;
		if (_gamePlayDataReady)
		{
			_EnterGamePlayScene();
		}
	}

	static void _EnterGamePlayScene()
	{
		_gamePlayEntering = false;
		Game.runtimeData.inGamePlay = true;
		Application.LoadLevel(GAMEPLAY_SCENE);
	}

	static int _Today()
	{
		return (Watchdog.GetTimeStamp() + Game.runtimeData.serverTimeOffset) / 86400;
	}

	/// <summary>
	/// A login fetched today's data: no daily update is needed until tomorrow.
	/// </summary>
	public static void MarkDailyUpdated()
	{
		Game.runtimeData.dailyUpdateDay = _Today();
	}

	/// <summary>
	/// On a new day, or when forced (the server's "system update" reply), logs in again so the
	/// day's data is fetched; true when it did. Once logged in, the day's message, then the view
	/// that waited for it goes on (ViewController.Update).
	/// </summary>
	public static bool DailyUpdate(bool force = false)
	{
		int today = _Today();
		if (!force && Game.runtimeData.dailyUpdateDay == today)
		{
			return false;
		}
		Game.runtimeData.dailyUpdateDay = today;
		Game.runtimeData.isDailyUpdate = true;
		Game.Login(() => {
			ShowAnnouncemnetAndMessage(() => Game.runtimeData.isDailyUpdate = false);
		});
		return true;
	}

	/// <summary>
	/// Stage banner images asked for and not yet fetched, by URL.
	/// </summary>
	public static List<string> scrollMenuBannerQueue = new List<string>();

	/// <summary>
	/// Queues the stage banners the server listed (dictOfStageScrollMenuBanner) for download.
	/// </summary>
	public static void DownloadScrollMenuBanner()
	{
		foreach (KeyValuePair<int, GameJSON.StageScheduledDisplay> pair in Game.runtimeData.dictOfStageScrollMenuBanner)
		{
			if (pair.Value == null) continue;
			string url = pair.Value.url;
			if (!string.IsNullOrEmpty(url) && !scrollMenuBannerQueue.Contains(url))
			{
				scrollMenuBannerQueue.Add(url);
			}
		}
	}

	private static string _lastAnnouncement = string.Empty;

	/// <summary>
	/// After login: the day's message (when there is one) in a dialog, then onDone. showAgain (the
	/// announcement buttons): the last message shown comes back even though it was already seen.
	/// </summary>
	public static void ShowAnnouncemnetAndMessage(Action onDone, bool showAgain = false)
	{
		string message = Game.runtimeData.dailyMessage;
		if (string.IsNullOrEmpty(message) && showAgain)
		{
			message = _lastAnnouncement;
		}
		if (string.IsNullOrEmpty(message))
		{
			Game.RunAction(onDone);
			return;
		}
		_lastAnnouncement = message;
		Game.runtimeData.dailyMessage = string.Empty;
		DialogBuilder dialog = new DialogBuilder();
		dialog.SetScrollText(message, true);
		dialog.AddButton(Locale.t("LABEL_OK"), onDone);
		dialog.Show();
	}
}
