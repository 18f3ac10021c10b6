using UnityEngine;

/// <summary>
/// Pooled connector between tech items on the tech tree grid. One grid step is 32 units, as for
/// the items; a line of width 0 or height 0 is drawn lineThickness thick.
/// </summary>
public class TechResearchOverview2TechGroupMainPanelLineUI : AssetPoolItem
{
    public RectTransform mainTfm;
    public float lineThickness = 4f;

    /// <summary>
    /// Same origin as the items, (0, -32): a line at (2, -1) of width 3 starts at (64, -64) and is
    /// 96 long.
    /// </summary>
    public void Init(TechGridLine line)
    {
        mainTfm.localPosition = new Vector2(line.x * 32, -32 + line.y * 32);
        mainTfm.sizeDelta = new Vector2(Mathf.Max(line.width * 32, lineThickness), Mathf.Max(line.height * 32, lineThickness));
    }
}
