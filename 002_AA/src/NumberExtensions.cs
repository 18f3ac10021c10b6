using I2.Loc;
using UnityEngine;

/// <summary>
/// Game-time and money formatting for numbers. A game day is 1800 ticks (the day GameTimeWidgetUI
/// counts with myTick % 1800), which is 30 seconds at CoreManager.ticksPerSecond. The
/// FormatGameTime* methods show a tick count in game days and hours; a negative count shows as 0.
/// </summary>
public static class NumberExtensions
{
	public const int ticksPerGameDay = 1800;
	public const int ticksPerGameHour = ticksPerGameDay / 24;

	// The time unit words in the current language: day, days, hour, hours, d, h.
	static string[] units;

	static NumberExtensions()
	{
		Init();
	}

	/// <summary>
	/// Reads the time unit words for the current language, from the terms "GameTime_Day",
	/// "GameTime_Days", "GameTime_Hour", "GameTime_Hours", "GameTime_DayShort" and
	/// "GameTime_HourShort"; English where no table has them.
	/// </summary>
	public static void Init()
	{
		string[] terms = { "Day", "Days", "Hour", "Hours", "DayShort", "HourShort" };
		string[] english = { "day", "days", "hour", "hours", "d", "h" };
		units = new string[terms.Length];
		for (int i = 0; i < terms.Length; i++)
		{
			string text;
			units[i] = LocalizationManager.TryGetTranslation("GameTime_" + terms[i], out text) ? text : english[i];
		}
	}

	/// <summary>
	/// Days and hours, compact: 21900 ticks gives "12d 4h", under a day "4h".
	/// </summary>
	public static string FormatGameTime(this int ticks)
	{
		int days = Days(ticks), hours = Hours(ticks);
		return days > 0 ? days + units[4] + " " + hours + units[5] : hours + units[5];
	}

	/// <summary>
	/// The largest unit only: "12d", under a day "4h".
	/// </summary>
	public static string FormatGameTimeShort(this int ticks)
	{
		int days = Days(ticks);
		return days > 0 ? days + units[4] : Hours(ticks) + units[5];
	}

	/// <summary>
	/// Days and hours in words, a zero part left out: "12 days 4 hours", "1 day", "0 hours"; then
	/// the suffix.
	/// </summary>
	public static string FormatGameTimeWordy(this int ticks, string suffix = "")
	{
		int days = Days(ticks), hours = Hours(ticks);
		string text = days > 0 ? Count(days, 0) : "";
		if (hours > 0 || days == 0)
		{
			text += (days > 0 ? " " : "") + Count(hours, 2);
		}
		return text + suffix;
	}

	/// <summary>
	/// To the nearest whole day ("12 days", "1 day"); under half a day, to the nearest hour.
	/// </summary>
	public static string FormatGameTimeRoundedWordy(this int ticks)
	{
		ticks = Mathf.Max(ticks, 0);
		int days = (ticks + ticksPerGameDay / 2) / ticksPerGameDay;
		return days > 0 ? Count(days, 0) : Count((ticks + ticksPerGameHour / 2) / ticksPerGameHour, 2);
	}

	static int Days(int ticks)
	{
		return Mathf.Max(ticks, 0) / ticksPerGameDay;
	}

	static int Hours(int ticks)
	{
		return Mathf.Max(ticks, 0) % ticksPerGameDay / ticksPerGameHour;
	}

	// The number and its unit word, singular for exactly 1.
	static string Count(int amount, int unit)
	{
		return amount + " " + units[amount == 1 ? unit : unit + 1];
	}

	public static float secondsPerGameDay { get { return (float)ticksPerGameDay / CoreManager.ticksPerSecond; } }

	/// <summary>
	/// A floor height (in tenths of a world unit) as a world y: 40 gives 4.
	/// </summary>
	public static float ToWorldHeight(this int height)
	{
		return height * 0.1f;
	}

	/// <summary>
	/// A tick count as game days: 2700 ticks is 1.5 days.
	/// </summary>
	public static float ToGameDays(this int ticks)
	{
		return (float)ticks / ticksPerGameDay;
	}

	/// <summary>
	/// A duration in seconds as game days: 15 seconds is half a day.
	/// </summary>
	public static float ToGameDaysFromSeconds(this float seconds)
	{
		return seconds / secondsPerGameDay;
	}

	/// <summary>
	/// How many times per game day something happens that takes the given seconds: 10 seconds per
	/// item is 3 items a day.
	/// </summary>
	public static float ToGameDayRateFromSeconds(this float seconds)
	{
		return secondsPerGameDay / seconds;
	}

	/// <summary>
	/// Cash as the game shows it: a dollar sign and whole units, rounded down ("$1250").
	/// </summary>
	public static string ToCashMoneyDisplay(this float amount)
	{
		return "$" + Mathf.FloorToInt(amount).ToString();
	}
}
