/*
 * Describes a building's active needs. Each BuildingActiveNeedInfo records an item category or a
 * specific item, an energy potential, a consumption time and its requirements.
 * BuildingActiveNeedsInfo keeps a list of these entries as a Building_Active_Needs component, sums
 * their energy and encodes the list before its base storage data.
 */
using System.Collections.Generic;

public class BuildingActiveNeedInfo : ISerialisable
{
    public bool isNew;

    public Item.Category itemCategory;

    public ItemID itemTypeId = ItemID._NONE;

    public float energyPotential;

    public float consumptionTime;

    public List<Requirement> requirements = new List<Requirement>();

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isNew, buffer, offset);
        offset = DataEncoder.Encode(itemCategory, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(energyPotential, buffer, offset);
        offset = DataEncoder.Encode(consumptionTime, buffer, offset);
        offset = DataEncoder.EncodeList(requirements, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Fields are read in Serialise's order, but isNew is skipped when currentBundleVersion is
    /// below 76 and itemTypeId when it is below 135. In those cases the fields keep their current
    /// values, which for a new object are false and ItemID._NONE. Serialise always writes both
    /// fields, so any field added later needs the same kind of guard here.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 76)
        {
            offset = DataEncoder.Decode(out isNew, buffer, offset);
        }
        offset = DataEncoder.Decode(out itemCategory, buffer, offset);
        if (Game.instance.currentBundleVersion >= 135)
        {
            offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        }
        offset = DataEncoder.Decode(out energyPotential, buffer, offset);
        offset = DataEncoder.Decode(out consumptionTime, buffer, offset);
        offset = DataEncoder.DecodeList(out requirements, buffer, offset);
        return offset;
    }
}

public class BuildingActiveNeedsInfo : EntityStorageDataInfo
{
    public List<BuildingActiveNeedInfo> needs = new List<BuildingActiveNeedInfo>();

    public BuildingActiveNeedsInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Active_Needs;
    }

    /// <summary>
    /// Adds up energyPotential from the end of the list to the start. An empty list gives 0, and
    /// needs of 1.5 and 2 give 3.5.
    /// </summary>
    public float GetTotalEnergyPotential()
    {
        float total = 0f;
        int index = needs.Count;
        while (index-- > 0)
        {
            total += needs[index].energyPotential;
        }
        return total;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(needs, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out needs, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
