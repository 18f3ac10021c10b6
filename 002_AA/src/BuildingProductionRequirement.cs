/*
 * One input a production building needs: an item, a category, an animal, a miscellaneous category
 * or natural resources, together with an amount. Clone copies all seven fields into a new
 * instance. Serialise writes them in a fixed order that differs from the field order, and
 * Deserialise must match it.
 */
using System;

[Serializable]
public class BuildingProductionRequirement : ISerialisable
{
	public BuildingProductionRequirement Clone()
    {
        return new BuildingProductionRequirement()
        {
            itemTypeId = this.itemTypeId,
            itemCategory = this.itemCategory,
            animalTypeId = this.animalTypeId,
            naturalResourceTypeId = this.naturalResourceTypeId,
            individualNaturalResourceTypeId = this.individualNaturalResourceTypeId,
            miscCatTypeId = this.miscCatTypeId,
            amount = this.amount
        };
    }

	public int Serialise(byte[] buffer, int offset)
	{
		// miscCatTypeId is written before naturalResourceTypeId here, and Deserialise reads them
		// in that same order.
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.itemCategory, buffer, offset);
		offset = DataEncoder.Encode(this.animalTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.miscCatTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Encode(individualNaturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.amount, buffer, offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		// Bundles before 168 carry no category, and those before 123 carry no individual natural
		// resource. Skipped fields keep their previous values, which on a new instance are the
		// enum default and _NONE.
		if (Game.instance.currentBundleVersion >= 168)
		{
			offset = DataEncoder.Decode(out this.itemCategory, buffer, offset);
		}
		offset = DataEncoder.Decode(out this.animalTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.miscCatTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.naturalResourceTypeId, buffer, offset);
		if (Game.instance.currentBundleVersion >= 123)
		{
			offset = DataEncoder.Decode(out individualNaturalResourceTypeId, buffer, offset);
		}
		offset = DataEncoder.Decode(out this.amount, buffer, offset);
		return offset;
	}

	public ItemID itemTypeId = ItemID._NONE;
	public Item.Category itemCategory;
	public AnimalID animalTypeId = AnimalID._NONE;
	public NaturalResourceID naturalResourceTypeId = NaturalResourceID._NONE;
	public NaturalResourceID individualNaturalResourceTypeId = NaturalResourceID._NONE;
	public Game.MiscellaneousCategory miscCatTypeId = Game.MiscellaneousCategory._NONE;
	public int amount;
}
