/// <summary>
/// Describes one reservation of a coordinate: its kind, an optional entity, and whether it blocks a
/// road path. The entity is saved as its uid, or -1 when absent. Deserialise keeps that number in
/// ppEntityUId, and OnPostDeserialise, run after loading, turns it back into an entity reference
/// through Game.instance. GetBuildingTypeId translates the kind into a building type. A companion
/// comparer compares kinds by value.
/// </summary>
public class AI2CoordReservationEntry : ISerialisable {
    public int uid;
    public AI2CoordReservationEntry.Type type;
    public Entity entity;
    /// <summary>
    /// Holds the loaded entity uid between Deserialise and OnPostDeserialise; the default -1 means
    /// no entity.
    /// </summary>
    private int ppEntityUId = -1;
    public bool isRoadPathBlocked;

    public enum Type {
        Territory,
        Mountain_Mine,
        Fishing_Hut,
        Sheep_Farm,
        Tree_Planting,
        Orchard,
        Wheat_Farm,
        Cow_Farm,
        Harbour,
        /// <summary>
        /// None has the fixed value 255, set apart from the other kinds, which count up from 0.
        /// </summary>
        None = 255,
    }

    public void OnPostDeserialise() {
        // Only a saved uid above -1 is looked up; otherwise entity keeps its current value.
        if (this.ppEntityUId > -1) {
            this.entity = Game.instance.GetEntityByUId<Entity>(this.ppEntityUId);
        }
    }

    /// <summary>
    /// Mountain_Mine maps to Shaft_Mine. Territory, Tree_Planting, None and any unlisted value have
    /// no building of their own and map to BuildingID.Any.
    /// </summary>
    public BuildingID GetBuildingTypeId() {
        switch (this.type) {
        case AI2CoordReservationEntry.Type.Fishing_Hut:
            return BuildingID.Fishing_Hut;
        case AI2CoordReservationEntry.Type.Mountain_Mine:
            return BuildingID.Shaft_Mine;
        case AI2CoordReservationEntry.Type.Sheep_Farm:
            return BuildingID.Sheep_Farm;
        case AI2CoordReservationEntry.Type.Orchard:
            return BuildingID.Orchard;
        case AI2CoordReservationEntry.Type.Wheat_Farm:
            return BuildingID.Wheat_Farm;
        case AI2CoordReservationEntry.Type.Cow_Farm:
            return BuildingID.Cow_Farm;
        case AI2CoordReservationEntry.Type.Harbour:
            return BuildingID.Harbour;
        case AI2CoordReservationEntry.Type.Territory:
        case AI2CoordReservationEntry.Type.Tree_Planting:
        case AI2CoordReservationEntry.Type.None:
        default:
            return BuildingID.Any;
        }
    }

    public override string ToString() {
        return string.Format("AI2CoordReservationEntry[{0}] - entity:{1}", this.type, this.entity != null ? this.entity.ToString() : "-");
    }
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.uid, buffer, offset);
        offset = DataEncoder.Encode(this.type, buffer, offset);
        // A missing entity is written as -1, which OnPostDeserialise skips.
        offset = DataEncoder.Encode(this.entity != null ? this.entity.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(this.isRoadPathBlocked, buffer, offset);
        return offset;
    }
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.uid, buffer, offset);
        offset = DataEncoder.Decode(out this.type, buffer, offset);
        offset = DataEncoder.Decode(out this.ppEntityUId, buffer, offset);
        offset = DataEncoder.Decode(out this.isRoadPathBlocked, buffer, offset);
        return offset;
    }
}
/// <summary>
/// Compares kinds by value and uses the underlying int as the hash; for example, Harbour hashes to
/// 8.
/// </summary>
public class AI2CoordReservationEntryTypeComparer : System.Collections.Generic.IEqualityComparer<AI2CoordReservationEntry.Type> {
    public static AI2CoordReservationEntryTypeComparer instance = new AI2CoordReservationEntryTypeComparer();
    public bool Equals(AI2CoordReservationEntry.Type x, AI2CoordReservationEntry.Type y) {
        return x == y;
    }
    public int GetHashCode(AI2CoordReservationEntry.Type x) {
        return (int)x;
    }
}
