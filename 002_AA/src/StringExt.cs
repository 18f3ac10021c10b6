using System;
using System.Globalization;
using System.IO;
using System.Linq;
using I2.Loc;

/// <summary>
/// String helpers for game text: formatting, translation terms, file names and display forms.
/// </summary>
public static class StringExt
{
    public static string FormatString(this string format, params object[] args)
    {
        return string.Format(CoreManager.instance != null ? CoreManager.instance.cultureInfo : System.Globalization.CultureInfo.InvariantCulture, format, args);
    }

    public static string Format(this string format, params object[] args)
    {
        return format.FormatString(args);
    }

    /// <summary>The term named by the format and arguments, translated: "Challenge_Grade_{0}".Loc(1).</summary>
    public static string Loc(this string termFormat, params object[] args)
    {
        return LocalizationManager.GetTranslation(args.Length > 0 ? termFormat.FormatString(args) : termFormat);
    }

    /// <summary>Puts value where the text has its "{0}".</summary>
    public static string Replace0(this string text, string value)
    {
        return text.Replace("{0}", value);
    }

    /// <summary>Translation tables keep line breaks as the two characters "\n"; this makes them real.</summary>
    public static string ParseGameText(this string text)
    {
        return text.Replace("\\n", "\n");
    }

    /// <summary>Drops the characters a file name can't hold.</summary>
    public static string ToFilename(this string text)
    {
        var invalid = Path.GetInvalidFileNameChars();
        return new string(text.Where(c => !invalid.Contains(c)).ToArray()).Trim();
    }

    public static string ToHotkey(this string keyName)
    {
        return "<b>" + keyName + "</b>";
    }

    /// <summary>A natural resource's name as tooltips highlight it, like a hotkey.</summary>
    public static string ToNaturalResource(this string resourceName)
    {
        return "<b>" + resourceName + "</b>";
    }

    public static string ToFirstUpper(this string text)
    {
        return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    /// <summary>
    /// A frontier id is the UTC day it starts, "2024-05-01"; it runs frontierDays from then. An id
    /// that isn't a date counts as long ended.
    /// </summary>
    const int frontierDays = 14;

    public static DateTime ToFrontierEndDateTime(this string frontierId)
    {
        return DateTime.TryParseExact(frontierId, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime start) ? start.AddDays(frontierDays) : DateTime.MinValue;
    }

    public static bool IsActiveFrontier(this string frontierId)
    {
        DateTime end = frontierId.ToFrontierEndDateTime();
        return DateTime.UtcNow < end && DateTime.UtcNow >= end.AddDays(-frontierDays);
    }

    /// <summary>The start day in the game's culture, "1 May 2024"; an id that isn't a date shows as it is.</summary>
    public static string ToFrontierTitle(this string frontierId)
    {
        DateTime end = frontierId.ToFrontierEndDateTime();
        return end == DateTime.MinValue ? frontierId : "{0:d MMMM yyyy}".FormatString(end.AddDays(-frontierDays));
    }

    /// <summary>The leaderboard's map id, kept apart from the numeric scenario and Workshop ids.</summary>
    public static string ToFrontierRankingsId(this string frontierId)
    {
        return "frontier_" + frontierId;
    }
}
