// Stand-in for TextMeshPro (TMPro): text components, input field and dropdown keeping their state; sizes are estimates, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224, Converted = 65535,
    }
    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }
    public enum VerticalAlignmentOptions { Top = 256, Middle = 512, Bottom = 1024, Baseline = 2048, Geometry = 4096, Capline = 8192 }
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public enum TextWrappingModes { NoWrap, Normal, PreserveWhitespace, PreserveWhitespaceNoWrap }
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public class TMP_Asset : ScriptableObject { public int hashCode; public Material material; }
    public class TMP_FontAsset : TMP_Asset
    {
        public UnityEngine.TextCore.FaceInfo faceInfo { get; set; } = new UnityEngine.TextCore.FaceInfo { pointSize = 90, scale = 1f, lineHeight = 108f, ascentLine = 85f, descentLine = -21f };
        public List<TMP_FontAsset> fallbackFontAssetTable { get; set; } = new List<TMP_FontAsset>();
        /// <summary>
        /// Every character counts as present in this stub, so this method and both HasCharacters
        /// overloads report true and list nothing missing; TextMeshPro checks the font's character
        /// table and fallbacks and returns false for characters it cannot find.
        /// </summary>
        public bool HasCharacter(char c, bool searchFallbacks = false, bool tryAddCharacter = false) => true;
        public bool HasCharacters(string text) => true;
        public bool HasCharacters(string text, out List<char> missing) { missing = new List<char>(); return true; }
        /// <summary>
        /// This stub only copies the font's name into an empty asset, while TextMeshPro's
        /// CreateFontAsset builds a working font asset with an atlas texture and material from the
        /// font.
        /// </summary>
        public static TMP_FontAsset CreateFontAsset(Font font) => new TMP_FontAsset { name = font != null ? font.name : "" };
    }
    public class TMP_SpriteAsset : TMP_Asset { }
    public class TMP_StyleSheet : ScriptableObject { }
    public class TMP_Settings : ScriptableObject
    {
        public static TMP_FontAsset defaultFontAsset { get; set; }
        public static TMP_SpriteAsset defaultSpriteAsset { get; set; }
    }

    public struct TMP_CharacterInfo
    {
        public char character; public int index, lineNumber, pageNumber; public bool isVisible;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight; public float pointSize; public Color32 color;
    }
    public struct TMP_LineInfo { public int characterCount, visibleCharacterCount, firstCharacterIndex, lastCharacterIndex; public float width, lineHeight; }
    public struct TMP_WordInfo { public int firstCharacterIndex, lastCharacterIndex, characterCount; }
    public struct TMP_LinkInfo { public int linkIdFirstCharacterIndex, linkIdLength, linkTextfirstCharacterIndex, linkTextLength; public string linkID; public string GetLinkID() => linkID; }
    public struct TMP_MeshInfo { public Mesh mesh; public Vector3[] vertices; public Color32[] colors32; public int vertexCount; }
    // Character and line counts of the shown text (tags removed); positions are the fixed-advance estimate.
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount, spriteCount, spaceCount, wordCount, linkCount, lineCount, pageCount = 1, materialCount = 1;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];
        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text t) { textComponent = t; }
        /// <summary>
        /// This stub does nothing here, while TextMeshPro clears the vertex data held in the mesh
        /// info.
        /// </summary>
        public void ClearMeshInfo(bool updateMesh) { }
    }

    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f, m_fontSizeMin = 18f, m_fontSizeMax = 72f, m_characterSpacing, m_wordSpacing, m_lineSpacing, m_paragraphSpacing;
        [SerializeField] protected FontStyles m_fontStyle;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true, m_isRichText = true, m_enableAutoSizing, m_parseCtrlCharacters = true, m_isRightToLeft;
        [SerializeField] protected TextOverflowModes m_overflowMode;
        [SerializeField] protected int m_maxVisibleCharacters = 99999, m_maxVisibleWords = 99999, m_maxVisibleLines = 99999, m_firstVisibleCharacter, m_pageToDisplay = 1;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected Color32 m_faceColor = new Color32(255, 255, 255, 255), m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;
        [NonSerialized] TMP_TextInfo m_textInfo;

        public virtual string text { get => m_text; set { m_text = value ?? ""; havePropertiesChanged = true; } }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial ??= new Material((Shader)null) { name = "TMP Material" }; set => m_sharedMaterial = value; }
        public virtual Material fontMaterial { get => fontSharedMaterial; set => fontSharedMaterial = value; }
        public virtual Material[] fontSharedMaterials { get => new[] { fontSharedMaterial }; set { if (value.Length > 0) fontSharedMaterial = value[0]; } }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public FontWeight fontWeight { get; set; } = FontWeight.Regular;
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public HorizontalAlignmentOptions horizontalAlignment { get => (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF); set => m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value); }
        public VerticalAlignmentOptions verticalAlignment { get => (VerticalAlignmentOptions)((int)m_textAlignment & 0xFF00); set => m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF) | (int)value); }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        /// <summary>
        /// Reading back gives only Normal or NoWrap, so a stored PreserveWhitespace or
        /// PreserveWhitespaceNoWrap is lost; TextMeshPro keeps the mode that was set.
        /// </summary>
        public TextWrappingModes textWrappingMode { get => m_enableWordWrapping ? TextWrappingModes.Normal : TextWrappingModes.NoWrap; set => m_enableWordWrapping = value == TextWrappingModes.Normal || value == TextWrappingModes.PreserveWhitespace; }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }
        public bool parseCtrlCharacters { get => m_parseCtrlCharacters; set => m_parseCtrlCharacters = value; }
        public bool isRightToLeftText { get => m_isRightToLeft; set => m_isRightToLeft = value; }
        public TextOverflowModes overflowMode { get => m_overflowMode; set => m_overflowMode = value; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
        public int maxVisibleWords { get => m_maxVisibleWords; set => m_maxVisibleWords = value; }
        public int maxVisibleLines { get => m_maxVisibleLines; set => m_maxVisibleLines = value; }
        public int firstVisibleCharacter { get => m_firstVisibleCharacter; set => m_firstVisibleCharacter = value; }
        public int pageToDisplay { get => m_pageToDisplay; set => m_pageToDisplay = value; }
        public float characterSpacing { get => m_characterSpacing; set => m_characterSpacing = value; }
        public float wordSpacing { get => m_wordSpacing; set => m_wordSpacing = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public float paragraphSpacing { get => m_paragraphSpacing; set => m_paragraphSpacing = value; }
        public Vector4 margin { get => m_margin; set => m_margin = value; }
        public Color32 faceColor { get => m_faceColor; set => m_faceColor = value; }
        public Color32 outlineColor { get => m_outlineColor; set => m_outlineColor = value; }
        public float outlineWidth { get => m_outlineWidth; set => m_outlineWidth = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public bool havePropertiesChanged { get; set; }
        public bool autoSizeTextContainer { get; set; }
        public bool isUsingBold => (m_fontStyle & FontStyles.Bold) != 0;
        public bool extraPadding { get; set; }
        public bool raycastTargetText { get => raycastTarget; set => raycastTarget = value; }
        public TMP_SpriteAsset spriteAsset { get; set; }
        public TMP_StyleSheet styleSheet { get; set; }
        public bool isVolumetricText => false;
        public Mesh mesh { get; } = new Mesh();
        public float flexibleWidth => -1f;
        public float flexibleHeight => -1f;
        public float minWidth => 0f;
        public float minHeight => 0f;
        public int layoutPriority => 0;
        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }

        float Wrap => m_enableWordWrapping ? rectTransform.rect.width - m_margin.x - m_margin.z : 0f;
        public string GetParsedText() => TextMetrics.Strip(m_text, m_isRichText);
        public float preferredWidth => TextMetrics.Width(m_text, m_fontSize, m_isRichText) + m_margin.x + m_margin.z;
        public float preferredHeight => TextMetrics.Height(m_text, m_fontSize, 1f + m_lineSpacing / 100f, Wrap, m_isRichText) + m_margin.y + m_margin.w;
        public float renderedWidth => Mathf.Min(preferredWidth, rectTransform.rect.width);
        public float renderedHeight => Mathf.Min(preferredHeight, rectTransform.rect.height);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(renderedWidth, renderedHeight));
        public Bounds textBounds => bounds;
        public bool isTextOverflowing => preferredHeight > rectTransform.rect.height;
        public bool isTextTruncated => m_overflowMode == TextOverflowModes.Truncate && isTextOverflowing;
        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetPreferredValues(float width, float height) => new Vector2(preferredWidth, TextMetrics.Height(m_text, m_fontSize, 1f + m_lineSpacing / 100f, m_enableWordWrapping ? width : 0f, m_isRichText));
        public Vector2 GetPreferredValues(string text) => new Vector2(TextMetrics.Width(text, m_fontSize, m_isRichText), TextMetrics.Height(text, m_fontSize, 1f + m_lineSpacing / 100f, 0f, m_isRichText));
        public Vector2 GetPreferredValues(string text, float width, float height) => new Vector2(TextMetrics.Width(text, m_fontSize, m_isRichText), TextMetrics.Height(text, m_fontSize, 1f + m_lineSpacing / 100f, m_enableWordWrapping ? width : 0f, m_isRichText));
        public Vector2 GetRenderedValues() => new Vector2(renderedWidth, renderedHeight);
        /// <summary>
        /// The onlyVisibleCharacters flag is ignored in this stub, unlike TextMeshPro, which can
        /// measure either the visible characters only or all of them.
        /// </summary>
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) => GetRenderedValues();

        public TMP_TextInfo textInfo { get { if (m_textInfo == null || havePropertiesChanged) ForceMeshUpdate(); return m_textInfo; } }
        /// <summary>
        /// TextMeshPro lays out glyphs using font metrics, but this stub gives every character the
        /// same advance of half the font size and every line a height of 1.2 times the font size,
        /// so a 36-point "ab" gives x = 0 and 18 with width 36. The stub fills no mesh and no link
        /// or word arrays, and it ignores both arguments.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var s = GetParsedText();
            var ti = new TMP_TextInfo(this) { characterCount = s.Length, characterInfo = new TMP_CharacterInfo[s.Length] };
            float adv = m_fontSize * 0.5f, wrap = Wrap, x = 0f; int line = 0, words = 0; bool inWord = false;
            var lines = new List<TMP_LineInfo> { new TMP_LineInfo() };
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\n' || (wrap > 0f && x + adv > wrap && x > 0f)) { line++; x = 0f; lines.Add(new TMP_LineInfo { firstCharacterIndex = i }); }
                var li = lines[line]; li.characterCount++; li.lastCharacterIndex = i; li.width = x + adv; li.lineHeight = m_fontSize * 1.2f;
                bool vis = !char.IsWhiteSpace(c);
                if (vis) li.visibleCharacterCount++;
                lines[line] = li;
                if (char.IsWhiteSpace(c)) { ti.spaceCount++; inWord = false; } else if (!inWord) { inWord = true; words++; }
                float y = -line * m_fontSize * 1.2f;
                ti.characterInfo[i] = new TMP_CharacterInfo
                {
                    character = c, index = i, lineNumber = line, isVisible = vis, pointSize = m_fontSize, color = m_Color,
                    bottomLeft = new Vector3(x, y - m_fontSize), topLeft = new Vector3(x, y), topRight = new Vector3(x + adv, y), bottomRight = new Vector3(x + adv, y - m_fontSize),
                };
                if (c != '\n') x += adv;
            }
            ti.lineCount = s.Length == 0 ? 0 : lines.Count;
            ti.lineInfo = lines.ToArray();
            ti.wordCount = words;
            m_textInfo = ti;
            havePropertiesChanged = false;
        }
        /// <summary>
        /// The stub does nothing in either overload, whereas TextMeshPro pushes the modified vertex
        /// data to the mesh.
        /// </summary>
        public void UpdateVertexData() { }
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public void UpdateMeshPadding() { }
        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(string format, float arg0) => text = Format(format, arg0);
        public void SetText(string format, float arg0, float arg1) => text = Format(format, arg0, arg1);
        public void SetText(string format, float arg0, float arg1, float arg2) => text = Format(format, arg0, arg1, arg2);
        public void SetText(System.Text.StringBuilder sb) => text = sb.ToString();
        public void SetText(char[] chars) => text = new string(chars);
        // TMP's SetText format: {n} or {n:d} where d is the number of decimals.
        static string Format(string format, params float[] args)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '{')
                {
                    int j = format.IndexOf('}', i);
                    if (j > i)
                    {
                        var spec = format.Substring(i + 1, j - i - 1).Split(':');
                        if (int.TryParse(spec[0], out int n) && n < args.Length)
                        {
                            int dec = spec.Length > 1 && int.TryParse(spec[1], out int d) ? d : 0;
                            b.Append(args[n].ToString("F" + dec, System.Globalization.CultureInfo.InvariantCulture));
                            i = j; continue;
                        }
                    }
                }
                b.Append(format[i]);
            }
            return b.ToString();
        }
        public TMP_CharacterInfo[] GetTextInfo(string text) { this.text = text; return textInfo.characterInfo; }
        public void ClearMesh() { }
        public void Rebuild() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text
    {
        public Renderer renderer => GetComponent<Renderer>();
        public int sortingOrder { get; set; }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// This stub always returns -1 from all three methods, meaning nothing is hit. TextMeshPro
        /// returns the index of the link, character or word under the position.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
        public static int FindIntersectingCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly) => -1;
        public static int FindIntersectingWord(TMP_Text text, Vector3 position, Camera camera) => -1;
    }

    public class TMP_InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class TextSelectionEvent : UnityEvent<string, int, int> { }
        [Serializable] public class TouchScreenKeyboardEvent : UnityEvent<TouchScreenKeyboard.Status> { }
        [SerializeField] protected RectTransform m_TextViewport;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = "";
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] protected ContentType m_ContentType;
        [SerializeField] protected LineType m_LineType;
        [SerializeField] protected bool m_ReadOnly, m_RichText = true;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent(), m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent(), m_OnDeselect = new SelectionEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] TextSelectionEvent m_OnTextSelection = new TextSelectionEvent(), m_OnEndTextSelection = new TextSelectionEvent();
        [NonSerialized] bool m_Focused;
        public RectTransform textViewport { get => m_TextViewport; set => m_TextViewport = value; }
        public TMP_Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool richText { get => m_RichText; set => m_RichText = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public float caretBlinkRate { get; set; } = 0.85f;
        public int caretWidth { get; set; } = 1;
        public Color caretColor { get; set; } = Color.white;
        public bool customCaretColor { get; set; }
        public Color selectionColor { get; set; } = new Color(0.66f, 0.8f, 1f, 0.75f);
        public bool shouldHideMobileInput { get; set; }
        public bool shouldHideSoftKeyboard { get; set; }
        public bool resetOnDeActivation { get; set; } = true;
        public bool restoreOriginalTextOnEscape { get; set; } = true;
        public bool onFocusSelectAll { get; set; } = true;
        public bool isRichTextEditingAllowed { get; set; }
        public float pointSize { get => m_TextComponent != null ? m_TextComponent.fontSize : 0f; set { if (m_TextComponent != null) m_TextComponent.fontSize = value; } }
        public TMP_FontAsset fontAsset { get => m_TextComponent?.font; set { if (m_TextComponent != null) m_TextComponent.font = value; } }
        public Scrollbar verticalScrollbar { get; set; }
        public float scrollSensitivity { get; set; } = 1f;
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }
        public SelectionEvent onDeselect { get => m_OnDeselect; set => m_OnDeselect = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public TextSelectionEvent onTextSelection { get => m_OnTextSelection; set => m_OnTextSelection = value; }
        public TextSelectionEvent onEndTextSelection { get => m_OnEndTextSelection; set => m_OnEndTextSelection = value; }
        public TouchScreenKeyboardEvent onTouchScreenKeyboardStatusChanged { get; set; } = new TouchScreenKeyboardEvent();
        public bool isFocused => m_Focused;
        public int caretPosition { get; set; }
        public int stringPosition { get => caretPosition; set => caretPosition = value; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public int selectionStringAnchorPosition { get => selectionAnchorPosition; set => selectionAnchorPosition = value; }
        public int selectionStringFocusPosition { get => selectionFocusPosition; set => selectionFocusPosition = value; }
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        protected virtual void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            caretPosition = Math.Min(caretPosition, m_Text.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }
        public void ForceLabelUpdate() => UpdateLabel();
        public void ActivateInputField()
        {
            if (m_Focused || !IsActive() || !IsInteractable()) return;
            m_Focused = true;
            if (onFocusSelectAll) { selectionAnchorPosition = 0; selectionFocusPosition = caretPosition = m_Text.Length; }
        }
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false;
            if (clearSelection) selectionAnchorPosition = selectionFocusPosition = caretPosition;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); m_OnSelect.Invoke(m_Text); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); m_OnDeselect.Invoke(m_Text); }
        /// <summary>
        /// The stub leaves keyboard input unhandled, so typing never changes text. In TextMeshPro
        /// this method processes key events while the field is focused.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }
        public virtual void OnCancel(BaseEventData eventData) => DeactivateInputField();
        public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; if (!shift) selectionAnchorPosition = caretPosition; selectionFocusPosition = caretPosition; }
        public void MoveTextStart(bool shift) { caretPosition = 0; if (!shift) selectionAnchorPosition = 0; selectionFocusPosition = 0; }
        public void MoveToEndOfLine(bool shift, bool ctrl) => MoveTextEnd(shift);
        public void MoveToStartOfLine(bool shift, bool ctrl) => MoveTextStart(shift);
        public void SetGlobalPointSize(float size) => pointSize = size;
        public void SetGlobalFontAsset(TMP_FontAsset font) => fontAsset = font;
        public void Rebuild(CanvasUpdate update) { }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            [SerializeField] Color m_Color = Color.white;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public OptionData(string text, Sprite image, Color color) { m_Text = text; m_Image = image; m_Color = color; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
            public Color color { get => m_Color; set => m_Color = value; }
        }
        [Serializable] public class OptionDataList { [SerializeField] List<OptionData> m_Options = new List<OptionData>(); public List<OptionData> options { get => m_Options; set => m_Options = value; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] RectTransform m_Template;
        [SerializeField] TMP_Text m_CaptionText, m_ItemText;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] Image m_CaptionImage, m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;
        [NonSerialized] bool m_Expanded;
        public RectTransform template { get => m_Template; set => m_Template = value; }
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; RefreshShownValue(); } }
        public TMP_Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float alphaFadeSpeed { get => m_AlphaFadeSpeed; set => m_AlphaFadeSpeed = value; }
        public bool MultiSelect { get; set; }
        public int value { get => m_Value; set => Set(value, true); }
        public bool IsExpanded => m_Expanded;
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool sendCallback)
        {
            if (Application.isPlaying && (v == m_Value || m_Options.Count == 0)) return;
            m_Value = Mathf.Clamp(v, m_Placeholder != null ? -1 : 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }
        protected override void Start() { RefreshShownValue(); }
        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 && m_Value >= 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.color = data.color; m_CaptionImage.enabled = data.image != null; }
            if (m_Placeholder != null) m_Placeholder.enabled = m_Options.Count == 0 || m_Value == -1;
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = m_Placeholder == null ? 0 : -1; RefreshShownValue(); }
        /// <summary>
        /// This stub only sets the flag, while TextMeshPro creates the dropdown list from the
        /// template and shows it.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) m_Expanded = true; }
        public void Hide() { m_Expanded = false; }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }
}

namespace UnityEngine.TextCore
{
    [Serializable]
    public struct FaceInfo
    {
        public string familyName { get; set; }
        public string styleName { get; set; }
        public int pointSize { get; set; }
        public float scale { get; set; }
        public float lineHeight { get; set; }
        public float ascentLine { get; set; }
        public float capLine { get; set; }
        public float meanLine { get; set; }
        public float baseline { get; set; }
        public float descentLine { get; set; }
        public float underlineOffset { get; set; }
        public float underlineThickness { get; set; }
        public float tabWidth { get; set; }
    }
}

namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }
        /// <summary>
        /// Both properties are fixed false in this stub, while Unity reports true for isSupported
        /// on platforms that have an on-screen keyboard.
        /// </summary>
        public static bool isSupported => false;
        public static bool visible => false;
    }
}
