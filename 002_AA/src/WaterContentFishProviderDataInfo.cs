/*
 * Holds the settings of a fishing-water resource component: a shallow or deep location, the items
 * it yields, a tick count and an offset. It writes these into a save buffer and reads them back.
 * Both methods pass the running offset from one encoder call to the next and finish with the base
 * production data, so the field order must be identical in both.
 */
using System.Collections.Generic;

public class WaterContentFishProviderDataInfo : BuildingProductionDataInfo
{
    public WaterContentFishProviderDataInfo.LocationType locationType;
    public List<ItemStack> resourcesGenerated;
    public int processTicks;
    public FloorIntVector2 processOffset;

    public WaterContentFishProviderDataInfo()
    {
        typeId = EntityDataComponent.TypeID.WaterContent_Fish_Provider;
    }

    public enum LocationType // DO NOT CHANGE. SERIALIZED.
    {
        Shallow,
        Deep,
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(locationType, buffer, offset);
        offset = DataEncoder.EncodeList(resourcesGenerated, buffer, offset);
        offset = DataEncoder.Encode(processTicks, buffer, offset);
        offset = DataEncoder.Encode(processOffset, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Bundles older than 1300 never wrote the location, so it is not read and keeps its
        // current value, which is Shallow on a newly constructed object.
        if (SaveGameManager.currentDeserialiseBundleVersion >= 1300)
        {
            offset = DataEncoder.Decode(out locationType, buffer, offset);
        }
        offset = DataEncoder.DecodeList(out resourcesGenerated, buffer, offset);
        offset = DataEncoder.Decode(out processTicks, buffer, offset);
        offset = DataEncoder.Decode(out processOffset, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
