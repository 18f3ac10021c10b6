using UnityEngine;

public static class ColorExt {
    /// <summary>
    /// Each channel is scaled by 255 and floored, so r = 0.5 becomes 127, written "7F". Alpha is
    /// dropped.
    /// </summary>
    public static string ToHex(this Color color) {
        return $"{Mathf.FloorToInt(color.r * 255):X2}{Mathf.FloorToInt(color.g * 255):X2}{Mathf.FloorToInt(color.b * 255):X2}";
    }
    
    /// <summary>
    /// The bounds are inclusive per channel and alpha is ignored. col1 must hold the lower bounds
    /// and col2 the upper.
    /// </summary>
    public static bool IsBetween(this Color color, Color col1, Color col2) {
        if (color.r < col1.r || color.r > col2.r) return false;
        if (color.g < col1.g || color.g > col2.g) return false;
        if (color.b < col1.b || color.b > col2.b) return false;
        return true;
    }
}
