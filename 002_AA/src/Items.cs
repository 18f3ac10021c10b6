/*
 * Builds the item catalogue: an ItemID comparer, a ResourceInfo type that pairs each item type
 * with a category and an availability flag, and a factory that returns a new list of every
 * configured item on each call. ResourceInfo writes its category as one byte and then its
 * availability flag ahead of the base entity data, and reads them back in the same order, with the
 * flag gated on bundle version. GlobalInfo and MarketInfo pass ItemIDComparer.instance to their
 * ItemID-keyed dictionaries.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class ItemIDComparer : IEqualityComparer<ItemID> {
    public static ItemIDComparer instance = new ItemIDComparer();

    //////

    public bool Equals(ItemID x, ItemID y) {
        return x == y;
    }

    /// <summary>
    /// Uses the ID's integer value as its hash, so together with == keys are compared purely by
    /// value.
    /// </summary>
    public int GetHashCode(ItemID x) {
        return (int)x;
    }
}

public class ResourceInfo : EntityInfo {
    public ItemID typeId;
    public Item.Category category;

    /// <summary>
    /// Defaults to true; left out of JSON but still written in the binary form.
    /// </summary>
    [JsonIgnore]
    public bool isAvailable = true;

    //////

    [JsonIgnore]
    public override byte byteTypeId {
        get { return (byte)this.typeId; }
        set { this.typeId = (ItemID)value; }
    }

    public override string ToString() {
        return ReusableData.FormatString<ItemID, Item.Category, bool>("ItemInfo[{0}][{1}] isA:{2}", this.typeId, this.category, this.isAvailable);
    }

    public override int Serialise(byte[] buffer, int offset) {
        // The category is narrowed to one byte, so category values must fit in a byte; Deserialise
        // reads one byte and casts it back.
        offset = DataEncoder.Encode((byte)this.category, buffer, offset);
        offset = DataEncoder.Encode(this.isAvailable, buffer, offset);

        // Subclass fields come before the base entity data, so a reader must decode them first, as
        // Deserialise does.
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        byte categoryByte;
        offset = DataEncoder.Decode(out categoryByte, buffer, offset);
        this.category = (Item.Category)categoryByte;

        // For bundles below 265 no flag is read, so isAvailable keeps its initial value of true
        // and the next read is the base data.
        if (Game.instance.currentBundleVersion >= 265) {
            offset = DataEncoder.Decode(out this.isAvailable, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}

public class Items {
    public static List<ResourceInfo> Get() {
        // A new list is built on every call, so callers may change it without affecting later
        // calls. WOOL, WOOLEN_GARMENTS and LEATHER_GARMENTS are the only entries marked
        // unavailable, SAPLING is the only one with category _NONE, and every other entry keeps
        // the default availability of true.
        return new List<ResourceInfo>() {
            new ResourceInfo() { typeId = ItemID.PLANKS, category = Item.Category.CONSTRUCTION },
            new ResourceInfo() { typeId = ItemID.LOGS, category = Item.Category.CONSTRUCTION },
            new ResourceInfo() { typeId = ItemID.STONE, category = Item.Category.CONSTRUCTION },
            new ResourceInfo() { typeId = ItemID.SAPLING, category = Item.Category._NONE },
            new ResourceInfo() { typeId = ItemID.FISH, category = Item.Category.FOOD_SIMPLE },
            new ResourceInfo() { typeId = ItemID.EMPTY_FISH_BASKET, category = Item.Category.NON_GAME },
            new ResourceInfo() { typeId = ItemID.GLASS, category = Item.Category.CONSTRUCTION },
            new ResourceInfo() { typeId = ItemID.WHEAT, category = Item.Category.AGRICULTURE },
            new ResourceInfo() { typeId = ItemID.FLOUR, category = Item.Category.AGRICULTURE },
            new ResourceInfo() { typeId = ItemID.BREAD, category = Item.Category.FOOD_LUXURY },
            new ResourceInfo() { typeId = ItemID.WATER, category = Item.Category.WATER },
            new ResourceInfo() { typeId = ItemID.CHARCOAL, category = Item.Category.FUEL },
            new ResourceInfo() { typeId = ItemID.WOOL, category = Item.Category.INDUSTRY, isAvailable = false },
            new ResourceInfo() { typeId = ItemID.MEAT, category = Item.Category.FOOD_SIMPLE },
            new ResourceInfo() { typeId = ItemID.PAPER, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.BOOKS, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.IRON_ORE, category = Item.Category.RESOURCE },
            new ResourceInfo() { typeId = ItemID.COAL, category = Item.Category.FUEL },
            new ResourceInfo() { typeId = ItemID.WOOLEN_GARMENTS, category = Item.Category.CLOTHING, isAvailable = false },
            new ResourceInfo() { typeId = ItemID.IRON, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.LEATHER, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.QUARTZ, category = Item.Category.RESOURCE },
            new ResourceInfo() { typeId = ItemID.ARROWS, category = Item.Category.MILITARY },
            new ResourceInfo() { typeId = ItemID.CANNONBALLS, category = Item.Category.MILITARY },
            new ResourceInfo() { typeId = ItemID.STEEL, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.CLAY, category = Item.Category.RESOURCE },
            new ResourceInfo() { typeId = ItemID.BRICKS, category = Item.Category.CONSTRUCTION },
            new ResourceInfo() { typeId = ItemID.SALT, category = Item.Category.RESOURCE },
            new ResourceInfo() { typeId = ItemID.HIDE, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.LEATHER_GARMENTS, category = Item.Category.CLOTHING, isAvailable = false },
            new ResourceInfo() { typeId = ItemID.GOLD, category = Item.Category.RESOURCE },
            new ResourceInfo() { typeId = ItemID.BEER, category = Item.Category.ALCOHOL },
            new ResourceInfo() { typeId = ItemID.APPLES, category = Item.Category.AGRICULTURE },
            new ResourceInfo() { typeId = ItemID.CIDER, category = Item.Category.ALCOHOL },
            new ResourceInfo() { typeId = ItemID.TOOLS, category = Item.Category.INDUSTRY },
            new ResourceInfo() { typeId = ItemID.ENERGY_L1, category = Item.Category.ENERGY },
            new ResourceInfo() { typeId = ItemID.ENERGY_L2, category = Item.Category.ENERGY },
            new ResourceInfo() { typeId = ItemID.ENERGY_L3, category = Item.Category.ENERGY },
            new ResourceInfo() { typeId = ItemID.VEGETABLES, category = Item.Category.FOOD_SIMPLE },
            new ResourceInfo() { typeId = ItemID.MILK, category = Item.Category.AGRICULTURE },
            new ResourceInfo() { typeId = ItemID.COCOA_BEANS, category = Item.Category.AGRICULTURE },
            new ResourceInfo() { typeId = ItemID.CHOCOLATE, category = Item.Category.FOOD_LUXURY },
        };
    }
}
