/// <summary>
/// Names a group of items by a single item type or by an item category, carries an id, and encodes
/// id, type and category in that order. Two groups are equal when this group's type is not _NONE
/// and matches the other's, or when its category is not the default and matches; only this side's
/// fields are checked for being set. For example, a group with type _NONE and category X equals one
/// with type LOGS and category X through the category.
/// </summary>
public class ItemSpecGroup : ISerialisable {
    public int id;
    public ItemID itemTypeId = ItemID._NONE;
    public Item.Category itemCategory;

    //////

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }

        ItemSpecGroup p = obj as ItemSpecGroup;
        if ((object)p == null) {
            return false;
        }

        return ((this.itemTypeId != ItemID._NONE) && (this.itemTypeId == p.itemTypeId)) ||
            ((this.itemCategory != default(Item.Category)) && (this.itemCategory == p.itemCategory));
    }

    public bool Equals(ItemSpecGroup p) {
        if (p == null) {
            return false;
        }

        return ((this.itemTypeId != ItemID._NONE) && (this.itemTypeId == p.itemTypeId)) ||
            ((this.itemCategory != default(Item.Category)) && (this.itemCategory == p.itemCategory));
    }

    public override int GetHashCode() {
        // Groups can be equal through either the item type or the category, so all groups share one hash code.
        return 0;
    }

    //////

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(id, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(itemCategory, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out id, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out itemCategory, buffer, offset);

        return offset;
    }
}
