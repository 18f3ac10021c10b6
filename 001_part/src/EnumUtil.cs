using System;
using System.Collections.Generic;

public static class EnumUtil {
    /// <summary>
    /// Matching is case-insensitive. An unknown name throws.
    /// </summary>
    public static T ParseEnum<T>(string value) {
        return (T) Enum.Parse(typeof(T), value, true);
    }

    public static IEnumerable<T> GetValues<T>() {
        return (T[]) Enum.GetValues(typeof(T));
    }

    public static List<T> GetValueList<T>() {
        return new List<T>((T[]) Enum.GetValues(typeof(T)));
    }

    /// <summary>
    /// Steps through the declared values by index. Wrapping is exact only for a step of 1 or -1:
    /// from the last value +1 gives the first, and any negative index gives the last.
    /// </summary>
    public static T Change<T>(this T val, int change) where T : Enum {
        T[] vals = (T[]) Enum.GetValues(val.GetType());
        int newVal = Array.IndexOf(vals, val) + change;
        if (newVal < 0)
            return vals[vals.Length - 1];
        else if (vals.Length != newVal)
            return vals[newVal];
        else
            return vals[0];
    }
}
