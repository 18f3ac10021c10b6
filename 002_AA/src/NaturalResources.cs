/*
 * Builds the default natural resource list of seven entries. Each entry yields the item with the
 * same name and has maxAmount 10. heightOccupation is not set here, so every entry keeps the class
 * default of 10. Each call returns a new list.
 */
using System.Collections.Generic;

public class NaturalResources {
    public static List<NaturalResourceInfo> Get() {
        List<NaturalResourceInfo> naturalResourceInfos = new List<NaturalResourceInfo>();

        // Every entry has to set outputItemTypeId itself. An entry that leaves it out gets the
        // ItemID default rather than its matching item.
        naturalResourceInfos.Add(new NaturalResourceInfo() { 
            typeId = NaturalResourceID.STONE,
            maxAmount = 10,
			outputItemTypeId = ItemID.STONE
        });

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.IRON_ORE,
            maxAmount = 10,
			outputItemTypeId = ItemID.IRON_ORE
		});

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.COAL,
            maxAmount = 10,
			outputItemTypeId = ItemID.COAL
		});

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.QUARTZ,
            maxAmount = 10,
			outputItemTypeId = ItemID.QUARTZ
		});

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.GOLD,
            maxAmount = 10,
			outputItemTypeId = ItemID.GOLD
		});

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.CLAY,
            maxAmount = 10,
			outputItemTypeId = ItemID.CLAY
		});

        naturalResourceInfos.Add(new NaturalResourceInfo() {
            typeId = NaturalResourceID.SALT,
            maxAmount = 10,
			outputItemTypeId = ItemID.SALT
		});

        return naturalResourceInfos;
    }
}
