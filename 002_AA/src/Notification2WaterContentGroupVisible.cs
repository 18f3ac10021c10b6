/*
 * Announces that a group of fishing spots has become visible, identified only by its water content
 * type. That type fills "<fish>" in both title and message, picks the icon, and is the only field
 * saved before the base data.
 */
using UnityEngine;

public class Notification2WaterContentGroupVisible : Notification2
{
    public override byte byteTypeId { get { return 34; } set { } }
    public WaterContentID waterContentTypeId;

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(waterContentTypeId);
    }

    public override string GetTitle()
    {
        var estr = base.GetTitle();
        // The title and the message use the same placeholder, so one template word covers both.
        return estr.Replace("<fish>", waterContentTypeId.ToName());
    }

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        return estr.Replace("<fish>", waterContentTypeId.ToName());
    }

    public override string ToString()
    {
        return "[Notification2WaterContentGroupVisible]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(waterContentTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out waterContentTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
