/// <summary>
/// Alert icon: the trade building has no trade rules.
/// </summary>
public class InWorldEntityOverlayNoTradeRulesUI : InWorldEntityOverlayBaseUI
{
}
