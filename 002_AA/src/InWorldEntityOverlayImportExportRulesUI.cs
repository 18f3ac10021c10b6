/// <summary>
/// Icon: the building has import or export rules.
/// </summary>
public class InWorldEntityOverlayImportExportRulesUI : InWorldEntityOverlayBaseUI
{
}
