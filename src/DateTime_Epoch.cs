using System;

/// <summary>
/// Unix time conversions, in seconds or (lMilliseconds) in milliseconds since 1970 UTC.
/// </summary>
public static class DateTime_Epoch
{
	private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long ToUnixTime(DateTime lDate, bool lMilliseconds)
	{
		TimeSpan lSpan = lDate.ToUniversalTime() - EPOCH;
		return (long)(lMilliseconds ? lSpan.TotalMilliseconds : lSpan.TotalSeconds);
	}

	public static DateTime FromUnixTime(long lTime, bool lMilliseconds)
	{
		return lMilliseconds ? EPOCH.AddMilliseconds(lTime) : EPOCH.AddSeconds(lTime);
	}
}
