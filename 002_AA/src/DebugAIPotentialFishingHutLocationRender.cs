using UnityEngine;

public class DebugAIPotentialFishingHutLocationRender : AssetPoolItem
{
    /// <summary>
    /// Only passes through to the base Deactivate.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
    }
}
