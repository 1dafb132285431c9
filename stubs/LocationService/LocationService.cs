// Stands in for the device location plug-in (the game reaches it as OBDEZA.LocationService): there is no
// location sensor here; a refresh reads the system's region.
using System;

namespace OBDEZA
{
	public static class LocationService
	{
		public static string countryCode = string.Empty;

		public static void RefreshLocationInfo()
		{
			try { countryCode = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName; }
			catch (ArgumentException) { countryCode = string.Empty; }
		}
	}
}
