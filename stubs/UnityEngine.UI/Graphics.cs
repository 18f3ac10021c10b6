// Stand-in for UnityEngine.UI's graphics (Graphic, Image, RawImage, Text, effects, masks, canvas scaler, raycaster): state only, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
        public int horizontal => m_Left + m_Right;
        public int vertical => m_Top + m_Bottom;
        public Rect Add(Rect r) => new Rect(r.x - left, r.y - bottom, r.width + horizontal, r.height + vertical);
        public Rect Remove(Rect r) => new Rect(r.x + left, r.y + bottom, r.width - horizontal, r.height - vertical);
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal(); void CalculateLayoutInputVertical();
        float minWidth { get; } float preferredWidth { get; } float flexibleWidth { get; }
        float minHeight { get; } float preferredHeight { get; } float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { void RecalculateClipping(); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMeshModifier { void ModifyMesh(VertexHelper vh); }
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }
    public interface ICanvasElement { void Rebuild(CanvasUpdate executing); Transform transform { get; } void LayoutComplete(); void GraphicUpdateComplete(); bool IsDestroyed(); }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(UIVertex v) => m_Verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) => m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddTriangle(int a, int b, int c) { m_Indices.Add(a); m_Indices.Add(b); m_Indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex v, int i) => v = m_Verts[i];
        public void SetUIVertex(UIVertex v, int i) => m_Verts[i] = v;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in m_Indices) stream.Add(m_Verts[i]); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { foreach (var v in verts) { m_Indices.Add(m_Verts.Count); m_Verts.Add(v); } }
        /// <summary>
        /// Only positions and triangle indices reach the mesh in this stub; Unity's FillMesh also
        /// writes colours, normals, tangents and all four UV channels.
        /// </summary>
        public void FillMesh(Mesh mesh) { var p = new Vector3[m_Verts.Count]; for (int i = 0; i < p.Length; i++) p[i] = m_Verts[i].position; mesh.vertices = p; mesh.triangles = m_Indices.ToArray(); }
        public void Dispose() { }
    }
    public struct UIVertex { public Vector3 position, normal; public Vector4 tangent; public Color32 color; public Vector4 uv0, uv1, uv2, uv3; public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back }; }

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public Vector4 raycastPadding { get; set; }
        public static Material defaultGraphicMaterial { get; } = new Material((Shader)null) { name = "Default UI Material" };
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// Always -1 in this stub; Unity returns the canvas renderer's absolute depth, which is -1
        /// only while the graphic is not drawn.
        /// </summary>
        public int depth => -1;
        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// The dirty setters do nothing here, so nothing is rebuilt; in Unity they queue the
        /// graphic with CanvasUpdateRegistry for a layout or graphic rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void SetNativeSize() { }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;
        // No renderer runs the tween, so a cross-fade lands on its target at once.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var c = canvasRenderer.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            canvasRenderer.SetColor(c);
        }
        /// <summary>
        /// Sets the alpha at once and ignores duration and ignoreTimeScale; Unity tweens the alpha
        /// over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
        /// <summary>
        /// The callbacks are dropped, so they never fire; Unity keeps them and invokes them
        /// whenever the layout or vertices are marked dirty.
        /// </summary>
        public void RegisterDirtyLayoutCallback(Events.UnityAction action) { }
        public void UnregisterDirtyLayoutCallback(Events.UnityAction action) { }
        public void RegisterDirtyVerticesCallback(Events.UnityAction action) { }
        public void UnregisterDirtyVerticesCallback(Events.UnityAction action) { }
        /// <summary>
        /// Only clears the helper; Unity's base Graphic fills it with a coloured quad covering the
        /// rect.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
        protected virtual void UpdateGeometry() { }
        protected virtual void UpdateMaterial() { }
    }

    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
        public bool isMaskingGraphic { get; set; }
        public class CullStateChangedEvent : Events.UnityEvent<bool> { }
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        public CullStateChangedEvent onCullStateChanged { get => m_OnCullStateChanged; set => m_OnCullStateChanged = value; }
        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
        /// <summary>
        /// Returns the base material unchanged; Unity swaps in a stencil material when the graphic
        /// sits under a Mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        public virtual void Cull(Rect clipRect, bool validRect) { }
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type;
        [SerializeField] bool m_PreserveAspect, m_FillCenter = true, m_FillClockwise = true, m_UseSpriteMesh;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f, m_PixelsPerUnitMultiplier = 1f;
        [SerializeField] int m_FillOrigin;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        public bool fillCenter { get => m_FillCenter; set => m_FillCenter = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise { get => m_FillClockwise; set => m_FillClockwise = value; }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
        public bool useSpriteMesh { get => m_UseSpriteMesh; set => m_UseSpriteMesh = value; }
        public float pixelsPerUnitMultiplier { get => m_PixelsPerUnitMultiplier; set => m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); }
        public float alphaHitTestMinimumThreshold { get; set; }
        public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f;
        /// <summary>
        /// Divides by a fixed 100, where Unity divides by the canvas's referencePixelsPerUnit.
        /// </summary>
        public float pixelsPerUnit => overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f * m_PixelsPerUnitMultiplier : 1f;
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
        public override void SetNativeSize()
        {
            if (overrideSprite == null) return;
            var r = overrideSprite.rect;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(r.width / pixelsPerUnit, r.height / pixelsPerUnit);
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
        public override Texture mainTexture => m_Texture;
        public override void SetNativeSize() { if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height); }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_RichText = true, m_BestFit;
        [SerializeField] float m_LineSpacing = 1f;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public bool alignByGeometry { get; set; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// Fixed at 1 in this stub; Unity derives it from the canvas scale factor and the font.
        /// </summary>
        public float pixelsPerUnit => 1f;
        public override Texture mainTexture => null;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => TextMetrics.Width(m_Text, m_FontSize, m_RichText);
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => TextMetrics.Height(m_Text, m_FontSize, m_LineSpacing, horizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform.rect.width : 0f, m_RichText);
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
    }

    // A fixed-advance estimate of text size (no font is rasterised): half an em per character, lines of 1.2 em.
    internal static class TextMetrics
    {
        public static string Strip(string s, bool rich)
        {
            if (!rich || string.IsNullOrEmpty(s)) return s ?? "";
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<') { int j = s.IndexOf('>', i); if (j > i) { i = j; continue; } }
                b.Append(s[i]);
            }
            return b.ToString();
        }
        public static float Width(string s, float size, bool rich)
        {
            float w = 0f;
            foreach (var line in Strip(s, rich).Split('\n')) w = Mathf.Max(w, line.Length * size * 0.5f);
            return w;
        }
        public static int Lines(string s, float size, float wrapWidth, bool rich)
        {
            int n = 0;
            foreach (var line in Strip(s, rich).Split('\n'))
            {
                float w = line.Length * size * 0.5f;
                n += wrapWidth > 0f && w > wrapWidth ? Mathf.CeilToInt(w / wrapWidth) : 1;
            }
            return n;
        }
        public static float Height(string s, float size, float spacing, float wrapWidth, bool rich)
            => string.IsNullOrEmpty(s) ? 0f : Lines(s, size, wrapWidth, rich) * size * 1.2f * spacing;
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public virtual void ModifyMesh(Mesh mesh) { }
        public abstract void ModifyMesh(VertexHelper vh);
    }
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
        public bool useGraphicAlpha { get => m_UseGraphicAlpha; set => m_UseGraphicAlpha = value; }
        /// <summary>
        /// Adds no vertices, so Shadow and Outline draw nothing extra; Unity adds copies of the
        /// vertices offset by effectDistance in effectColor, four copies for Outline.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }
    public class Outline : Shadow { }
    public class PositionAsUV1 : BaseMeshEffect { public override void ModifyMesh(VertexHelper vh) { } }

    public class Mask : UIBehaviour, IMaterialModifier
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; }
        public Graphic graphic => GetComponent<Graphic>();
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        /// <summary>
        /// Hands back the base material; Unity returns a stencil-writing material here.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }
    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding { get; set; }
        public Vector2Int softness { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;
        public Rect canvasRect => rectTransform.rect;
        /// <summary>
        /// Clippables are not tracked, so nothing is ever clipped; Unity registers them and clips
        /// them to the mask's rect.
        /// </summary>
        public void AddClippable(IClippable c) { }
        public void RemoveClippable(IClippable c) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }
        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] float m_MatchWidthOrHeight, m_ScaleFactor = 1f, m_ReferencePixelsPerUnit = 100f;
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
        public Unit physicalUnit { get; set; } = Unit.Points;
        public float fallbackScreenDPI { get; set; } = 96f;
        public float defaultSpriteDPI { get; set; } = 96f;
        public float dynamicPixelsPerUnit { get; set; } = 1f;
        // The scale Unity's scaler gives the canvas for the current Screen size.
        public float scaleFactor
        {
            get
            {
                // Unity's getter returns the stored factor in every mode and applies the computed
                // one to the Canvas itself; ConstantPhysicalSize also gives the stored factor here
                // rather than one based on screen DPI.
                if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize) return m_ScaleFactor;
                float lw = Mathf.Log(Screen.width / m_ReferenceResolution.x, 2), lh = Mathf.Log(Screen.height / m_ReferenceResolution.y, 2);
                return m_ScreenMatchMode switch
                {
                    ScreenMatchMode.Expand => Mathf.Min(Screen.width / m_ReferenceResolution.x, Screen.height / m_ReferenceResolution.y),
                    ScreenMatchMode.Shrink => Mathf.Max(Screen.width / m_ReferenceResolution.x, Screen.height / m_ReferenceResolution.y),
                    _ => Mathf.Pow(2, Mathf.Lerp(lw, lh, m_MatchWidthOrHeight)),
                };
            }
            set => m_ScaleFactor = Mathf.Max(0.01f, value);
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
        public override Camera eventCamera { get { var c = GetComponent<Canvas>(); return c != null && c.renderMode != RenderMode.ScreenSpaceOverlay ? c.worldCamera : null; } }
        // No pointer device, so a raycast finds nothing.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
