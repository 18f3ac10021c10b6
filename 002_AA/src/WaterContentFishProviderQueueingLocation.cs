/// <summary>
/// Records one waiting spot beside a fishing location: its floor coordinate, the tick when a boat
/// started waiting there, and the boat that holds it. The boat is written as an entity reference;
/// Deserialise stores only its uid in ppBoatUId, and OnPostDeserialise resolves it once entities
/// exist, looking it up only when the uid is above -1. Serialise and Deserialise use the same
/// order: coordinate, tick, boat.
/// </summary>
public class WaterContentFishProviderQueueingLocation : ISerialisable {
    public FloorIntVector2 coord;
    public int startedQueueingTick;
    public FishingBoat boat;

    public void OnPostDeserialise() {
        if (ppBoatUId > -1) {
            boat = Game.instance.GetEntityByUId<FishingBoat>(ppBoatUId);
        }
    }

    public override string ToString() {
        return $"{nameof(WaterContentFishProviderQueueingLocation)}[{coord}] boat:{(boat != null ? boat.ToString() : "-")}";
    }

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(coord, buffer, offset);
        offset = DataEncoder.Encode(startedQueueingTick, buffer, offset);
        offset = DataEncoder.EncodeEntity(boat, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out coord, buffer, offset);
        offset = DataEncoder.Decode(out startedQueueingTick, buffer, offset);
        offset = DataEncoder.DecodeEntity(out ppBoatUId, buffer, offset);
        return offset;
    }

    int ppBoatUId = -1;
}
