using System;

namespace OBDEZA
{
	/// <summary>
	/// The device's location info for the server (country by the system's region). Refresh reads it
	/// again; this platform has no location sensor, so only the region and the time are kept.
	/// </summary>
	public static class LocationService
	{
		public static string countryCode = string.Empty;
		public static DateTime lastRefreshTime = DateTime.MinValue;

		public static void RefreshLocationInfo()
		{
			try
			{
				countryCode = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
			}
			catch (ArgumentException)
			{
				countryCode = string.Empty;
			}
			lastRefreshTime = DateTime.UtcNow;
		}
	}
}
