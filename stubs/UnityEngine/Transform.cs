// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        public bool hasChanged { get; set; }

        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localPosition = p; localRotation = r; }
        public void GetPositionAndRotation(out Vector3 p, out Quaternion r) { p = position; r = rotation; }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from the list, whereas Unity
        /// throws a UnityException for a child index that is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || m_Destroyed) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: the new parent is a child of this transform"); return; }
            var go = m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                if (go.m_IsAsset != p.m_GameObject.m_IsAsset || go.m_Scene != p.m_GameObject.m_Scene)
                    foreach (var g in Engine.Subtree(go, true)) Engine.Adopt(g, p.m_GameObject);
            }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            hasChanged = true;
            bool now = go.activeInHierarchy;
            if (was != now) Engine.Propagate(go, now);
        }
        public void DetachChildren() { foreach (var c in new List<Transform>(m_Children)) c.SetParent(null, true); }
        public int GetSiblingIndex() => m_Parent == null ? Engine.RootIndex(this) : m_Parent.m_Children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its order here, whereas Unity reorders root objects within their
            // scene.
            if (m_Parent == null) return;
            var l = m_Parent.m_Children;
            l.Remove(this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform hit = null;
                foreach (var c in t.m_Children) if (c.name == part) { hit = c; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo != null ? relativeTo.TransformDirection(t) : t;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = rotation * (Quaternion.Inverse(rotation) * q * rotation);
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        // Where the anchors put the pivot in the parent's space; anchoredPosition is measured from it.
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform)) return Vector2.zero;
                var pr = ParentRect;
                var a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                return pr.position + Vector2.Scale(pr.size, a);
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorReference;
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z); }
        }
        public Rect rect
        {
            get
            {
                var size = m_SizeDelta;
                if (m_Parent is RectTransform) size += Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var s = m_SizeDelta;
            s[i] = size - (m_Parent is RectTransform ? ParentRect.size[i] * (m_AnchorMax[i] - m_AnchorMin[i]) : 0f);
            m_SizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            var amin = m_AnchorMin; amin[axis] = anchor; m_AnchorMin = amin;
            var amax = m_AnchorMax; amax[axis] = anchor; m_AnchorMax = amax;
            var sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
            var ap = anchoredPosition;
            ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = ap;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            var m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
        }
        /// <summary>
        /// This has an empty body because rect and anchoredPosition are computed afresh on every
        /// read, whereas Unity uses this call to force its cached layout values to be recalculated.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
