using System.Text;
using TMPro;

/// <summary>
/// The market page: each traded item with its current price and its last price change.
/// </summary>
public class MarketPanelMarketUI : MarketPanelSubSectionPanelUI
{
    public TextMeshProUGUI pricesLbl;

    private readonly StringBuilder sb = new StringBuilder();

    public override void Refresh()
    {
        sb.Clear();
        foreach (MarketItemData itemData in Game.instance.marketData.itemDict.Values)
        {
            sb.Append(Lexicon.GetName(itemData.itemTypeId)).Append(": ").Append(itemData.currentPrice.ToString("0.##"));
            sb.Append(" (").Append(itemData.priceChange >= 0 ? "+" : "").Append(itemData.priceChange.ToString("0.##")).Append(")\n");
        }
        pricesLbl.text = sb.ToString();
    }
}
