using UnityEngine;

public class DebugAIPotentialMountainMineLocationRender : AssetPoolItem
{
    /// <summary>
    /// Only passes through to the base Deactivate.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
    }
}
