/*
 * Notification that a military building is occupied. When the entity resolves to a Building, the
 * icon comes from its type and age, and the building placeholder becomes its name in bd tags.
 * Nothing is saved beyond the base record.
 */
using UnityEngine;

public class Notification2MilitaryBuildingOccupied : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.MILITARY_BUILDING_OCCUPIED;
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
        return "[Notification2MilitaryBuildingOccupied]";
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
