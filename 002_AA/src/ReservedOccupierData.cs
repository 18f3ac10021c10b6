/*
 * A floor tile layer data component, tagged RESERVED_OCCUPIER, that records an entity type, a type
 * id byte and a source entity uid. The enum is written as a single byte and cast back on reading,
 * and the uid is read only when currentBundleVersion is at least 137.
 */
using System;
using UnityEngine;

public class ReservedOccupierData : FloorTileLayerDataComponent
{
    public EntityInfo.Type entityType;
    public byte entityTypeId;
    public int sourceEntityUId;

    public ReservedOccupierData()
    {
        typeId = TypeID.RESERVED_OCCUPIER;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ReservedOccupierData - entityType:{0}, entityTypeId:{1}, sourceEntityUId:{2}", entityType, entityTypeId, sourceEntityUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The cast keeps only a byte, so the enum's values must lie in 0 to 255 to read back
        // unchanged.
        offset = DataEncoder.Encode((byte)entityType, buffer, offset);
        offset = DataEncoder.Encode(this.entityTypeId, buffer, offset);
        offset = DataEncoder.Encode(sourceEntityUId, buffer, offset);

        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        byte loadEntityType;

        offset = DataEncoder.Decode(out loadEntityType, buffer, offset);

        this.entityType = (EntityInfo.Type)loadEntityType;

        offset = DataEncoder.Decode(out this.entityTypeId, buffer, offset);

        // For older bundles, sourceEntityUId is left as it was, which is 0 on a newly built
        // instance.
        if(Game.instance.currentBundleVersion >= 137)
        {
            offset = DataEncoder.Decode(out this.sourceEntityUId, buffer, offset);
        }

        return offset;
    }
}
