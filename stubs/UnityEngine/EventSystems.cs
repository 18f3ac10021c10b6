// Stand-in for UnityEngine.EventSystems: event data, handler interfaces, ExecuteEvents and the EventSystem's selection (no pointer device).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used => m_Used;
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }
    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule => m_EventSystem != null ? m_EventSystem.currentInputModule : null;
        public GameObject selectedObject { get => m_EventSystem?.currentSelectedGameObject; set => m_EventSystem?.SetSelectedGameObject(value, this); }
    }
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem es) : base(es) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance, index;
        public int depth, sortingLayer, sortingOrder;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public bool isValid => module != null && gameObject != null;
        public void Clear() { this = default; }
    }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        GameObject m_Press;
        public GameObject pointerPress { get => m_Press; set { if (m_Press != value) { lastPress = m_Press; m_Press = value; } } }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera enterEventCamera => pointerCurrentRaycast.module?.eventCamera;
        public Camera pressEventCamera => pointerPressRaycast.module?.eventCamera;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
        public bool IsScrolling() => scrollDelta.sqrMagnitude > 0f;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
        public bool IsDestroyed() => this == null;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
        public virtual int renderOrderPriority => int.MinValue;
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
    public class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera => GetComponent<Camera>() ?? Camera.main;
        public LayerMask eventMask { get; set; } = -1;
        /// <summary>
        /// The body is empty, so no results are ever appended; Unity's PhysicsRaycaster casts a
        /// physics ray from the event camera and adds the objects it hits.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
        public virtual bool IsPointerOverGameObject(int pointerId) => false;
    }
    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        /// <summary>
        /// Process does nothing in this stub, so no pointer, navigation, submit or cancel events
        /// are produced; Unity's StandaloneInputModule reads the mouse, touches and the named axes
        /// and buttons each frame and dispatches them through ExecuteEvents.
        /// </summary>
        public override void Process() { }
    }

    // No pointer device: nothing is under the pointer; selection and ExecuteEvents work.
    public class EventSystem : UIBehaviour
    {
        GameObject m_Selected;
        bool m_Selecting;
        public static EventSystem current { get => Engine.s.eventSystem; set => Engine.s.eventSystem = value; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => m_Selected;
        /// <summary>
        /// Returns the first BaseInputModule component, enabled or not; Unity's property returns
        /// the module the EventSystem activated during its update.
        /// </summary>
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
        public bool alreadySelecting => m_Selecting;
        public bool isFocused => true;
        /// <summary>
        /// Only one current system is tracked: enabling a second system while one is current leaves
        /// it unused, and disabling the current one sets current to null; Unity keeps a list of
        /// enabled systems, and current becomes the next one in that list.
        /// </summary>
        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; }
        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call made while a selection change is running returns silently here; Unity
            // logs an error in that case before returning.
            if (m_Selecting || selected == m_Selected) return;
            m_Selecting = true;
            try
            {
                ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
                m_Selected = selected;
                ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_Selecting = false; }
        }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
        /// <summary>
        /// A no-op in this stub; Unity's UpdateModules gathers the BaseInputModule components on
        /// the object so that one can become current.
        /// </summary>
        public void UpdateModules() { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static T ValidateEventData<T>(BaseEventData data) where T : class => data as T ?? throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        static void Handlers<T>(GameObject go, List<T> l) where T : IEventSystemHandler
        {
            l.Clear();
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T h && !c.m_Destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) l.Add(h);
        }
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var l = new List<T>();
            Handlers(target, l);
            foreach (var h in l)
            {
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return l.Count > 0;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { var l = new List<T>(); Handlers(go, l); return l.Count > 0; }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}
