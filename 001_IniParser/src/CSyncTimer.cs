/*
 * Provides a millisecond clock that is seeded once and then advanced by wall-clock time on each
 * read of SystemTime. One shared instance, g_Instance, serves callers such as the skill cooldown
 * code. Static helpers convert between time units through TimeSpan.
 */
using System;
using PacketDef;
using PacketDataDef;
using UnityEngine;

public class CSyncTimer
{
	/// <summary>
	/// Set(0) records the current time as the base and leaves m_SystemTime at 0, so a later Set can
	/// still seed the clock.
	/// </summary>
	public CSyncTimer()
	{
		this.Set(0u);
	}

	/// <summary>
	/// Set seeds the clock only while m_SystemTime is 0. After a read that advances the clock by at
	/// least 1 ms, later calls are ignored.
	/// </summary>
	public void Set(uint SystemTime)
	{
		if (this.m_SystemTime == 0u)
		{
			this.m_EndTime = DateTime.Now;
			this.m_BeginTime = this.m_EndTime;
			this.m_SystemTime = SystemTime;
		}
	}

	/// <summary>
	/// The value is a uint sum. In C#'s default unchecked context, it wraps to a small number after
	/// about 49.7 days of milliseconds.
	/// </summary>
	public uint SystemTime
	{
		get
		{
			// Each read adds the time since the previous read, so the clock advances only when it
			// is read, and the fractional milliseconds of each interval carry over to the next read.
			this.m_BeginTime = this.m_EndTime;
			uint elapsed = (uint)(DateTime.Now - this.m_BeginTime).TotalMilliseconds;
			this.m_EndTime = this.m_BeginTime.AddMilliseconds(elapsed);
			this.m_SystemTime += elapsed;
			return this.m_SystemTime;
		}
	}

	/// <summary>
	/// These wrappers use TimeSpan factories, so an input outside TimeSpan's range throws
	/// OverflowException instead of returning a value.
	/// </summary>
	public static double ConvertMillisecondsToDays(double milliseconds)
	{
		return TimeSpan.FromMilliseconds(milliseconds).TotalDays;
	}

	public static double ConvertSecondsToDays(double seconds)
	{
		return TimeSpan.FromSeconds(seconds).TotalDays;
	}

	public static double ConvertMinutesToDays(double minutes)
	{
		return TimeSpan.FromMinutes(minutes).TotalDays;
	}

	public static double ConvertHoursToDays(double hours)
	{
		return TimeSpan.FromHours(hours).TotalDays;
	}

	public static double ConvertMillisecondsToHours(double milliseconds)
	{
		return TimeSpan.FromMilliseconds(milliseconds).TotalHours;
	}

	public static double ConvertSecondsToHours(double seconds)
	{
		return TimeSpan.FromSeconds(seconds).TotalHours;
	}

	public static double ConvertMinutesToHours(double minutes)
	{
		return TimeSpan.FromMinutes(minutes).TotalHours;
	}

	public static double ConvertDaysToHours(double days)
	{
		return TimeSpan.FromDays(days).TotalHours;
	}

	public static double ConvertMillisecondsToMinutes(double milliseconds)
	{
		return TimeSpan.FromMilliseconds(milliseconds).TotalMinutes;
	}

	public static double ConvertSecondsToMinutes(double seconds)
	{
		return TimeSpan.FromSeconds(seconds).TotalMinutes;
	}

	public static double ConvertHoursToMinutes(double hours)
	{
		return TimeSpan.FromHours(hours).TotalMinutes;
	}

	public static double ConvertDaysToMinutes(double days)
	{
		return TimeSpan.FromDays(days).TotalMinutes;
	}

	public static double ConvertMillisecondsToSeconds(double milliseconds)
	{
		return TimeSpan.FromMilliseconds(milliseconds).TotalSeconds;
	}

	public static double ConvertMinutesToSeconds(double minutes)
	{
		return TimeSpan.FromMinutes(minutes).TotalSeconds;
	}

	public static double ConvertHoursToSeconds(double hours)
	{
		return TimeSpan.FromHours(hours).TotalSeconds;
	}

	public static double ConvertDaysToSeconds(double days)
	{
		return TimeSpan.FromDays(days).TotalSeconds;
	}

	public static double ConvertSecondsToMilliseconds(double seconds)
	{
		return TimeSpan.FromSeconds(seconds).TotalMilliseconds;
	}

	public static double ConvertMinutesToMilliseconds(double minutes)
	{
		return TimeSpan.FromMinutes(minutes).TotalMilliseconds;
	}

	public static double ConvertHoursToMilliseconds(double hours)
	{
		return TimeSpan.FromHours(hours).TotalMilliseconds;
	}

	public static double ConvertDaysToMilliseconds(double days)
	{
		return TimeSpan.FromDays(days).TotalMilliseconds;
	}

	/// <summary>
	/// Created when the class is first used and shared by every caller, so each read by any caller
	/// moves the same clock.
	/// </summary>
	public static CSyncTimer g_Instance = new CSyncTimer();

	/// <summary>
	/// The instant up to which elapsed time has already been added to m_SystemTime.
	/// </summary>
	protected DateTime m_EndTime;

	protected DateTime m_BeginTime;

	protected uint m_SystemTime;
}
