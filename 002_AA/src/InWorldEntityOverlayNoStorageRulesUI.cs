/// <summary>
/// Alert icon: the storage building has no storage rules.
/// </summary>
public class InWorldEntityOverlayNoStorageRulesUI : InWorldEntityOverlayBaseUI
{
}
