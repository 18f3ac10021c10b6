/*
 * Notification for a finished boat. Besides the base entity uid, whose name fills the building
 * placeholder, it keeps a direct Boat reference. The boat uid is written ahead of the base fields
 * and turned back into the reference in OnPostDeserialise, with -1 meaning no boat. When the boat
 * is missing, the icon falls back to the base icon and the boat placeholder reads boat.
 */
using System;
using UnityEngine;

public class Notification2BoatConstructionComplete : Notification2
{
    public Boat boat;
    private int ppBoatUId = -1;

    public override byte byteTypeId
    {
        get => (byte)Type.BOAT_CONSTRUCTION_COMPLETE;
        set { }
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        if (this.ppBoatUId > -1)
            this.boat = Game.instance.GetEntityByUId<Boat>(this.ppBoatUId);
    }
    public override Sprite GetIcon()
    {
        if (this.boat == null)
            return base.GetIcon();
        return IconManager.instance.GetSpriteIcon(this.boat.typeId);
    }
    public override string GetMessage()
    {
        return base.GetMessage().Replace("<boat>", this.boat != null ? this.boat.GetName() : "boat").Replace("<building>", this.GetEntityName());
    }

    public override string ToString()
    {
        return "[Notification2BoatConstructionComplete]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.boat != null ? this.boat.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.ppBoatUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
