using System.Collections.Generic;

/// <summary>
/// Where an AI player plans to put one building: the entrance coord, rotation and flip that
/// CreateBuildingUserCommand takes. Reserve claims the building's tiles in the AI's coord
/// reservations (subclasses add their fields); AddEntry records each claim so that the spec finds
/// its entries again after loading. byteTypeId is the spec's Type and tags it in saved data.
/// </summary>
public abstract class AI2BuildingPlacementSpec : IExtSerialisable
{
    /// <summary>
    /// Saved as a byte; existing numbers must not change.
    /// </summary>
    public enum Type
    {
        Fishing_Hut = 0,
        Mountain_Mine = 1,
        Sheep_Farm = 2,
        Orchard = 3,
        Wheat_Farm = 4,
        Cow_Farm = 5,
        Harbour = 6,
        _None = 255
    }

    /// <summary>
    /// Why a placement search found fewer field tiles than wanted. _Unset means no limit was hit.
    /// </summary>
    public enum LimitedReason
    {
        _Unset,
        _AnythingElse
    }

    public FloorIntVector2 entranceCoord;
    public FloorIntVector2 rotation = FloorIntVector2.DEFAULT_ROTATION;
    public bool isFlipped;

    /// <summary>
    /// The coords this spec reserved and the entry it reserved each with, index for index.
    /// </summary>
    private List<FloorIntVector2> entryCoords = new List<FloorIntVector2>();
    private List<AI2CoordReservationEntry> entries = new List<AI2CoordReservationEntry>();
    /// <summary>
    /// Entry uids read by Deserialise, matched to the AI's reservations in OnPostDeserialise.
    /// </summary>
    private List<int> ppEntryUIds = new List<int>();

    public abstract byte byteTypeId { get; set; }

    public Type type { get { return (Type)byteTypeId; } }

    public BuildingID GetBuildingTypeId()
    {
        switch (type)
        {
            case Type.Fishing_Hut:
                return BuildingID.Fishing_Hut;
            case Type.Mountain_Mine:
                return BuildingID.Shaft_Mine;
            case Type.Sheep_Farm:
                return BuildingID.Sheep_Farm;
            case Type.Orchard:
                return BuildingID.Orchard;
            case Type.Wheat_Farm:
                return BuildingID.Wheat_Farm;
            case Type.Cow_Farm:
                return BuildingID.Cow_Farm;
            case Type.Harbour:
                return BuildingID.Harbour;
            default:
                return BuildingID.Any;
        }
    }

    public AI2CoordReservationEntry.Type GetReservationType()
    {
        switch (type)
        {
            case Type.Fishing_Hut:
                return AI2CoordReservationEntry.Type.Fishing_Hut;
            case Type.Mountain_Mine:
                return AI2CoordReservationEntry.Type.Mountain_Mine;
            case Type.Sheep_Farm:
                return AI2CoordReservationEntry.Type.Sheep_Farm;
            case Type.Orchard:
                return AI2CoordReservationEntry.Type.Orchard;
            case Type.Wheat_Farm:
                return AI2CoordReservationEntry.Type.Wheat_Farm;
            case Type.Cow_Farm:
                return AI2CoordReservationEntry.Type.Cow_Farm;
            case Type.Harbour:
                return AI2CoordReservationEntry.Type.Harbour;
            default:
                return AI2CoordReservationEntry.Type.None;
        }
    }

    /// <summary>
    /// Resolves the saved entry uids against the AI's reservations; entries no longer found are
    /// dropped.
    /// </summary>
    public virtual void OnPostDeserialise(AI2LogicData logicData)
    {
        List<FloorIntVector2> savedCoords = new List<FloorIntVector2>(entryCoords);
        entryCoords.Clear();
        entries.Clear();
        for (int i = 0; i < savedCoords.Count && i < ppEntryUIds.Count; i++)
        {
            AI2CoordReservationEntry entry = logicData.FindCoordReservationEntry(savedCoords[i], ppEntryUIds[i]);
            if (entry != null)
            {
                AddEntry(entry, savedCoords[i]);
            }
        }
        ppEntryUIds.Clear();
    }

    /// <summary>
    /// Reserves the building's footprint for entity (null while the building is only planned). The
    /// entrance stays open to roads; the footprint blocks them. The footprint is each base offset
    /// of the building moved one tile forward and turned by rotation, from the entrance coord, as
    /// the placement searches lay it out.
    /// </summary>
    public virtual void Reserve(AI2LogicData logicData, Entity entity = null)
    {
        AI2CoordReservationEntry.Type reservationType = GetReservationType();
        ReserveOne(logicData, entranceCoord, reservationType, entity, false);
        BuildingID buildingTypeId = GetBuildingTypeId();
        if (buildingTypeId == BuildingID.Any)
        {
            return;
        }
        foreach (BuildingBaseOffset baseOffset in buildingTypeId.ToInfo().baseOffsets)
        {
            FloorIntVector2 coord = entranceCoord + FloorIntVector2.Rotate(baseOffset.coord + new FloorIntVector2(0, 1), rotation);
            if (coord != entranceCoord)
            {
                ReserveOne(logicData, coord, reservationType, entity, true);
            }
        }
    }

    private void ReserveOne(AI2LogicData logicData, FloorIntVector2 coord, AI2CoordReservationEntry.Type reservationType, Entity entity, bool isRoadPathBlocked)
    {
        AI2CoordReservationEntry entry = logicData.GetCoordReservationEntry();
        entry.type = reservationType;
        entry.entity = entity;
        entry.isRoadPathBlocked = isRoadPathBlocked;
        logicData.ReserveCoord(coord, entry);
        AddEntry(entry, coord);
    }

    /// <summary>
    /// Records a reservation this spec made, so that it is kept with the spec.
    /// </summary>
    public void AddEntry(AI2CoordReservationEntry entry, FloorIntVector2 coord)
    {
        entries.Add(entry);
        entryCoords.Add(coord);
    }

    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(entranceCoord, buffer, offset);
        offset = DataEncoder.EncodeRotation(rotation, buffer, offset);
        offset = DataEncoder.Encode(isFlipped, buffer, offset);
        offset = DataEncoder.EncodeList(entryCoords, buffer, offset);
        List<int> entryUIds = new List<int>(entries.Count);
        foreach (AI2CoordReservationEntry entry in entries)
        {
            entryUIds.Add(entry.uid);
        }
        offset = DataEncoder.EncodeList(entryUIds, buffer, offset);
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out entranceCoord, buffer, offset);
        offset = DataEncoder.DecodeRotation(out rotation, buffer, offset);
        offset = DataEncoder.Decode(out isFlipped, buffer, offset);
        offset = DataEncoder.DecodeList(out entryCoords, buffer, offset);
        offset = DataEncoder.DecodeList(out ppEntryUIds, buffer, offset);
        return offset;
    }
}
