/*
 * Pooled help content row holding the label for one section header.
 */
using TMPro;

public class HelpWindowContentsHeaderRowUI : AssetPoolItem
{
    public TextMeshProUGUI contentLbl;
}
