// Stand-in for UnityEngine.Time and Random: fixed 1/60 s frames (runs repeat exactly) and Unity's seedable xorshift128.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.s.inFixedStep ? Engine.s.fixedDeltaTime : Engine.s.deltaTime;
        public static float unscaledDeltaTime => Engine.s.unscaledDeltaTime;
        /// <summary>
        /// This returns the plain frame delta with no smoothing, unlike Unity, which smooths it
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime => Engine.s.deltaTime;
        public static float time => Engine.s.time;
        public static double timeAsDouble => Engine.s.time;
        public static float unscaledTime => Engine.s.unscaledTime;
        public static double unscaledTimeAsDouble => Engine.s.unscaledTime;
        /// <summary>
        /// This follows the stepped unscaled clock rather than wall-clock time as Unity does, so it
        /// advances only as frames are stepped.
        /// </summary>
        public static float realtimeSinceStartup => Engine.s.unscaledTime;
        public static double realtimeSinceStartupAsDouble => Engine.s.unscaledTime;
        /// <summary>
        /// This is the total game time, never reset when a scene loads, whereas Unity measures it
        /// from the last scene load.
        /// </summary>
        public static float timeSinceLevelLoad => Engine.s.time;
        public static float fixedTime => Engine.s.fixedTime;
        public static float fixedUnscaledTime => Engine.s.fixedTime;
        public static float fixedDeltaTime { get => Engine.s.fixedDeltaTime; set => Engine.s.fixedDeltaTime = value; }
        public static float maximumDeltaTime { get => Engine.s.maximumDeltaTime; set => Engine.s.maximumDeltaTime = value; }
        public static float timeScale { get => Engine.s.timeScale; set => Engine.s.timeScale = Mathf.Max(0f, value); }
        public static int frameCount => Engine.s.frameCount;
        public static bool inFixedTimeStep => Engine.s.inFixedStep;
        public static float captureDeltaTime { get; set; }
        public static int captureFramerate { get; set; }
    }

    public static class Random
    {
        [Serializable]
        public struct State { [SerializeField] internal uint s0, s1, s2, s3; }

        public static void InitState(int seed)
        {
            var e = Engine.s;
            e.rx = (uint)seed;
            e.ry = e.rx * 1812433253u + 1u;
            e.rz = e.ry * 1812433253u + 1u;
            e.rw = e.rz * 1812433253u + 1u;
        }
        public static State state
        {
            get => new State { s0 = Engine.s.rx, s1 = Engine.s.ry, s2 = Engine.s.rz, s3 = Engine.s.rw };
            set { Engine.s.rx = value.s0; Engine.s.ry = value.s1; Engine.s.rz = value.s2; Engine.s.rw = value.s3; }
        }
        static uint Next()
        {
            var e = Engine.s;
            uint t = e.rx ^ (e.rx << 11);
            e.rx = e.ry; e.ry = e.rz; e.rz = e.rw;
            e.rw = e.rw ^ (e.rw >> 19) ^ t ^ (t >> 8);
            return e.rw;
        }
        public static float value => (Next() & 0x7FFFFF) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return min - (int)(Next() % (uint)(min - max));
            return min + (int)(Next() % (uint)(max - min));
        }
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 onUnitSphere
        {
            get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Quaternion rotation => rotationUniform;
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = value, u2 = Range(0f, Mathf.PI * 2f), u3 = Range(0f, Mathf.PI * 2f);
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f);
        public static Color ColorHSV(float hMin, float hMax, float sMin = 0f, float sMax = 1f, float vMin = 0f, float vMax = 1f)
        {
            var c = Color.HSVToRGB(Range(hMin, hMax), Range(sMin, sMax), Range(vMin, vMax), true);
            c.a = 1f;
            return c;
        }
    }
}
