/*
 * Notification that a colony boat's provisions are loaded. The icon is the boat type's icon when
 * the entity resolves to a TransportBoat, otherwise the base null icon. The boat placeholder
 * becomes the entity's name or Unknown, and only the base fields are saved.
 */
using UnityEngine;

public class Notification2ColonyBoatProvisionsLoaded : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.COLONY_BOAT_PROVISIONS_LOADED;
        set { }
    }
    public override Sprite GetIcon()
    {
        var entity = this.GetEntity() as TransportBoat;
        if (entity != null)
            return IconManager.instance.GetSpriteIcon(entity.typeId);
        return base.GetIcon();
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<boat>", this.GetEntityName());
    }

    public override string ToString()
    {
        return "[Notification2ColonyBoatProvisionsLoaded]";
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
