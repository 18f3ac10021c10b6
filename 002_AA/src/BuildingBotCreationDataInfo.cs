/*
 * Holds where and how fast a building creates bots, and reads and writes these values in a byte
 * buffer. Reading follows the current bundle version so that older layouts still load, while
 * writing always uses the newest layout.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


public class BuildingBotCreationDataInfo : EntityDataComponentInfo
{
    public float creationDuration;
    public FloorIntVector2 floorCoord;
    public FloorIntVector2 floorRotation;
    public FloorVector2 floorCoordOffset;
    public float heightOffset;

    /// <summary>
    /// JSON ignores this field and Serialise never writes it; it is filled only when a bundle of
    /// version 1052 or below is read.
    /// </summary>
    [JsonIgnore] public HashSet<UnitID> zzz_bannedUnitTypeHash = new HashSet<UnitID>();


    public BuildingBotCreationDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Bot_Creation;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(creationDuration, buffer, offset);
        offset = DataEncoder.Encode(floorCoord, buffer, offset);
        offset = DataEncoder.Encode(floorRotation, buffer, offset);
        offset = DataEncoder.Encode(floorCoordOffset, buffer, offset);
        offset = DataEncoder.Encode(heightOffset, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out creationDuration, buffer, offset);
        offset = DataEncoder.Decode(out floorCoord, buffer, offset);
        
        if (Game.instance.currentBundleVersion <= 1052)
        {
            offset = DataEncoder.Decode(out zzz_bannedUnitTypeHash, buffer, offset);
        }
       
        // Versions 1051 and 1052 pass both this check and the one above, so such bundles hold the
        // unit type set first and then the rotation and offset.
        if (Game.instance.currentBundleVersion >= 1051)
        {
            offset = DataEncoder.Decode(out floorRotation, buffer, offset);
            offset = DataEncoder.Decode(out floorCoordOffset, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1456)
        {
            // Older bundles leave heightOffset at its default of zero.
            offset = DataEncoder.Decode(out heightOffset, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
