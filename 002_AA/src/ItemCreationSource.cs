/// <summary>
/// Marker types that record where an item comes from. Each subclass of the empty base holds one
/// identifier of its source: animal, item type, natural resource, flora, flora category or
/// structure. The fish and water variants carry no data, so their type alone names the source.
/// </summary>
public class ItemCreationSource {
}

public class AnimalItemCreationSource : ItemCreationSource {
    public AnimalID animalId;
}

public class ItemItemCreationSource : ItemCreationSource {
    public ItemID itemTypeId;
}

public class NaturalResourceItemCreationSource : ItemCreationSource {
    public NaturalResourceID naturalResourceId;
}

public class FloraItemCreationSource : ItemCreationSource {
    public FloraID floraId;
}

public class FloraCategoryItemCreationSource : ItemCreationSource {
    public Flora.Category category;
}

public class FishItemCreationSource : ItemCreationSource {
}

public class WaterItemCreationSource : ItemCreationSource {
}

public class StructureItemCreationSource : ItemCreationSource {
    public StructureID structureId;
}
