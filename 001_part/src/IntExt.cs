using System;
using UnityEngine;

public static class IntExt {
    public static void Swap(ref int val1, ref int val2) {
        int temp = val1;
        val1 = val2;
        val2 = temp;
    }

    /// <summary>
    /// Examples: 60 gives "60 sec", 61 gives "1m 1s", 3660 gives "1h 1m", 90000 gives "1d 1h". The
    /// hour band drops seconds and the day band drops minutes.
    /// </summary>
    public static string FormatTimeLeft(this int secondsLeft) {
        if (secondsLeft <= 60) {
            return secondsLeft + " sec";
        }

        if (secondsLeft < 60 * 60) {
            var mins = Mathf.FloorToInt(secondsLeft / 60);
            return mins + "m" + (secondsLeft%60 > 0 ? " " + (secondsLeft % 60) + "s" : "");
        }

        if (secondsLeft < 60*60*24) {
            var mins = Mathf.FloorToInt(secondsLeft / 60) % 60;
            var hours = Mathf.FloorToInt(secondsLeft / 60 / 60);
            return hours + "h" + (mins > 0 ? " " + mins + "m" : "");
        } else {
            var hours = Mathf.FloorToInt(secondsLeft / 60 / 60) % 24;
            var days = Mathf.FloorToInt(secondsLeft / 60 / 60 / 24);
            return days + "d" + (hours > 0 ? " " + hours + "h" : "");
        }
    }

    /// <summary>
    /// Same bands without spaces and without days: 125 gives "2m5s", 90000 gives "25h".
    /// </summary>
    public static string FormatTimeLeftShort(this int secondsLeft) {
        if (secondsLeft <= 60) {
            return secondsLeft + "s";
        }

        if (secondsLeft < 60 * 60) {
            var mins = Mathf.FloorToInt(secondsLeft / 60);
            return mins + "m" + (secondsLeft%60 > 0 ? secondsLeft % 60 + "s" : "");
        } else {
            var mins = Mathf.FloorToInt(secondsLeft / 60) % 60;
            var hours = Mathf.FloorToInt(secondsLeft / 60 / 60);
            return hours + "h" + (mins > 0 ? mins + "m" : "");
        }
    }
    
    /// <summary>
    /// A single truncated unit: 180 gives "180s", 181 gives "3m", 10800 gives "3h".
    /// </summary>
    public static string FormatTimeLeftOneUnit(this int secondsLeft) {
        if (secondsLeft <= 60*3) {
            return secondsLeft + "s";
        }
 
        if (secondsLeft < 60 * 60 * 3) {
            var mins = Mathf.FloorToInt(secondsLeft / 60);
            return mins + "m";
        } else {
            var hours = Mathf.FloorToInt(secondsLeft / 60 / 60);
            return hours + "h";
        }
    }

    /// <summary>
    /// Unit words are always plural, and a zero remainder leaves a trailing space: 120 gives "2
    /// minutes ".
    /// </summary>
    public static string FormatTimeFull(this int seconds) {
        if (seconds <= 60) {
            return seconds + " seconds";
        }

        if (seconds < 60 * 60) {
            var mins = Mathf.FloorToInt(seconds / 60);
            return mins + " minutes " + (seconds%60 > 0 ? (seconds % 60) + " seconds" : "");
        } else {
            var mins = Mathf.FloorToInt(seconds / 60) % 60;
            var hours = Mathf.FloorToInt(seconds / 60 / 60);
            return hours + " hours " + (mins > 0 ? mins + " minutes" : "");
        }
    }

    /// <summary>
    /// Seconds are padded to two digits and minutes are not capped: 61 gives "1:01", 3700 gives
    /// "61:40". Up to 60 it shows bare seconds.
    /// </summary>
    public static string FormatTimer(this int secondsLeft) {
        if (secondsLeft <= 60) {
            return secondsLeft.ToString();
        }

        var mins = Mathf.FloorToInt(secondsLeft / 60);
        var secs = secondsLeft % 60;

        return mins + ":" + (secs < 10 ? "0" : "") + secs;
    }
    
    #region Double
    
    /// <summary>
    /// Largest unit only, floored, singular for exactly 1: 59.9 gives "59 seconds", 90 gives "1
    /// minute". Values are cast to float first.
    /// </summary>
    public static string FormatTimeSingle(this double seconds) {
        if (seconds <= 60) {
            var secs = Mathf.FloorToInt((float) seconds);
            return secs + " second" + (secs != 1 ? "s" : "");
        }

        if (seconds < 60 * 60) {
            var mins = Mathf.FloorToInt((float) seconds / 60);
            return mins + " minute" + (mins != 1 ? "s" : "");
        }

        if (seconds < 60 * 60 * 24) {
            var hours = Mathf.FloorToInt((float) seconds / 60 / 60);
            return hours + " hour" + (hours != 1 ? "s" : "");
        } else {
            var days = Mathf.FloorToInt((float) seconds / 60 / 60 / 24);
            return days + " day" + (days != 1 ? "s" : "");
        }
    }
    #endregion
}
