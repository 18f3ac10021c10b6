/*
 * Notification that colony boat provisions are ready: it always shows the general boat sprite and
 * puts the entity's name, or Unknown, in place of the building placeholder; only the base fields
 * are saved.
 */
using UnityEngine;

public class Notification2ColonyBoatProvisionsReady : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.COLONY_BOAT_PROVISIONS_READY;
        set { }
    }
    public override Sprite GetIcon()
    {
        return IconManager.instance.generalBoatSpr;
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<building>", this.GetEntityName());
    }

    public override string ToString()
    {
        return "[Notification2ColonyBoatProvisionsReady]";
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
