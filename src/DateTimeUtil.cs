using System;

public static class DateTimeUtil
{
	// 유닉스 시간 변환기준값.
	public static readonly DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// 현재 유닉스 시간.
	public static long NowUnixTime()
	{
		return UnixTime(DateTime.Now);
	}

	// 지정된 DateTime 의 유닉스 시간.
	public static long UnixTime(this DateTime dt)
	{
		dt = dt.ToUniversalTime();
		TimeSpan span = dt.Subtract(dtUnixEpoch);
		// The cast truncates toward zero, so 1.9 seconds gives 1 and -1.9 seconds gives -1.
		return (long)span.TotalSeconds;
	}

	// 지정된 유닉스 시간의 DateTime.
	public static DateTime FromUnixTime(long unixTime)
	{
		return dtUnixEpoch.AddSeconds(unixTime);
	}
}
