/*
 * Extends a flag's lifetime stats with a count of registered items per item type, saved before the
 * inherited creation tick.
 */
using System.Collections.Generic;

// Token: 0x02000D79 RID: 3449
public class FlagLifetimeStatsData : EntityLifetimeStatsData
{
	// Token: 0x06005FE6 RID: 24550 RVA: 0x00431350 File Offset: 0x0042F550
	public FlagLifetimeStatsData()
	{
		// Runs after the base constructor, so the Flag_Lifetime_Stats id replaces Lifetime_Stats.
		this.typeId = EntityDataComponent.TypeID.Flag_Lifetime_Stats;
	}

	// Token: 0x06005FE7 RID: 24551 RVA: 0x0042D625 File Offset: 0x0042B825
	public override void OnPostDeserialise(Entity entity)
	{
		base.OnPostDeserialise(entity);
	}

	// Token: 0x06005FE8 RID: 24552 RVA: 0x00431360 File Offset: 0x0042F560
	public void RegisterItem(Item item)
	{
		// Adds one to the count for the item's type, starting a new entry at 1; for example, two
		// items of one type give 2.
		int count = 0;
		if (this.itemStats.TryGetValue(item.typeId, out count))
		{
			this.itemStats[item.typeId] = count + 1;
			return;
		}
		this.itemStats.Add(item.typeId, 1);
	}

	// Token: 0x06005FE9 RID: 24553 RVA: 0x003EEFCB File Offset: 0x003ED1CB
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.itemStats, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	// Token: 0x06005FEA RID: 24554 RVA: 0x003BB45D File Offset: 0x003B965D
	public override int Deserialise(byte[] buffer, int offset)
	{
		// Replaces the dictionary with the decoded one.
		offset = DataEncoder.Decode(out this.itemStats, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	// Token: 0x04005D5B RID: 23899
	public Dictionary<ItemID, int> itemStats = new Dictionary<ItemID, int>(new ItemIDComparer());
}
