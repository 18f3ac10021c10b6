// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, ScrollRect, Dropdown, InputField): state and listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_SelectedColor, m_DisabledColor;
        [SerializeField] float m_ColorMultiplier, m_FadeDuration;
        public Color normalColor { get => m_NormalColor; set => m_NormalColor = value; }
        public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }
        public Color pressedColor { get => m_PressedColor; set => m_PressedColor = value; }
        public Color selectedColor { get => m_SelectedColor; set => m_SelectedColor = value; }
        public Color disabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }
        public float colorMultiplier { get => m_ColorMultiplier; set => m_ColorMultiplier = value; }
        public float fadeDuration { get => m_FadeDuration; set => m_FadeDuration = value; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            m_NormalColor = new Color32(255, 255, 255, 255), m_HighlightedColor = new Color32(245, 245, 245, 255), m_PressedColor = new Color32(200, 200, 200, 255),
            m_SelectedColor = new Color32(245, 245, 245, 255), m_DisabledColor = new Color32(200, 200, 200, 128), m_ColorMultiplier = 1f, m_FadeDuration = 0.1f,
        };
    }
    [Serializable] public struct SpriteState { public Sprite highlightedSprite { get; set; } public Sprite pressedSprite { get; set; } public Sprite selectedSprite { get; set; } public Sprite disabledSprite { get; set; } }
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public bool wrapAround { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }
    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";
        public string highlightedTrigger { get; set; } = "Highlighted";
        public string pressedTrigger { get; set; } = "Pressed";
        public string selectedTrigger { get; set; } = "Selected";
        public string disabledTrigger { get; set; } = "Disabled";
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
        static readonly List<Selectable> s_All = new List<Selectable>();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [NonSerialized] bool m_PointerInside, m_PointerDown, m_HasSelection;
        public static Selectable[] allSelectablesArray { get { s_All.RemoveAll(s => s == null); return s_All.ToArray(); } }
        public static int allSelectableCount => allSelectablesArray.Length;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        public AnimationTriggers animationTriggers { get => m_AnimationTriggers; set => m_AnimationTriggers = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        protected SelectionState currentSelectionState =>
            !IsInteractable() ? SelectionState.Disabled : m_PointerDown ? SelectionState.Pressed : m_HasSelection ? SelectionState.Selected : m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable() { if (!s_All.Contains(this)) s_All.Add(this); }
        protected override void OnDisable() { s_All.Remove(this); m_PointerDown = m_PointerInside = m_HasSelection = false; }
        // Interactable when it and every CanvasGroup above (up to one ignoring its parents) allow it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
        protected bool IsPressed() => IsActive() && m_PointerDown;
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
        /// <summary>
        /// These return only the explicit selectOnUp, selectOnDown, selectOnLeft and selectOnRight
        /// fields, whatever the navigation mode, and give null when those are unset. In Unity,
        /// every mode except Explicit searches for the nearest selectable in that direction.
        /// </summary>
        public Selectable FindSelectableOnUp() => m_Navigation.selectOnUp;
        public Selectable FindSelectableOnDown() => m_Navigation.selectOnDown;
        public Selectable FindSelectableOnLeft() => m_Navigation.selectOnLeft;
        public Selectable FindSelectableOnRight() => m_Navigation.selectOnRight;
        public virtual void OnPointerDown(PointerEventData e) { if (e.button != PointerEventData.InputButton.Left) return; if (IsInteractable() && navigation.mode != Navigation.Mode.None) Select(); m_PointerDown = true; }
        public virtual void OnPointerUp(PointerEventData e) { if (e.button == PointerEventData.InputButton.Left) m_PointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData e) { m_PointerInside = true; }
        public virtual void OnPointerExit(PointerEventData e) { m_PointerInside = false; }
        public virtual void OnSelect(BaseEventData e) { m_HasSelection = true; }
        public virtual void OnDeselect(BaseEventData e) { m_HasSelection = false; }
        /// <summary>
        /// OnMove does nothing here, so arrow keys and gamepad input never move selection. Unity's
        /// Selectable moves to the selectable found in the move direction.
        /// </summary>
        public virtual void OnMove(AxisEventData e) { }
        /// <summary>
        /// DoStateTransition has an empty body in this stub, so no color tint, sprite swap or
        /// animator trigger is ever applied. In Unity, it changes targetGraphic to match the
        /// selection state.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }
        protected void InstantClearState() { m_PointerDown = m_PointerInside = m_HasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }
        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            // The graphic's alpha is set at once, and toggleTransition is never read. In Unity,
            // the Fade transition cross-fades the checkmark over a short time.
            if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            if (sendCallback) m_OnValueChanged.Invoke(m_IsOn);
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] protected List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        protected override void Start() { EnsureValidState(); }
        protected override void OnEnable() { EnsureValidState(); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) { m_Toggles[0].isOn = true; NotifyToggleOn(m_Toggles[0]); }
            var on = new List<Toggle>(ActiveToggles());
            if (on.Count > 1) { var first = GetFirstActiveToggle(); foreach (var t in on) if (t != first) t.isOn = false; }
        }
        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.FindAll(t => t.isOn);
        public Toggle GetFirstActiveToggle() => m_Toggles.Find(t => t.isOn);
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] Direction m_Direction;
        [SerializeField] RectTransform m_FillRect, m_HandleRect;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>
        /// Setting the value here never moves fillRect or handleRect. Unity's Slider updates those
        /// visuals on every change.
        /// </summary>
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        float Clamp(float v) { v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue)); return m_WholeNumbers ? Mathf.Round(v) : v; }
        protected virtual void Set(float input, bool sendCallback)
        {
            float n = Clamp(input);
            if (m_Value == n) return;
            m_Value = n;
            if (sendCallback) m_OnValueChanged.Invoke(n);
        }
        /// <summary>
        /// OnDrag has an empty body, so dragging never changes the value. In Unity, it sets the
        /// value from the pointer position along the slider's direction.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] Direction m_Direction;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        /// <summary>
        /// Here size and value only store numbers; the handle is never resized or moved. Unity
        /// updates the handle's anchors when either changes.
        /// </summary>
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value, true); } }
        public float value
        {
            get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set => Set(value, true);
        }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool sendCallback)
        {
            float n = Mathf.Clamp01(input);
            if (m_Value == n) return;
            m_Value = n;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// OnBeginDrag and OnDrag do nothing in this stub, so the handle can't be dragged. In
        /// Unity, dragging sets the value from the pointer position.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    // Keeps the scroll position as normalized values; content is moved to match when its size exceeds the viewport.
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f, m_DecelerationRate = 0.135f, m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;
        /// <summary>
        /// normalizedPosition returns the stored value. In Unity, it is computed from where the
        /// content currently sits inside the viewport, so moving content directly changes it there
        /// but not here.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Normalized; set => SetNormalized(value); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(new Vector2(value, m_Normalized.y)); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(new Vector2(m_Normalized.x, value)); }
        void SetNormalized(Vector2 v)
        {
            if (m_MovementType == MovementType.Clamped) v = new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y));
            if (v == m_Normalized) return;
            m_Normalized = v;
            if (m_Content != null)
            {
                var view = viewRect.rect.size; var size = m_Content.rect.size;
                var ap = m_Content.anchoredPosition;
                if (size.x > view.x) ap.x = -(size.x - view.x) * v.x;
                if (size.y > view.y) ap.y = (size.y - view.y) * (1f - v.y);
                m_Content.anchoredPosition = ap;
            }
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(v.x);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(v.y);
            // onValueChanged fires inside the setter. In Unity, it fires from LateUpdate once the
            // content position has changed.
            m_OnValueChanged.Invoke(v);
        }
        public virtual void StopMovement() { velocity = Vector2.zero; }
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// No drag, inertia or elastic movement happens in this stub, because OnDrag, OnBeginDrag
        /// and OnEndDrag are empty and there is no per-frame update. velocity is only stored or
        /// zeroed.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data)
        {
            var d = data.scrollDelta * m_ScrollSensitivity;
            var view = viewRect.rect.size; var size = m_Content != null ? m_Content.rect.size : view;
            var n = m_Normalized;
            if (m_Vertical && size.y > view.y) n.y += d.y / (size.y - view.y);
            if (m_Horizontal && size.x > view.x) n.x -= d.x / (size.x - view.x);
            SetNormalized(n);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class OptionDataList { [SerializeField] List<OptionData> m_Options = new List<OptionData>(); public List<OptionData> options { get => m_Options; set => m_Options = value; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText, m_ItemText;
        [SerializeField] Image m_CaptionImage, m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;
        [NonSerialized] bool m_Expanded;
        public RectTransform template { get => m_Template; set => m_Template = value; }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float alphaFadeSpeed { get => m_AlphaFadeSpeed; set => m_AlphaFadeSpeed = value; }
        public int value { get => m_Value; set => Set(value, true); }
        public bool IsExpanded => m_Expanded;
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool sendCallback)
        {
            if (Application.isPlaying && (v == m_Value || m_Options.Count == 0)) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }
        protected override void Start() { RefreshShownValue(); }
        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.enabled = data.image != null; }
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        /// <summary>
        /// Show only sets a flag. Unity builds a list from the template with one item per option,
        /// and Hide destroys it.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) m_Expanded = true; }
        public void Hide() { m_Expanded = false; }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }

    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] LineType m_LineType;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] EndEditEvent m_OnEndEdit = new EndEditEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused;
        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        /// <summary>
        /// The contentType setter only stores the value. In Unity, it also sets lineType,
        /// inputType, keyboardType and characterValidation to match the chosen type.
        /// </summary>
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public InputType inputType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public Color caretColor { get; set; } = Color.black;
        public Color selectionColor { get; set; } = new Color(0.66f, 0.8f, 1f, 0.75f);
        public float caretBlinkRate { get; set; } = 0.85f;
        public int caretWidth { get; set; } = 1;
        public bool shouldHideMobileInput { get; set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isFocused => m_Focused;
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        /// <summary>
        /// Apart from trimming to characterLimit, text is stored as given: characterValidation and
        /// onValidateInput are never applied. In Unity, non-standard content types filter the
        /// characters.
        /// </summary>
        void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            caretPosition = Math.Min(caretPosition, m_Text.Length);
            if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
        /// <summary>
        /// Focus is taken at once here. In Unity, ActivateInputField defers activation to the next
        /// update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
        public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; m_OnEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        /// <summary>
        /// OnUpdateSelected is empty, so keyboard typing never edits the text. Unity processes key
        /// events here while the field is focused.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) { m_OnSubmit.Invoke(m_Text); DeactivateInputField(); } }
        public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; if (!shift) selectionAnchorPosition = caretPosition; selectionFocusPosition = caretPosition; }
        public void MoveTextStart(bool shift) { caretPosition = 0; if (!shift) selectionAnchorPosition = 0; selectionFocusPosition = 0; }
        /// <summary>
        /// ForceLabelUpdate copies the raw text even for Password fields. Unity's label update
        /// masks it with asteriskChar.
        /// </summary>
        public void ForceLabelUpdate() { if (m_TextComponent != null) m_TextComponent.text = m_Text; }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, Social = 9, Search = 10 }
}
