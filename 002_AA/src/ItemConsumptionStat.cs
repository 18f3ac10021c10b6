/// <summary>
/// Holds one item requirement (a specific item or an item category) from a demand source, with the
/// amount needed, the consumption rate and an active flag, and writes it to and reads it from a
/// byte buffer. Only the six value fields are encoded; the building and roadBridge references are
/// not written and stay unset after loading. Deserialise reads fields in the same order Serialise
/// writes them, but skips those that older save versions never stored.
/// </summary>
public class ItemConsumptionStat : ISerialisable
{
	public ItemDemandBase.SourceType sourceType;
	public ItemID itemTypeId = ItemID._NONE;
	public Item.Category itemCategory;
	public bool isActive = true;
	public Building building;
	public RoadBridge roadBridge;

	public int amountRequired;

	public float consumptionRate;


	public override string ToString()
	{
		return ReusableData.FormatString<string, string, string, bool, int, float, Building>("ItemConsumptionStat {6} [{0}] {1},{2},isActive:{3},amount:{4},rate:{5}", sourceType.ToString(), itemTypeId.ToString(), itemCategory.ToString(), isActive, amountRequired, consumptionRate, building);
	}

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(sourceType, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(itemCategory, buffer, offset);
        offset = DataEncoder.Encode(amountRequired, buffer, offset);
        offset = DataEncoder.Encode(consumptionRate, buffer, offset);
        offset = DataEncoder.Encode(isActive, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // sourceType was first written at version 209; older saves keep the enum's default here.
        if (Game.instance.currentBundleVersion >= 209)
        {
            offset = DataEncoder.Decode(out sourceType, buffer, offset);
        }

        // Before version 299, itemTypeId stays ItemID._NONE and itemCategory keeps its default,
        // because those saves hold neither value.
        if (Game.instance.currentBundleVersion >= 299)
        {
            offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
            offset = DataEncoder.Decode(out itemCategory, buffer, offset);
        }

        // amountRequired and consumptionRate exist in every version, so they are read
        // unconditionally, between the two gated blocks.
        offset = DataEncoder.Decode(out amountRequired, buffer, offset);
        offset = DataEncoder.Decode(out consumptionRate, buffer, offset);

        // isActive follows the rate in the stream; saves older than 299 lack it, so the field
        // keeps its initial true.
        if (Game.instance.currentBundleVersion >= 299)
        {
            offset = DataEncoder.Decode(out isActive, buffer, offset);
        }

        return offset;
    }
}
