/// <summary>
/// Overrides height updating to use UpdateHeightByCollider.
/// </summary>
public class HeadquartersUtilityUnitRender : UtilityUnitRender {
    protected override void UpdateHeight() {
        UpdateHeightByCollider();
    }
}
