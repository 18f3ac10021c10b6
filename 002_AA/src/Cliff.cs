/*
 * Cliff entity that owns a byte-sized type id and a random facing. On creation it picks one of
 * four rotations, occupies its base tile as a hard occupier, then runs the base setup. Only the
 * rotation is saved here, ahead of the base entity data.
 */
using UnityEngine;

public class Cliff : Entity {
    public FloorIntVector2 rotation;
    public CliffID typeId;

    public override byte byteTypeId {
        get { return (byte)typeId; }
        set { typeId = (CliffID)value; }
    }

    public virtual void OnCreation(FloorTileLayer mainBaseLayer) {
        // Unity's integer Random.Range excludes the upper bound, so this yields rotation indices 0
        // to 3.
        rotation = FloorIntVector2.CreateFromRotationInt(Random.Range(0, 4));
        // The tile is occupied using the default rotation, not the random one chosen above.
        SetOccupier(FloorTileLayer.OccupierType.HARD, mainBaseLayer, mainBaseLayer.coord, FloorIntVector2.DEFAULT_ROTATION, null);
        base.OnCreation();
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.EncodeRotation(rotation, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.DecodeRotation(out rotation, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
