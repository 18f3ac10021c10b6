/*
 * Holds a pier's docking layout and encodes it to a byte buffer before the base data. The layout
 * covers whether the pier is customisable, how many are allowed, the main and per-dock offsets and
 * rotations, the visual offsets and the docking locations. Deserialise reads only the fields
 * present in the current bundle version and leaves newer ones at their initial values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class BuildingPierDataInfo : EntityDataComponentInfo
{
    public bool isCustomisable;
    public int allowedAmount;
    /// <summary>
    /// Serialise always writes this, but Deserialise reads it only from bundles of version 267 or
    /// later.
    /// </summary>
    public FloorIntVector2 zzz_mainDockingOffset;
    public FloorIntVector2 zzz_mainDockingRotation;
    public List<FloorIntVector2> dockingOffsets = new List<FloorIntVector2>();
    public List<FloorIntVector2> dockingRotations = new List<FloorIntVector2>();
    public FloorIntVector2 visualDockingOffset; //The offset for rendering a boat on the dock.
    public FloorIntVector2 visualPierLoadingOffset; //The offset for loading items onto the pier.


    public BuildingPierDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Pier;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isCustomisable, buffer, offset);
        offset = DataEncoder.Encode(allowedAmount, buffer, offset);
        offset = DataEncoder.Encode(zzz_mainDockingOffset, buffer, offset);
        offset = DataEncoder.Encode(zzz_mainDockingRotation, buffer, offset);
        offset = DataEncoder.EncodeList(dockingOffsets, buffer, offset);
        offset = DataEncoder.EncodeList(dockingRotations, buffer, offset);
        offset = DataEncoder.Encode(visualDockingOffset, buffer, offset);
        offset = DataEncoder.Encode(visualPierLoadingOffset, buffer, offset);
        // Written last, so it is the field read behind the 1030 check.
        offset = DataEncoder.EncodeList(dockingLocations, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out isCustomisable, buffer, offset);
        offset = DataEncoder.Decode(out allowedAmount, buffer, offset);

        if (Game.instance.currentBundleVersion >= 267)
        {
            offset = DataEncoder.Decode(out zzz_mainDockingOffset, buffer, offset);
            offset = DataEncoder.Decode(out zzz_mainDockingRotation, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 538)
        {
            // Example: at version 600 the two lists and visualDockingOffset are read here, while
            // visualPierLoadingOffset and dockingLocations keep their initial values.
            offset = DataEncoder.DecodeList(out dockingOffsets, buffer, offset);
            offset = DataEncoder.DecodeList(out dockingRotations, buffer, offset);
            offset = DataEncoder.Decode(out visualDockingOffset, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 631)
        {
            offset = DataEncoder.Decode(out visualPierLoadingOffset, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1030)
        {
            // The decoded list replaces the empty list from the field initialiser.
            offset = DataEncoder.DecodeList(out dockingLocations, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }

    public List<BuildingPierDataInfoDockingLocation> dockingLocations = new List<BuildingPierDataInfoDockingLocation>();
}


/// <summary>
/// One docking location: a coordinate, a direction and a length, encoded in that order and read
/// back in the same order by Deserialise.
/// </summary>
public class BuildingPierDataInfoDockingLocation : ISerialisable
{
    public FloorIntVector2 coord;
    public FloorIntVector2 direction;
    public int length;

    /// <summary>
    /// Returns the offset just past the three values so the caller can continue from there.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(coord, buffer, offset);
        offset = DataEncoder.Encode(direction, buffer, offset);
        offset = DataEncoder.Encode(length, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out coord, buffer, offset);
        offset = DataEncoder.Decode(out direction, buffer, offset);
        offset = DataEncoder.Decode(out length, buffer, offset);
        return offset;
    }
}
