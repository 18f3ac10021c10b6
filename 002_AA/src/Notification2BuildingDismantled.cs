/*
 * Notification for a dismantled building: it shows the type-and-age icon while the entity still
 * resolves to a Building and puts its name, wrapped in bd tags, into the message; it uses the base
 * save layout.
 */
using UnityEngine;

public class Notification2BuildingDismantled : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.BUILDING_DISMANTLED;
        set { }
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<building>", "<bd>" + this.GetEntityName() + "</bd>");
    }
    public override Sprite GetIcon()
    {
        var entity = this.GetEntity() as Building;
        if (entity != null)
            return IconManager.instance.GetSpriteIcon(entity.typeId, entity.age);
        return base.GetIcon();
    }
    public override string ToString()
    {
        return "[Notification2BuildingDismantled]";
    }
}
