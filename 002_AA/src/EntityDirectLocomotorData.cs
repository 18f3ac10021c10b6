/*
 * Moves an entity (a projectile) in a straight line from a start to a target point, both in
 * 1/10000-tile units, at the info's speed in tiles per tick, and calls the entity's
 * ReachDestination on arrival.
 */
public class EntityDirectLocomotorData : EntityDataComponent
{
    public FloorVector2 startPos = new FloorVector2();
    public FloorVector2 targetPos = new FloorVector2();
    public FloorVector2 pos2 = new FloorVector2();
    /// <summary>
    /// Share of the way covered, 0 to 1.
    /// </summary>
    public float progress;
    bool isMoving;

    public EntityDirectLocomotorData()
    {
        typeId = TypeID.Direct_Locomotor;
    }

    public void SetPath(FloorVector2 start, FloorVector2 target)
    {
        startPos = start;
        targetPos = target;
        pos2 = start;
        progress = 0f;
        isMoving = true;
        entity.SetDirty(EntityDirtyType.POSITION);
    }

    float GetSpeed()
    {
        // Uses the info entry whose type id matches this component, or 1 tile per tick when there
        // is none.
        EntityDirectLocomotorDataInfo info = entity.GetInfo<EntityInfo>()?.componentInfos.Find(i => i.typeId == TypeID.Direct_Locomotor) as EntityDirectLocomotorDataInfo;
        return info != null ? info.speed : 1f;
    }

    public void CustomUpdate()
    {
        if (!isMoving)
            return;
        // Each tick adds speed in tiles, times 10000, over the distance in 1/10000-tile units. For
        // example, at speed 0.5 over 20000 units (2 tiles) progress grows by 0.25 per tick, so the
        // entity arrives after 4 ticks.
        float dx = targetPos.x - startPos.x, dy = targetPos.y - startPos.y;
        float distance = (float)System.Math.Sqrt(dx * dx + dy * dy);
        // A zero-length path arrives at once. Min clamps progress to 1 so the last step lands
        // exactly on the target.
        progress = distance <= 0f ? 1f : System.Math.Min(1f, progress + GetSpeed() * 10000f / distance);
        // pos2 is recomputed from the fixed endpoints each tick rather than stepped from its last
        // value.
        pos2 = new FloorVector2(startPos.x + dx * progress, startPos.y + dy * progress);
        entity.SetDirty(EntityDirtyType.POSITION);
        if (progress >= 1f)
        {
            // isMoving is cleared before ReachDestination, so a SetPath made from inside it keeps
            // the new path running.
            isMoving = false;
            entity.ReachDestination();
        }
    }

    /// <summary>
    /// The field order here must match Deserialise. pos2 is not written because it follows from the
    /// endpoints and progress.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(startPos.x, buffer, offset);
        offset = DataEncoder.Encode(startPos.y, buffer, offset);
        offset = DataEncoder.Encode(targetPos.x, buffer, offset);
        offset = DataEncoder.Encode(targetPos.y, buffer, offset);
        offset = DataEncoder.Encode(progress, buffer, offset);
        offset = DataEncoder.Encode(isMoving, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        float sx, sy, tx, ty;
        offset = DataEncoder.Decode(out sx, buffer, offset);
        offset = DataEncoder.Decode(out sy, buffer, offset);
        offset = DataEncoder.Decode(out tx, buffer, offset);
        offset = DataEncoder.Decode(out ty, buffer, offset);
        offset = DataEncoder.Decode(out progress, buffer, offset);
        offset = DataEncoder.Decode(out isMoving, buffer, offset);
        startPos = new FloorVector2(sx, sy);
        targetPos = new FloorVector2(tx, ty);
        // Rebuilds pos2 with the same formula as CustomUpdate.
        pos2 = new FloorVector2(sx + (tx - sx) * progress, sy + (ty - sy) * progress);
        return base.Deserialise(buffer, offset);
    }
}
