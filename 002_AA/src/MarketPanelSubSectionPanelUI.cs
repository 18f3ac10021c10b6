using UnityEngine;

/// <summary>
/// A section page of the market panel: shown by Open, hidden by Close, redrawn by Refresh.
/// </summary>
public abstract class MarketPanelSubSectionPanelUI : MonoBehaviour
{
    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public abstract void Refresh();
}
