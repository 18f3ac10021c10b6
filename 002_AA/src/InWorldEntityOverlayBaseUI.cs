using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One pooled icon of an entity's overlay (an alert, a demand, a rule...). Holders take icons from
/// the pool, Init them, set the mode (in the world over the entity, or in a UI row) and activate
/// them under their icon holder; they hand them back with ResetItem. Subclasses react to the
/// pointer; StartRefresh keeps Refresh running while the icon is shown.
/// </summary>
public class InWorldEntityOverlayBaseUI : AssetPoolItem, IPointerEnterHandler, IPointerDownHandler
{
    public enum Type
    {
        _NONE,
        CONSTRUCTION,
        DECONSTRUCTION,
        UPGRADE,
        PRIORITISED,
        FORCE_EXPORT,
        MILITARY,
        MILITARY_RELOADING,
        MILITARY_REPAIRING,
        DEMAND,
        PRODUCTION,
        SLEEPING,
        PRODUCTION_HALTED,
        CLEARANCE_MODE,
        NO_PATH_TO_FLAG,
        NO_PRIORITY_LAYERS,
        BOAT_CONSTRUCTION,
        NO_TREES,
        NO_NATURAL_RESOURCES,
        NO_SHEEP_FIELDS,
        NO_COW_FIELDS,
        NO_WHEAT_FIELDS,
        NO_ORCHARD_FIELDS,
        NO_VEGETABLE_FARM_FIELDS,
        NO_COCOA_FARM_FIELDS,
        NO_TARGET_BUILDINGS,
        NO_STORAGE_RULES,
        TECH_RESEARCH,
        IMPORT_EXPORT_RULES,
        FLAG_TRANSPORT_RULES,
    }

    /// <summary>
    /// WORLD: in an overlay holder over the entity; UI: in a row of a panel.
    /// </summary>
    public enum Mode
    {
        WORLD,
        UI,
    }

    const float QUICK_REFRESH_SECONDS = 0.1f;
    const float REFRESH_SECONDS = 1f;

    public Entity entity { get; private set; }
    /// <summary>
    /// Holders show higher priorities first.
    /// </summary>
    public int priority { get; private set; }
    public Mode mode { get; private set; }

    Coroutine refreshCo;

    public virtual void Init(Entity entity, int priority)
    {
        this.entity = entity;
        this.priority = priority;
    }

    public void SetMode(Mode mode)
    {
        this.mode = mode;
    }

    public override void Deactivate()
    {
        if (refreshCo != null)
            StopCoroutine(refreshCo);
        refreshCo = null;
        entity = null;

        base.Deactivate();
    }

    /// <summary>
    /// Refreshes now and then again at the given rate (in real time) until deactivated.
    /// </summary>
    protected void StartRefresh(GameUI.RefreshType refreshType)
    {
        if (refreshCo != null)
            StopCoroutine(refreshCo);
        Refresh();
        refreshCo = StartCoroutine(DoRefreshCo(refreshType == GameUI.RefreshType.QUICK ? QUICK_REFRESH_SECONDS : REFRESH_SECONDS));
    }

    IEnumerator DoRefreshCo(float seconds)
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(seconds);
            Refresh();
        }
    }

    public virtual void Refresh()
    {
    }

    /// <summary>
    /// Icons answer the pointer only in the select input mode.
    /// </summary>
    protected bool ValidatePointerInteraction(PointerEventData eventData)
    {
        return InputManager.instance.currentInputState.inputMode == InputManager.InputMode.SELECT;
    }

    protected bool ValidatePointerClick(PointerEventData eventData)
    {
        return eventData.button == PointerEventData.InputButton.Left;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }
}
