/*
 * Reports a finished research. It saves the tech type and uses it for both the icon and the
 * research name in the message. The message also names the notification's entity, so it needs both
 * the saved tech type and the base entity data.
 */
using UnityEngine;

public class Notification2TechResearchComplete : Notification2
{
    public override byte byteTypeId { get { return 1; } set { } }
    public TechID techTypeId;

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(techTypeId);
    }

    public override string GetMessage()
    {
        // Each placeholder is replaced by a tagged value. For example, "<research>" becomes
        // "<res>" + tech name + "</res>", and "<building>" becomes the entity name wrapped in
        // "<bd>" and "</bd>".
        return base.GetMessage().Replace("<research>", "<res>" + techTypeId.ToName() + "</res>").Replace("<building>", "<bd>" + GetEntityName() + "</bd>");
    }

    public override string ToString()
    {
        return "[Notification2TechResearchComplete]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(techTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out techTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
