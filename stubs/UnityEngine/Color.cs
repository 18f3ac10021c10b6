// Stand-in for UnityEngine.Color, Color32, Gradient, AnimationCurve: real colour and curve maths.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    // As Unity writes it: its fields only.
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
        public static Color cyan => new Color(0, 1, 1, 1);
        public static Color magenta => new Color(1, 0, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color grey => gray;
        public static Color clear => new Color(0, 0, 0, 0);
        /// <summary>
        /// Any index other than 0, 1 or 2 reads or writes alpha in this stub, so this[7] gives a,
        /// where Unity's Color indexer throws IndexOutOfRangeException for indices outside 0 to 3.
        /// </summary>
        public float this[int i] { get => i == 0 ? r : i == 1 ? g : i == 2 ? b : a; set { if (i == 0) r = value; else if (i == 1) g = value; else if (i == 2) b = value; else a = value; } }
        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;
        public float maxColorComponent => Mathf.Max(Mathf.Max(r, g), b);
        public Color linear => new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a);
        public Color gamma => new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a);
        public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return LerpUnclamped(x, y, t); }
        public static Color LerpUnclamped(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
        public static Color operator *(float d, Color x) => x * d;
        public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d, x.a / d);
        public static bool operator ==(Color x, Color y) => ((Vector4)x - (Vector4)y).sqrMagnitude < 9.99999944E-11f;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
        public static void RGBToHSV(Color c, out float H, out float S, out float V)
        {
            float max = c.maxColorComponent, min = Mathf.Min(Mathf.Min(c.r, c.g), c.b), d = max - min;
            V = max;
            S = max > 0f ? d / max : 0f;
            if (d <= 0f) { H = 0f; return; }
            float h = max == c.r ? (c.g - c.b) / d : max == c.g ? 2f + (c.b - c.r) / d : 4f + (c.r - c.g) / d;
            h /= 6f;
            H = h < 0f ? h + 1f : h;
        }
        public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);
        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            if (S == 0f) return new Color(V, V, V, 1f);
            float h = (H - Mathf.Floor(H)) * 6f;
            int i = (int)Mathf.Floor(h);
            float f = h - i, p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
            Color c = i switch { 0 => new Color(V, t, p), 1 => new Color(q, V, p), 2 => new Color(p, V, t), 3 => new Color(p, q, V), 4 => new Color(t, p, V), _ => new Color(V, p, q) };
            if (!hdr) { c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b); }
            return c;
        }
        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    [Serializable]
    // As Unity writes it: its fields only.
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Color32 : IEquatable<Color32>
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        /// <summary>
        /// As with Color, an index past 2 maps to alpha in this stub, unlike Unity's Color32, which
        /// throws IndexOutOfRangeException for indices outside 0 to 3.
        /// </summary>
        public byte this[int i] { get => i == 0 ? r : i == 1 ? g : i == 2 ? b : a; set { if (i == 0) r = value; else if (i == 1) g = value; else if (i == 2) b = value; else a = value; } }
        static byte B(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static Color32 Lerp(Color32 x, Color32 y, float t) { t = Mathf.Clamp01(t); return LerpUnclamped(x, y, t); }
        public static Color32 LerpUnclamped(Color32 x, Color32 y, float t) => new Color32(
            (byte)(x.r + (y.r - x.r) * t), (byte)(x.g + (y.g - x.g) * t), (byte)(x.b + (y.b - x.b) * t), (byte)(x.a + (y.a - x.a) * t));
        public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color32 c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Named input is limited to the names in the switch and gives the Color constants, so
        /// yellow gives (1, 0.92, 0.016) and green gives (0, 1, 0); Unity's version accepts a
        /// longer list of HTML colour names with their own values, such as green as #008000.
        /// </summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = Color.white;
            if (string.IsNullOrEmpty(s)) return false;
            if (s[0] != '#')
            {
                switch (s.ToLowerInvariant())
                {
                    case "red": color = Color.red; return true; case "green": color = Color.green; return true;
                    case "blue": color = Color.blue; return true; case "white": color = Color.white; return true;
                    case "black": color = Color.black; return true; case "yellow": color = Color.yellow; return true;
                    case "cyan": color = Color.cyan; return true; case "magenta": color = Color.magenta; return true;
                    case "grey": case "gray": color = Color.gray; return true; case "clear": color = Color.clear; return true;
                }
                return false;
            }
            var h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) { var e = ""; foreach (var ch in h) e += new string(ch, 2); h = e; }
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}"; }
        public static string ToHtmlStringRGBA(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }
    }

    [Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    [Serializable] public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }
    public enum GradientMode { Blend, Fixed }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode;
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        public Color Evaluate(float t)
        {
            Color c = Color.white; float alpha = 1f;
            if (colorKeys.Length > 0)
            {
                c = colorKeys[0].color;
                for (int i = 0; i < colorKeys.Length; i++)
                {
                    if (t <= colorKeys[i].time) { if (i > 0 && mode == GradientMode.Blend) c = Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, Mathf.InverseLerp(colorKeys[i - 1].time, colorKeys[i].time, t)); else if (i == 0 || mode == GradientMode.Blend) c = colorKeys[i].color; break; }
                    c = colorKeys[i].color;
                }
            }
            if (alphaKeys.Length > 0)
            {
                alpha = alphaKeys[0].alpha;
                for (int i = 0; i < alphaKeys.Length; i++)
                {
                    if (t <= alphaKeys[i].time) { if (i > 0 && mode == GradientMode.Blend) alpha = Mathf.Lerp(alphaKeys[i - 1].alpha, alphaKeys[i].alpha, Mathf.InverseLerp(alphaKeys[i - 1].time, alphaKeys[i].time, t)); else if (i == 0 || mode == GradientMode.Blend) alpha = alphaKeys[i].alpha; break; }
                    alpha = alphaKeys[i].alpha;
                }
            }
            c.a = alpha;
            return c;
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = inWeight = outWeight = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; inWeight = outWeight = 0; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public WrapMode preWrapMode = WrapMode.ClampForever, postWrapMode = WrapMode.ClampForever;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k)
        {
            var l = new List<Keyframe>(keys); int i = 0;
            while (i < l.Count && l[i].time < k.time) i++;
            if (i < l.Count && l[i].time == k.time) return -1;
            l.Insert(i, k); keys = l.ToArray(); return i;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0, 0, 0), new Keyframe(t1, v1, 0, 0));
        public static AnimationCurve Constant(float t0, float t1, float v) => new AnimationCurve(new Keyframe(t0, v, 0, 0), new Keyframe(t1, v, 0, 0));
        // Cubic Hermite between the keys, as Unity evaluates unweighted curves.
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (keys.Length == 1) return keys[0].value;
            float start = keys[0].time, end = keys[keys.Length - 1].time, len = end - start;
            if (t < start) t = Wrap(t, start, len, preWrapMode);
            else if (t > end) t = Wrap(t, start, len, postWrapMode);
            if (t <= start) return keys[0].value;
            if (t >= end) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < t) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        static float Wrap(float t, float start, float len, WrapMode m)
        {
            if (len <= 0f) return start;
            if (m == WrapMode.Loop) return start + Mathf.Repeat(t - start, len);
            if (m == WrapMode.PingPong) return start + Mathf.PingPong(t - start, len);
            return t;
        }
    }
}
