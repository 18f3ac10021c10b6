/*
 * Counts, per unit, how many of each item type it has handled and records the tick it was created.
 * OnCreation stamps the birth tick, RegisterItem adds to the per-type tally, and Serialise and
 * Deserialise write and read both fields before the base type id.
 */
using System.Collections.Generic;

public class UnitLifetimeStatsData : EntityDataComponent {
    public int birthTick;
    /// <summary>
    /// Keyed through ItemIDComparer; a type appears only after its first RegisterItem call.
    /// </summary>
    public Dictionary<ItemID, int> itemStats = new Dictionary<ItemID, int>(new ItemIDComparer());

    public UnitLifetimeStatsData() {
        typeId = TypeID.Unit_Lifetime_Stats;
    }

    public override void OnCreation(Entity entity) {
        // Taken from the current game tick at creation, so age can be derived later as the current
        // tick minus this value.
        birthTick = Game.instance.gameTick;
        base.OnCreation(entity);
    }

    public void RegisterItem(Item item) {
        int num = 0;
        // Increments an existing count or starts a new type at 1; for example, three registrations
        // of one type leave a count of 3.
        if (itemStats.TryGetValue(item.typeId, out num))
            itemStats[item.typeId] = num + 1;
        else
            itemStats.Add(item.typeId, 1);
    }

    public override int Serialise(byte[] buffer, int offset) {
        // The map must be written before birthTick because Deserialise reads them in that order.
        offset = DataEncoder.Encode(itemStats, buffer, offset);
        offset = DataEncoder.Encode(birthTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out itemStats, buffer, offset);
        offset = DataEncoder.Decode(out birthTick, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
