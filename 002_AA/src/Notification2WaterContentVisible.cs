/*
 * Announces one visible fishing spot. It saves no data of its own and finds the water content
 * through the base entity uid whenever it needs the icon or text, so it always reflects the
 * current entity. If the entity is missing or is not a WaterContent, the icon is null and the
 * placeholder is removed from the text.
 */
using UnityEngine;

public class Notification2WaterContentVisible : Notification2
{
    public override byte byteTypeId { get { return 33; } set { } }

    public override Sprite GetIcon()
    {
        // Looks the entity up on every call; no reference is kept between calls.
        var wat = Game.instance.GetEntityByUId<Entity>(entityUId) as WaterContent;
        if (wat == null)
            return null;

        return IconManager.instance.GetSpriteIcon(wat.typeId);
    }

    public override string GetTitle()
    {
        var wat = Game.instance.GetEntityByUId<Entity>(entityUId) as WaterContent;
        // When no WaterContent is found, null is passed to Replace, which removes every
        // "<fishinglocation>" from the title.
        return base.GetTitle().Replace("<fishinglocation>", wat != null ? wat.typeId.ToName() : null);
    }

    public override string GetMessage()
    {
        var wat = Game.instance.GetEntityByUId<Entity>(entityUId) as WaterContent;
        return base.GetMessage().Replace("<fishinglocation>", wat != null ? wat.typeId.ToName() : null);
    }

    public override string ToString()
    {
        return "[Notification2WaterContentVisible]";
    }

    /// <summary>
    /// Only the base data is written, since the spot is found again from the entity uid.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
