/*
 * Pooled help content row whose label shows one translated text section.
 */
using TMPro;

public class HelpWindowContentsTextRowUI : AssetPoolItem
{
    public TextMeshProUGUI contentLbl;
}
