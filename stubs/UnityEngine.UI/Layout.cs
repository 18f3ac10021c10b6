// Stand-in for UnityEngine.UI's auto layout (LayoutElement, layout groups, ContentSizeFitter, LayoutRebuilder): sizes and places children on rebuild.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        [SerializeField] int m_LayoutPriority = 1;
        public virtual bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
        public virtual float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public virtual float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
        public virtual float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public virtual float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
        public virtual float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }
        public virtual float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }
        public virtual int layoutPriority { get => m_LayoutPriority; set => m_LayoutPriority = value; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        protected RectTransform rectTransform => (RectTransform)transform;
        protected List<RectTransform> rectChildren
        {
            get
            {
                var l = new List<RectTransform>();
                foreach (Transform t in transform)
                {
                    if (!t.gameObject.activeInHierarchy && !(t.gameObject.activeSelf && !gameObject.activeInHierarchy)) continue;
                    var ig = t.GetComponent<ILayoutIgnorer>();
                    if (ig == null || !ig.ignoreLayout) l.Add((RectTransform)t);
                }
                return l;
            }
        }
        /// <summary>
        /// Nothing is cached here: the min and preferred sizes below are recomputed from the
        /// children on each read, whereas Unity stores them in CalculateLayoutInputHorizontal and
        /// CalculateLayoutInputVertical.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => Total(0, 0);
        public virtual float preferredWidth => Total(0, 1);
        /// <summary>
        /// Fixed at -1; Unity takes the group's flexible size from its children.
        /// </summary>
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => Total(1, 0);
        public virtual float preferredHeight => Total(1, 1);
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
        protected abstract float Total(int axis, int kind);
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        protected float AlignFraction(int axis) => axis == 0 ? (int)m_ChildAlignment % 3 * 0.5f : (int)m_ChildAlignment / 3 * 0.5f;
        // Places a child by its top-left corner inside this rect (y grows downwards, as Unity's layout does).
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
            var sd = child.sizeDelta; sd[axis] = size; child.sizeDelta = sd;
            var ap = child.anchoredPosition;
            ap[axis] = axis == 0 ? pos + size * child.pivot.x : -pos - size * (1f - child.pivot.y);
            child.anchoredPosition = ap;
        }
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos) => SetChildAlongAxis(child, axis, pos, child.sizeDelta[axis]);
        /// <summary>
        /// Both do nothing, so adding or removing children queues no rebuild; Unity marks the
        /// layout for rebuild.
        /// </summary>
        protected virtual void OnTransformChildrenChanged() { }
        protected void SetDirty() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true, m_ChildScaleWidth, m_ChildScaleHeight, m_ReverseArrangement;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
        public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }
        public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }
        /// <summary>
        /// childScaleWidth and childScaleHeight are stored but never used in sizing, unlike Unity,
        /// which multiplies child sizes by their local scale.
        /// </summary>
        public bool childScaleWidth { get => m_ChildScaleWidth; set => m_ChildScaleWidth = value; }
        public bool childScaleHeight { get => m_ChildScaleHeight; set => m_ChildScaleHeight = value; }
        public bool reverseArrangement { get => m_ReverseArrangement; set => m_ReverseArrangement = value; }
        protected abstract int MainAxis { get; }
        float ChildSize(RectTransform c, int axis, int kind)
        {
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            if (!control) return c.sizeDelta[axis];
            return kind == 0 ? LayoutUtility.GetMinSize(c, axis) : LayoutUtility.GetPreferredSize(c, axis);
        }
        protected override float Total(int axis, int kind)
        {
            var ch = rectChildren;
            float pad = axis == 0 ? padding.horizontal : padding.vertical, t = 0f;
            foreach (var c in ch) t = axis == MainAxis ? t + ChildSize(c, axis, kind) : Mathf.Max(t, ChildSize(c, axis, kind));
            if (axis == MainAxis && ch.Count > 1) t += m_Spacing * (ch.Count - 1);
            return t + pad;
        }
        void Layout(int axis)
        {
            var ch = rectChildren;
            if (m_ReverseArrangement) ch.Reverse();
            var size = rectTransform.rect.size[axis];
            float start = axis == 0 ? padding.left : padding.top, inner = size - (axis == 0 ? padding.horizontal : padding.vertical);
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight, expand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            if (axis == MainAxis)
            {
                float total = Total(axis, 1) - (axis == 0 ? padding.horizontal : padding.vertical), extra = Mathf.Max(0f, inner - total);
                float flexSum = 0f;
                foreach (var c in ch) flexSum += expand ? Mathf.Max(1f, LayoutUtility.GetFlexibleSize(c, axis)) : Mathf.Max(0f, LayoutUtility.GetFlexibleSize(c, axis));
                float pos = start + (flexSum > 0f && control ? 0f : extra * AlignFraction(axis));
                foreach (var c in ch)
                {
                    float s = ChildSize(c, axis, 1);
                    if (control && flexSum > 0f) s += extra * (expand ? Mathf.Max(1f, LayoutUtility.GetFlexibleSize(c, axis)) : Mathf.Max(0f, LayoutUtility.GetFlexibleSize(c, axis))) / flexSum;
                    SetChildAlongAxis(c, axis, pos, s);
                    pos += s + m_Spacing;
                }
            }
            else
                foreach (var c in ch)
                {
                    float s = ChildSize(c, axis, 1);
                    if (control && (expand || LayoutUtility.GetFlexibleSize(c, axis) > 0f)) s = Mathf.Max(s, inner);
                    else s = Mathf.Min(s, Mathf.Max(inner, s));
                    SetChildAlongAxis(c, axis, start + (inner - s) * AlignFraction(axis), s);
                }
        }
        public override void SetLayoutHorizontal() => Layout(0);
        public override void SetLayoutVertical() => Layout(1);
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis => 0; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis => 1; }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] Corner m_StartCorner;
        [SerializeField] Axis m_StartAxis;
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;
        public Corner startCorner { get => m_StartCorner; set => m_StartCorner = value; }
        public Axis startAxis { get => m_StartAxis; set => m_StartAxis = value; }
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }
        int Columns(int n)
        {
            if (m_Constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
            if (m_Constraint == Constraint.FixedRowCount) return Mathf.Max(1, Mathf.CeilToInt(n / (float)m_ConstraintCount));
            float w = rectTransform.rect.width - padding.horizontal + m_Spacing.x;
            return Mathf.Max(1, Mathf.FloorToInt(w / (m_CellSize.x + m_Spacing.x) + 0.001f));
        }
        protected override float Total(int axis, int kind)
        {
            int n = rectChildren.Count;
            if (axis == 0)
            {
                int cols = m_Constraint == Constraint.Flexible ? (kind == 0 ? 1 : Mathf.CeilToInt(Mathf.Sqrt(n))) : Columns(n);
                return padding.horizontal + (m_CellSize.x + m_Spacing.x) * cols - m_Spacing.x;
            }
            int rows = Mathf.CeilToInt(n / (float)Mathf.Max(1, Mathf.Min(n, Columns(n))));
            return padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
        }
        void Layout(int axis)
        {
            var ch = rectChildren;
            int cols = Mathf.Min(Mathf.Max(1, ch.Count), Columns(ch.Count));
            int rows = Mathf.CeilToInt(ch.Count / (float)cols);
            if (m_StartAxis == Axis.Vertical && m_Constraint == Constraint.FixedRowCount) { rows = m_ConstraintCount; cols = Mathf.CeilToInt(ch.Count / (float)rows); }
            // childAlignment is ignored, so the grid always starts at the top-left padding corner;
            // Unity offsets the whole grid by the alignment.
            for (int i = 0; i < ch.Count; i++)
            {
                int x = m_StartAxis == Axis.Horizontal ? i % cols : i / rows, y = m_StartAxis == Axis.Horizontal ? i / cols : i % rows;
                if (m_StartCorner == Corner.UpperRight || m_StartCorner == Corner.LowerRight) x = cols - 1 - x;
                if (m_StartCorner == Corner.LowerLeft || m_StartCorner == Corner.LowerRight) y = rows - 1 - y;
                if (axis == 0) SetChildAlongAxis(ch[i], 0, padding.left + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                else SetChildAlongAxis(ch[i], 1, padding.top + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
            }
        }
        public override void SetLayoutHorizontal() => Layout(0);
        public override void SetLayoutVertical() => Layout(1);
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        [SerializeField] FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
        void Fit(int axis)
        {
            var mode = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (mode == FitMode.Unconstrained) return;
            var rt = (RectTransform)transform;
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis));
        }
        public virtual void SetLayoutHorizontal() => Fit(0);
        public virtual void SetLayoutVertical() => Fit(1);
    }

    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
        /// <summary>
        /// Only HeightControlsWidth and WidthControlsHeight act here; FitInParent and
        /// EnvelopeParent leave the rect alone, while Unity sizes it from the parent rect.
        /// </summary>
        public virtual void SetLayoutHorizontal() { var rt = (RectTransform)transform; if (aspectMode == AspectMode.HeightControlsWidth) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * aspectRatio); }
        public virtual void SetLayoutVertical() { var rt = (RectTransform)transform; if (aspectMode == AspectMode.WidthControlsHeight) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / aspectRatio); }
    }

    public static class LayoutUtility
    {
        // The winning value among a rect's enabled layout elements: highest priority, then the largest value >= 0.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0f;
            float best = defaultValue; int prio = int.MinValue;
            foreach (var c in rect.GetComponents<ILayoutElement>())
            {
                // A disabled component on an inactive object is still counted; Unity skips every
                // component that is not active and enabled.
                if (c is Behaviour b && !b.isActiveAndEnabled && rect.gameObject.activeInHierarchy) continue;
                float v = property(c);
                if (v < 0f) continue;
                if (c.layoutPriority > prio) { prio = c.layoutPriority; best = v; }
                else if (c.layoutPriority == prio && v > best) best = v;
            }
            return best;
        }
        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        public static float GetMinWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.minWidth, 0f);
        public static float GetMinHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.minHeight, 0f);
        public static float GetPreferredWidth(RectTransform rect) => Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        public static float GetPreferredHeight(RectTransform rect) => Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        public static float GetFlexibleWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleWidth, 0f);
        public static float GetFlexibleHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleHeight, 0f);
    }

    public class LayoutRebuilder
    {
        // Sizes self-fitting rects and places the children of layout groups, outer first, horizontal then vertical.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Pass(layoutRoot, 0);
            Pass(layoutRoot, 1);
        }
        static void Pass(RectTransform rt, int axis)
        {
            // No CalculateLayoutInput pass runs before these calls, as Unity's rebuild does
            // bottom-up; sizes in this stub are computed on read instead.
            foreach (var c in rt.GetComponents<ILayoutController>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (c is ILayoutSelfController) { if (axis == 0) c.SetLayoutHorizontal(); else c.SetLayoutVertical(); }
            }
            foreach (var c in rt.GetComponents<ILayoutController>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (!(c is ILayoutSelfController)) { if (axis == 0) c.SetLayoutHorizontal(); else c.SetLayoutVertical(); }
            }
            foreach (Transform child in rt) if (child.gameObject.activeSelf) Pass((RectTransform)child, axis);
        }
        /// <summary>
        /// Does nothing; Unity queues the rect's layout root for rebuild at the next canvas update.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public static class CanvasUpdateRegistry
    {
        /// <summary>
        /// Registrations are discarded and both queries always report false; Unity queues elements
        /// for the next canvas update.
        /// </summary>
        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { }
        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { }
        public static bool IsRebuildingLayout() => false;
        public static bool IsRebuildingGraphics() => false;
    }
}
