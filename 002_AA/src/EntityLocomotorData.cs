/*
 * Walks an entity (unit, animal) over floor tile layers. The position pos2 is in 1/10000-tile
 * units (a tile's centre is coord * 10000 + 5000). A route is a list of layers; each tick
 * CustomUpdate moves the entity toward the centre of the next layer (or the end sub-location on
 * the last one) at the info's maxSpeed in tiles per tick, and calls the entity's ReachDestination
 * when the route is done. Layers are saved as refs.
 */
using System.Collections.Generic;

public class EntityLocomotorData : EntityDataComponent
{
    public FloorTileLayer currentLayer;
    public FloorVector2 pos2 = new FloorVector2();
    public FloorIntVector2 direction = FloorIntVector2.DEFAULT_ROTATION;
    public List<FloorTileLayer> route = new List<FloorTileLayer>();
    public int routeIndex;
    public bool isMoving { get { return routeIndex < route.Count; } }

    float endSubX, endSubY;
    bool hasEndSubLocation;
    FloorTileLayerRef ppCurrentLayerRef;
    List<FloorTileLayerRef> ppRouteRefs = new List<FloorTileLayerRef>();

    public EntityLocomotorData()
    {
        typeId = TypeID.Locomotor;
    }

    public virtual float GetSpeed()
    {
        EntityLocomotorDataInfo info = entity.GetInfo<EntityInfo>()?.componentInfos.Find(i => i.typeId == TypeID.Locomotor) as EntityLocomotorDataInfo;
        float speed = info != null ? info.maxSpeed : 0.05f;
        // A carrier walks faster on a road boosted by a monument.
        BuildingProximityBoostTargetData roadBoost = (entity as Unit)?.landRoute?.GetDataComponent<BuildingProximityBoostTargetData>(TypeID.Building_Proximity_Boost_Target);
        return roadBoost != null ? speed * (1f + roadBoost.boost) : speed;
    }

    /// <summary>
    /// Puts the entity on the centre of a layer at once and stops any route.
    /// </summary>
    public void SetInstantlyToLayer(FloorTileLayer layer, FloorIntVector2 direction = default(FloorIntVector2))
    {
        currentLayer = layer;
        if (direction != default(FloorIntVector2))
            this.direction = direction;
        route.Clear();
        routeIndex = 0;
        if (layer != null)
            pos2 = new FloorVector2(layer.coord.x * 10000f + 5000f, layer.coord.y * 10000f + 5000f);
        entity.SetDirty(EntityDirtyType.POSITION);
    }

    /// <summary>
    /// Starts walking the route (its first layer may be the current one). The end sub-location, when
    /// given, is an offset inside the last layer, in tiles from its centre.
    /// </summary>
    public void SetFloorTileLayerSequence(List<FloorTileLayer> newRoute, FloorTileLayerSubLocation endSubLocation, bool isReverse)
    {
        route = new List<FloorTileLayer>(newRoute);
        if (isReverse)
            route.Reverse();
        routeIndex = route.Count > 0 && route[0] == currentLayer ? 1 : 0;
        hasEndSubLocation = endSubLocation != null;
        if (hasEndSubLocation)
        {
            endSubX = endSubLocation.subX;
            endSubY = endSubLocation.subY;
        }
        // A route that ends where the entity stands but asks for a sub-location still walks there.
        if (routeIndex >= route.Count && hasEndSubLocation && route.Count > 0)
            routeIndex = route.Count - 1;
        entity.SetDirty(EntityDirtyType.POSITION);
    }

    public void Stop()
    {
        route.Clear();
        routeIndex = 0;
    }

    public void CustomUpdate()
    {
        if (!isMoving)
            return;
        float step = GetSpeed() * 10000f;
        while (step > 0f && routeIndex < route.Count)
        {
            FloorTileLayer target = route[routeIndex];
            bool isLast = routeIndex == route.Count - 1;
            float tx = target.coord.x * 10000f + 5000f + (isLast && hasEndSubLocation ? endSubX * 10000f : 0f);
            float ty = target.coord.y * 10000f + 5000f + (isLast && hasEndSubLocation ? endSubY * 10000f : 0f);
            float dx = tx - pos2.x, dy = ty - pos2.y;
            float distance = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (distance <= step)
            {
                pos2 = new FloorVector2(tx, ty);
                step -= distance;
                if (target != currentLayer)
                {
                    FloorIntVector2 delta = target.coord - (currentLayer != null ? currentLayer.coord : target.coord);
                    if (delta != FloorIntVector2.ZERO)
                        direction = delta;
                    currentLayer = target;
                }
                routeIndex++;
            }
            else
            {
                pos2 = new FloorVector2(pos2.x + dx / distance * step, pos2.y + dy / distance * step);
                step = 0f;
            }
        }
        entity.SetDirty(EntityDirtyType.POSITION);
        if (!isMoving)
        {
            route.Clear();
            routeIndex = 0;
            entity.ReachDestination();
        }
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        currentLayer = ppCurrentLayerRef?.GetLayer();
        route.Clear();
        foreach (FloorTileLayerRef layerRef in ppRouteRefs)
            route.Add(layerRef.GetLayer());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(currentLayer != null, buffer, offset);
        if (currentLayer != null)
            offset = currentLayer.GetRef().Serialise(buffer, offset);
        offset = DataEncoder.Encode(pos2.x, buffer, offset);
        offset = DataEncoder.Encode(pos2.y, buffer, offset);
        offset = direction.Serialise(buffer, offset);
        offset = DataEncoder.EncodeList(route.ConvertAll(l => l.GetRef()), buffer, offset);
        offset = DataEncoder.Encode(routeIndex, buffer, offset);
        offset = DataEncoder.Encode(hasEndSubLocation, buffer, offset);
        offset = DataEncoder.Encode(endSubX, buffer, offset);
        offset = DataEncoder.Encode(endSubY, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        bool hasLayer;
        offset = DataEncoder.Decode(out hasLayer, buffer, offset);
        if (hasLayer)
        {
            ppCurrentLayerRef = new FloorTileLayerRef();
            offset = ppCurrentLayerRef.Deserialise(buffer, offset);
        }
        float x, y;
        offset = DataEncoder.Decode(out x, buffer, offset);
        offset = DataEncoder.Decode(out y, buffer, offset);
        pos2 = new FloorVector2(x, y);
        offset = direction.Deserialise(buffer, offset);
        offset = DataEncoder.DecodeList(out ppRouteRefs, buffer, offset);
        offset = DataEncoder.Decode(out routeIndex, buffer, offset);
        offset = DataEncoder.Decode(out hasEndSubLocation, buffer, offset);
        offset = DataEncoder.Decode(out endSubX, buffer, offset);
        offset = DataEncoder.Decode(out endSubY, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
