/*
 * Notification for the first unit of a resource being produced. The item type fills the item
 * placeholder in both title and message, botName fills the unit placeholder in the message, and
 * the icon comes from the item type. Both values are written ahead of the base fields, item first,
 * and Deserialise must read them back in that same order.
 */
using UnityEngine;

public class Notification2FirstResourceGenerated : Notification2
{
    public ItemID itemTypeId;
    public string botName;

    public override byte byteTypeId
    {
        get => (byte)Type.FIRST_RESOURCE_GENERATED;
        set { }
    }
    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(this.itemTypeId);
    }
    public override string GetTitle()
    {
        return base.GetTitle().Replace("<item>", this.itemTypeId.ToName());
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<unit>", this.botName).Replace("<item>", this.itemTypeId.ToName());
    }

    public override string ToString()
    {
        return "[Notification2FirstResourceGenerated]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.botName, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.botName, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
