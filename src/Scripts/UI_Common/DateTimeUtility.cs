// Time helpers: unix timestamps, countdown texts and UTC conversions.
using System;

public static class DateTimeUtility
{
	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static double GetUnixTimestampNow()
	{
		return (DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	/// <summary>
	/// Negative input shows 00:00, and Math.Ceiling rounds up, so 59.2 seconds shows 01:00. Minutes
	/// come from TotalMinutes, so 3700 seconds shows 61:40 rather than wrapping into hours.
	/// </summary>
	public static string ToMMSS(double seconds)
	{
		if (seconds < 0) seconds = 0;
		var t = TimeSpan.FromSeconds(Math.Ceiling(seconds));
		return string.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds);
	}

	public static string ToTimeString(this TimeSpan time)
	{
		if (time < TimeSpan.Zero) time = TimeSpan.Zero;
		// Past one day, minutes and seconds are dropped: 1 day 5 h 30 min shows 1d 5h.
		if (time.Days > 0) return string.Format("{0}d {1}h", time.Days, time.Hours);
		if (time.Hours > 0) return string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
	}

	public static DateTime UTCToLocalTime(DateTime utc)
	{
		// SpecifyKind makes the input count as UTC whatever its Kind, so an Unspecified value is
		// still shifted to local time.
		return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
	}

	public static string DateTime_GetCurrentUTC(DateTime time)
	{
		return time.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss");
	}
}
