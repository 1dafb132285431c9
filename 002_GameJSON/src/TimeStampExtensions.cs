using System;

/// <summary>
/// A server timestamp (seconds since 1970, UTC) as a UTC DateTime: ts.GetDateTime().
/// </summary>
public static class TimeStampExtensions {
	public static DateTime GetDateTime(this long timeStamp) {
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStamp);
	}
}
