using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Common helpers the views call over the game's state: sort names, copies of the user's teams,
/// helper lookup by uid, the team-room unlock level, chat times and system messages, the floor
/// texts of the floor options, captcha images and the patch size still to download.
/// </summary>
public static partial class Common
{
	/// <summary>
	/// The shown name of a sort order (the "SORT_&lt;type&gt;" text).
	/// </summary>
	public static string GetSortingTypeName(SortType type)
	{
		return Locale.t("SORT_" + type.ToString().ToUpperInvariant());
	}

	/// <summary>
	/// Server texts carry "\n" and "&lt;br&gt;" for line breaks; both become real ones.
	/// </summary>
	public static string ReplaceMessage(string message)
	{
		if (string.IsNullOrEmpty(message)) return string.Empty;
		return message.Replace("\\n", "\n").Replace("<br>", "\n").Replace("<br/>", "\n");
	}

	/// <summary>
	/// Copies of the user's teams (cards and runes per slot), to edit without touching the user's.
	/// </summary>
	public static List<Team> GetTeams()
	{
		List<Team> teams = new List<Team>();
		User user = Game.runtimeData.user;
		if (user == null || user.teams == null) return teams;
		foreach (Team team in user.teams)
		{
			if (team == null) continue;
			Team copy = new Team(team.index);
			if (team.cards != null)
			{
				foreach (KeyValuePair<int, Card> pair in team.cards) copy.cards[pair.Key] = pair.Value;
			}
			if (team.runes != null)
			{
				foreach (KeyValuePair<int, Rune> pair in team.runes) copy.runes[pair.Key] = pair.Value;
			}
			copy.availableToSetup = team.availableToSetup;
			teams.Add(copy);
		}
		return teams;
	}

	/// <summary>
	/// The level at which the user gets teamRoom team slots (0 when no level gives that many).
	/// </summary>
	public static int GetLevelToUnlockTeamRoom(int teamRoom)
	{
		foreach (KeyValuePair<int, User.LevelSetting> pair in Game.database.userLevelSettings.OrderBy(p => p.Key))
		{
			if (pair.Value.teamRoom >= teamRoom) return pair.Key;
		}
		return 0;
	}

	/// <summary>
	/// A user the client knows by uid: friend, guild member, helper or mail contact; null if none.
	/// </summary>
	public static Helper GetHelperByUid(int uid)
	{
		Game.RuntimeData r = Game.runtimeData;
		Helper helper = r.friends.FirstOrDefault(h => h.uid == uid);
		if (helper == null && r.guildMembers.ContainsKey(uid)) helper = r.guildMembers[uid];
		if (helper == null) helper = r.helpers.FirstOrDefault(h => h.uid == uid);
		if (helper == null) helper = r.mailContacts.FirstOrDefault(h => h.uid == uid);
		return helper;
	}

	/// <summary>
	/// A chat message's time: "HH:mm" for today, "MM/dd HH:mm" before.
	/// </summary>
	public static string GetChatTimeString(DateTime time)
	{
		DateTime local = time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
		if (local.Date == DateTime.Now.Date)
		{
			return local.ToString("HH:mm", CultureInfo.InvariantCulture);
		}
		return local.ToString("MM/dd HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A system chat message with the user's name in place of "@name".
	/// </summary>
	public static string ConvertSysMessage(string name, MessageData message)
	{
		string text = message == null || message.baseMessage == null ? string.Empty : message.baseMessage.text;
		return (text ?? string.Empty).Replace("@name", name ?? string.Empty);
	}

	/// <summary>
	/// The floor option's texts: its name, its stamina and its waves (or the limit line for the
	/// room views).
	/// </summary>
	public static void SetNormalFloor(Floor floor, TextContent name_TC, TextContent second_TC, TextContent third_TC, bool isMultiplay = false, bool showLimit = false)
	{
		if (floor == null) return;
		if (name_TC != null) name_TC.Text = floor.name ?? string.Empty;
		if (second_TC != null)
		{
			second_TC.Text = showLimit ? string.Empty : Locale.t(isMultiplay ? "LABEL_644_1" : "LABEL_27_1", "@num", floor.stamina);
		}
		if (third_TC != null)
		{
			int waves = floor.waves == null ? 0 : floor.waves.Count;
			third_TC.Text = waves > 0 ? Locale.t("LABEL_WAVES", "@num", waves) : string.Empty;
		}
	}

	/// <summary>
	/// A base64 image (e.g. the captcha) as a texture; an empty 1x1 one when it does not decode.
	/// </summary>
	public static Texture2D ConvertStringToTexture(string input)
	{
		Texture2D texture = new Texture2D(1, 1);
		if (string.IsNullOrEmpty(input)) return texture;
		string data = input;
		int comma = data.IndexOf(',');
		if (data.StartsWith("data:") && comma >= 0) data = data.Substring(comma + 1);
		try
		{
			texture.LoadImage(Convert.FromBase64String(data));
		}
		catch (FormatException)
		{
		}
		return texture;
	}

	/// <summary>
	/// MB of the patch still to download: the version's bundle size, less the share of bundles
	/// already downloaded.
	/// </summary>
	public static int EstimagePatchDownloadRemainSize()
	{
		Game.RuntimeData r = Game.runtimeData;
		if (r.versionBundleCount <= 0) return 0;
		int remaining = Math.Max(0, r.versionBundleCount - Math.Max(0, r.DLCDownloadCount));
		long bytes = (long)r.versionBundleSize * remaining / r.versionBundleCount;
		return (int)(bytes / (1024 * 1024));
	}

	/// <summary>
	/// The main theme's music: the day theme from 6:00 to 18:00 local time, else the night one.
	/// </summary>
	public static TOS.BgmId GetMainThemeBgmId()
	{
		int hour = DateTime.Now.Hour;
		return hour >= 6 && hour < 18 ? TOS.BgmId.MAIN_THEME_DAY : TOS.BgmId.MAIN_THEME_NIGHT;
	}
}
