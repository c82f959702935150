/*
 * Keeps a millisecond offset between the device clock and the server clock, so NowMillis gives
 * server-aligned Unix milliseconds. Setting ServerTime stores that offset and the server's UTC day
 * as yyyyMMdd, and the remaining helpers convert or compare values against NowMillis.
 */
using System;

public static class UtcTime{
	private static readonly DateTime Jan1St1970 = 
		new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );	// 1970-01-01T00:00:00Z

	private static long _syncValue;
	public static long NowMillis {
		get {
			return GetMillisFrom(DateTime.UtcNow) - _syncValue; 
		}
	}
	/// <summary>
	/// Stores device time minus server time. For example, a device at 10000 and a server value of
	/// 9000 give 1000, so NowMillis subtracts 1000.
	/// </summary>
	public static long SyncValue {
		set { _syncValue = GetMillisFrom(DateTime.UtcNow) - value; }
	}

	public static string serverDay;

	public static long GetMillisFrom(DateTime dt) {
		return (long)(dt - Jan1St1970).TotalMilliseconds;
	}

	public static long ServerTime {
		set { 
			SyncValue = value;
			serverDay = GetDateTime(value).ToString("yyyyMMdd");
		} 
	}
		
	public static DateTime GetLocalDateTime(long millis) {
		return GetDateTime(millis).ToLocalTime();
	}

	public static DateTime GetDateTime(long millis) {
		return Jan1St1970.AddMilliseconds(millis);
	}

	/// <summary>
	/// Days are dropped, so 1 day 2 hours left returns 120.
	/// </summary>
	public static int GetRemainMinute(long millis) {
		TimeSpan ts = GetRemainTimeSpan(millis);
		return (ts.Hours) * 60 + (ts.Minutes);
	}

	public static TimeSpan GetRemainTimeSpan(long millis) {
		return TimeSpan.FromMilliseconds(millis - NowMillis);
	}

	public static TimeSpan GetAgoTimeSpan(long millis) {
		return TimeSpan.FromMilliseconds(NowMillis - millis);
	}
}
