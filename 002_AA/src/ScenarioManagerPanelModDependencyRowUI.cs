using TMPro;

/// <summary>
/// Pooled row for one mod a map depends on: the mod's Workshop title once a query has found it,
/// else its published file id.
/// </summary>
public class ScenarioManagerPanelModDependencyRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleTxt;

    public ulong publishedFileId { get; private set; }

    public void Init(ulong publishedFileId)
    {
        this.publishedFileId = publishedFileId;
        titleTxt.text = ResourceSingleton<WorkshopManager>.Instance.TryGetDetailExists(publishedFileId, out var details) ? details.m_rgchTitle : publishedFileId.ToString();
    }
}
