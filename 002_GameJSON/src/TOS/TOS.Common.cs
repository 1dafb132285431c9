using System;
using System.Collections.Generic;
using UnityEngine;

namespace TOS
{
	/// <summary>
	/// The game's Common helpers as some files name them under TOS: the same helpers (forwarded to
	/// the global Common), and whether it is morning now (for the day or night theme music).
	/// </summary>
	public static class Common
	{
		// Morning (day theme) runs from MORNING_START_HOUR up to EVENING_START_HOUR, local time.
		public const int MORNING_START_HOUR = 6;
		public const int EVENING_START_HOUR = 18;

		public static bool IsNowMorning()
		{
			return IsMorning(DateTime.Now);
		}

		public static bool IsMorning(DateTime time)
		{
			return time.Hour >= MORNING_START_HOUR && time.Hour < EVENING_START_HOUR;
		}

		public static T CreateObject<T>(string name) where T : Component
		{
			return global::Common.CreateObject<T>(name);
		}

		public static BgmId GetMainThemeBgmId()
		{
			return global::Common.GetMainThemeBgmId();
		}

		public static List<Team> GetTeams()
		{
			return global::Common.GetTeams();
		}

		public static class GetPath
		{
			public static string SFX(string sfx, bool isBundle = false)
			{
				return global::Common.GetPath.SFX(sfx, isBundle);
			}

			public static string MonsterSFX(string monsterId, bool isBundle = false)
			{
				return global::Common.GetPath.MonsterSFX(monsterId, isBundle);
			}

			public static string BackgroundMusic(BgmId bgmId, bool isBundle = false)
			{
				return global::Common.GetPath.BackgroundMusic(bgmId, isBundle);
			}

			public static string BackgroundMusic(string bgmName, bool isBundle = false)
			{
				return global::Common.GetPath.BackgroundMusic(bgmName, isBundle);
			}
		}
	}
}
