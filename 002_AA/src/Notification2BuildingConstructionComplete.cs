/*
 * Notification for a completed building. When the entity uid resolves to a Building, the icon
 * comes from its type and age; otherwise it is the base null icon. The building placeholder
 * becomes the entity name wrapped in bd tags. It saves nothing beyond the base record.
 */
using UnityEngine;

public class Notification2BuildingConstructionComplete : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.BUILDING_CONSTRUCTION_COMPLETE;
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
        return base.GetMessage().Replace("<building>", "<bd>" + this.GetEntityName() + "</bd>");
    }

    public override string ToString()
    {
        return "[Notification2ConstructionComplete]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
