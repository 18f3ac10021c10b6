// Stand-in for UnityEngine's geometry structs (Rect, RectInt, Bounds, Ray, Plane, RaycastHit): real formulas.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Implements Unity's geometry value types with their usual formulas. Rect and RectInt keep a
    /// corner plus a signed size, so min and max reorder negative sizes, and Bounds keeps a center
    /// and a half-size. Ray normalizes its direction, and Plane normalizes its normal in its
    /// constructors. RaycastHit and RaycastHit2D only carry values set by the caller.
    /// </summary>
    [Serializable]
    // As Unity writes it: its fields only.
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Rect : IEquatable<Rect>
    {
        float m_XMin, m_YMin, m_Width, m_Height;
        public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public static Rect zero => new Rect(0, 0, 0, 0);
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        public Vector2 center { get => new Vector2(x + width / 2f, y + height / 2f); set { x = value.x - width / 2f; y = value.y - height / 2f; } }
        public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
        public float xMin { get => Mathf.Min(m_XMin, m_XMin + m_Width); set { float o = xMax; m_XMin = value; m_Width = o - m_XMin; } }
        public float yMin { get => Mathf.Min(m_YMin, m_YMin + m_Height); set { float o = yMax; m_YMin = value; m_Height = o - m_YMin; } }
        public float xMax { get => Mathf.Max(m_XMin, m_XMin + m_Width); set => m_Width = value - m_XMin; }
        public float yMax { get => Mathf.Max(m_YMin, m_YMin + m_Height); set => m_Height = value - m_YMin; }
        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
        public bool Contains(Vector3 p) => Contains((Vector2)p);
        public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;
        public static Vector2 NormalizedToPoint(Rect r, Vector2 n) => new Vector2(Mathf.Lerp(r.x, r.xMax, n.x), Mathf.Lerp(r.y, r.yMax, n.y));
        public static Vector2 PointToNormalized(Rect r, Vector2 p) => new Vector2(Mathf.InverseLerp(r.x, r.xMax, p.x), Mathf.InverseLerp(r.y, r.yMax, p.y));
        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
        public bool Equals(Rect o) => x == o.x && y == o.y && width == o.width && height == o.height;
        public override bool Equals(object o) => o is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    [Serializable]
    // As Unity writes it: its fields only.
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct RectInt : IEquatable<RectInt>
    {
        public int x, y, width, height;
        public RectInt(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public RectInt(Vector2Int position, Vector2Int size) : this(position.x, position.y, size.x, size.y) { }
        public int xMin { get => Math.Min(x, x + width); set { int o = xMax; x = value; width = o - x; } }
        public int yMin { get => Math.Min(y, y + height); set { int o = yMax; y = value; height = o - y; } }
        public int xMax { get => Math.Max(x, x + width); set => width = value - x; }
        public int yMax { get => Math.Max(y, y + height); set => height = value - y; }
        public Vector2Int position { get => new Vector2Int(x, y); set { x = value.x; y = value.y; } }
        public Vector2Int size { get => new Vector2Int(width, height); set { width = value.x; height = value.y; } }
        public Vector2Int min => new Vector2Int(xMin, yMin);
        public Vector2Int max => new Vector2Int(xMax, yMax);
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        public bool Contains(Vector2Int p) => p.x >= xMin && p.y >= yMin && p.x < xMax && p.y < yMax;
        public bool Overlaps(RectInt o) => o.xMin < xMax && o.xMax > xMin && o.yMin < yMax && o.yMax > yMin;
        public bool Equals(RectInt o) => x == o.x && y == o.y && width == o.width && height == o.height;
        public override bool Equals(object o) => o is RectInt r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);
        public override string ToString() => $"(x:{x}, y:{y}, width:{width}, height:{height})";
    }

    [Serializable]
    // As Unity writes it: its fields only.
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 m_Center, m_Extents;
        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
        public Vector3 extents { get => m_Extents; set => m_Extents = value; }
        public Vector3 min { get => m_Center - m_Extents; set => SetMinMax(value, max); }
        public Vector3 max { get => m_Center + m_Extents; set => SetMinMax(min, value); }
        public void SetMinMax(Vector3 mn, Vector3 mx) { m_Extents = (mx - mn) * 0.5f; m_Center = mn + m_Extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.center - b.extents); Encapsulate(b.center + b.extents); }
        public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
        public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }
        public bool Contains(Vector3 p) { var a = min; var b = max; return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z; }
        public bool Intersects(Bounds o) { var a = min; var b = max; var c = o.min; var d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
        public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
        public bool IntersectRay(Ray r) => IntersectRay(r, out _);
        public bool IntersectRay(Ray r, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var mn = min; var mx = max;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i];
                if (Mathf.Abs(d) < 1e-9f) { if (o < mn[i] || o > mx[i]) { distance = 0; return false; } continue; }
                float t1 = (mn[i] - o) / d, t2 = (mx[i] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
            }
            distance = tmin < 0 ? tmax : tmin;
            return tmax >= Mathf.Max(tmin, 0f);
        }
        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public bool Equals(Bounds o) => m_Center.Equals(o.m_Center) && m_Extents.Equals(o.m_Extents);
        public override bool Equals(object o) => o is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(m_Center, m_Extents);
        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float d) => m_Origin + m_Direction * d;
        public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
    }

    public struct Plane
    {
        Vector3 m_Normal; float m_Distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
        public Plane(Vector3 a, Vector3 b, Vector3 c) { m_Normal = Vector3.Cross(b - a, c - a).normalized; m_Distance = -Vector3.Dot(m_Normal, a); }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public void SetNormalAndPosition(Vector3 n, Vector3 p) { m_Normal = n.normalized; m_Distance = -Vector3.Dot(m_Normal, p); }
        public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(m_Normal, p) + m_Distance;
        public bool GetSide(Vector3 p) => GetDistanceToPoint(p) > 0f;
        public Vector3 ClosestPointOnPlane(Vector3 p) => p - m_Normal * GetDistanceToPoint(p);
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal), ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Settable here, while in Unity collider is read-only and is filled only by a physics
        /// query.
        /// </summary>
        public Collider collider { get; set; }
        /// <summary>
        /// Always gives the collider's own transform, unlike Unity, which returns the transform of
        /// the collider's attached Rigidbody when there is one. So for a hit on a child collider,
        /// Unity reports the body's object and this stub reports the child.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 textureCoord { get; set; }
        public int triangleIndex { get; set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }
}
