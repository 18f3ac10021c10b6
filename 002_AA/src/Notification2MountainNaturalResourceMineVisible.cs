/*
 * Reports a natural resource on a mountain, giving its type and amount. It fills both into the
 * base title and message text and shows the resource's own icon. Serialise writes the type and
 * then the amount before handing the remaining buffer to the base class, and Deserialise must read
 * them back in that same order.
 */
using UnityEngine;

public class Notification2MountainNaturalResourceMineVisible : Notification2
{
    /// <summary>
    /// Constant type value; the setter is empty, so assigning to it has no effect.
    /// </summary>
    public override byte byteTypeId { get { return 15; } set { } }
    public NaturalResourceID naturalResourceTypeId;
    public int amount;

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(naturalResourceTypeId);
    }

    public override string GetTitle()
    {
        var estr = base.GetTitle();
        // The title only takes the resource name; the amount appears only in the message.
        return estr.Replace("<nr>", naturalResourceTypeId.ToName());
    }

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        estr = estr.Replace("<natres>", naturalResourceTypeId.ToName());
        estr = estr.Replace("<amount>", amount.ToString());
        return estr;
    }

    public override string ToString()
    {
        return "[Notification2MountainNaturalResourceMineVisible]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
