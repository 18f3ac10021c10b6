/*
 * Announces a group of natural resources that is now available, with its resource type, group id
 * and amount. The amount can change after creation through UpdateAmount. The saved data is the
 * type, the group id and the amount, written in that order ahead of the base class's data.
 */
using UnityEngine;

public class Notification2NaturalResourceGroupAvailable : Notification2
{
    public override byte byteTypeId { get { return 18; } set { } }
    public NaturalResourceID naturalResourceTypeId;
    public int groupId;
    public int amount;

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(naturalResourceTypeId);
    }

    /// <summary>
    /// Replaces the stored amount and then calls OnChanged. The next GetMessage therefore puts the
    /// new number into the text, for example 40 instead of 25.
    /// </summary>
    public void UpdateAmount(int newAmount)
    {
        amount = newAmount;
        OnChanged();
    }

    public override string GetTitle()
    {
        var estr = base.GetTitle();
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
        return "[Notification2NaturalResourceGroupAvailable]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
        // The group id is carried through saving and loading even though no title or message text
        // here uses it.
        offset = DataEncoder.Encode(groupId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    /// <summary>
    /// Reads the fields in the same order Serialise wrote them. Any change to one method must be
    /// matched in the other, or every later field is read from the wrong bytes.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Decode(out groupId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
