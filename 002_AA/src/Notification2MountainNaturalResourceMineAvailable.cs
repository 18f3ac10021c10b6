/*
 * Notification that a mountain natural resource mine is available. The resource type fills the nr
 * placeholder in the title and the natres placeholder in the message, amount fills the amount
 * placeholder, and the icon comes from the resource type. Resource type and amount are written
 * before the base fields in that order, and Deserialise reads them back the same way before
 * handing the rest to the base.
 */
using UnityEngine;

public class Notification2MountainNaturalResourceMineAvailable : Notification2
{
    public NaturalResourceID naturalResourceTypeId;
    public int amount;

    public override byte byteTypeId
    {
        get => (byte)Type.MOUNTAIN_NATURAL_RESOURCE_MINE_AVAILABLE;
        set { }
    }
    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(this.naturalResourceTypeId);
    }
    public override string GetTitle()
    {
        return base.GetTitle().Replace("<nr>", this.naturalResourceTypeId.ToName());
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<natres>", this.naturalResourceTypeId.ToName()).Replace("<amount>", this.amount.ToString());
    }

    public override string ToString()
    {
        return "[Notification2MountainNaturalResourceMineAvailable]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
