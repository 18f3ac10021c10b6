/*
 * Sails a boat over water layers: the walking locomotor with the boat's own speed (its info's
 * Boat_Locomotor settings), a heading for the render, and an event each time the boat reaches a
 * new layer (the boat uncovers the fog of war around it then).
 */
using System;

public class BoatLocomotorData : EntityLocomotorData
{
    public event Action<FloorTileLayer> onNewLayer;

    public BoatLocomotorData()
    {
        typeId = TypeID.Boat_Locomotor;
    }

    /// <summary>
    /// Yaw in degrees of the way the boat faces.
    /// </summary>
    public float rotation
    {
        get { return UnityEngine.Mathf.Atan2(direction.x, direction.y) * UnityEngine.Mathf.Rad2Deg; }
    }

    public override float GetSpeed()
    {
        AA.BoatLocomotorDataInfo info = entity.GetInfo<EntityInfo>()?.componentInfos.Find(i => i.typeId == TypeID.Boat_Locomotor) as AA.BoatLocomotorDataInfo;
        return info != null ? info.maxSpeed : 0.03f;
    }

    public void OnCustomCreation(FloorTileLayer layer, FloorIntVector2 direction)
    {
        SetInstantlyToLayer(layer, direction);
        onNewLayer?.Invoke(layer);
    }

    /// <summary>
    /// Docking ends any voyage.
    /// </summary>
    public void OnDock()
    {
        Stop();
    }

    public new void CustomUpdate()
    {
        FloorTileLayer previousLayer = currentLayer;
        base.CustomUpdate();
        if (currentLayer != previousLayer)
            onNewLayer?.Invoke(currentLayer);
    }
}
