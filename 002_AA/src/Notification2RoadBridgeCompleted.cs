/*
 * Announces a finished road bridge. It takes the icon from the bridge's type when the
 * notification's entity is a RoadBridge and otherwise uses the base icon.
 */
using UnityEngine;

public class Notification2RoadBridgeCompleted : Notification2
{
    public override byte byteTypeId { get { return 30; } set { } }

    public override Sprite GetIcon()
    {
        var road = GetEntity() as RoadBridge;
        if (road != null)
            return IconManager.instance.GetSpriteIcon(road.typeId);
        return base.GetIcon();
    }

    public override string ToString()
    {
        return "[Notification2RoadBridgeCompleted]";
    }
}
