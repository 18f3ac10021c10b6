/*
 * Announces that a group of natural resources has become visible. It uses the same fields, text
 * placeholders and byte layout as the "available" form and differs only in its type value.
 * UpdateAmount lets the shown amount follow changes to the group without building a new
 * notification.
 */
using UnityEngine;

public class Notification2NaturalResourceGroupVisible : Notification2
{
    public override byte byteTypeId { get { return 17; } set { } }
    public NaturalResourceID naturalResourceTypeId;
    public int groupId;
    public int amount;

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(naturalResourceTypeId);
    }

    /// <summary>
    /// Sets the amount that GetMessage substitutes for "&lt;amount&gt;" and then calls OnChanged.
    /// </summary>
    public void UpdateAmount(int newAmount)
    {
        amount = newAmount;
        OnChanged();
    }

    public override string GetTitle()
    {
        var estr = base.GetTitle();
        // "<nr>" in the title and "<natres>" in the message both resolve to the same resource
        // name.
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
        return "[Notification2NaturalResourceGroupVisible]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Encode(groupId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        // Reads the resource type, then the group id, then the amount, mirroring Serialise before
        // the base data.
        offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Decode(out groupId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
