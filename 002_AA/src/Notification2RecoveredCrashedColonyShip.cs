/*
 * Marks the recovery of a crashed colony ship and always shows the Crashed_Colony_Ship flora icon.
 * It adds no fields or text of its own, so the base class handles saving and loading.
 */
using UnityEngine;

public class Notification2RecoveredCrashedColonyShip : Notification2
{
    public override byte byteTypeId { get { return 32; } set { } }

    public override Sprite GetIcon()
    {
        return IconManager.instance.GetSpriteIcon(FloraID.Crashed_Colony_Ship);
    }

    public override string ToString()
    {
        return "[Notification2RecoveredCrashedColonyShip]";
    }
}
