/*
 * Notification for a building upgrade: besides the building icon and the bd-wrapped name, it fills
 * the age placeholder from the saved age value. The age is written ahead of the base fields and
 * read back from the same position, so it must come first in both methods.
 */
using UnityEngine;

public class Notification2BuildingUpgradeComplete : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.BUILDING_UPGRADE_COMPLETE;
        set { }
    }

    public override Sprite GetIcon()
    {
        var entity = this.GetEntity() as Building;
        if (entity != null)
            return IconManager.instance.GetSpriteIcon(entity.typeId, entity.age);
        return base.GetIcon();
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<building>", "<bd>" + this.GetEntityName() + "</bd>").Replace("<age>", this.age.ToName());
    }

    public override string ToString()
    {
        return "[Notification2BuildingUpgradeComplete]";
    }

    public Age age;

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.age, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.age, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
