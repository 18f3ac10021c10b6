// Token: 0x02000D68 RID: 3432
public class EntityLifetimeStatsData : EntityDataComponent
{
	// Token: 0x06005F0F RID: 24335 RVA: 0x002C7131 File Offset: 0x002C5331
	public EntityLifetimeStatsData()
	{
		// Subclasses overwrite this type id in their own constructors, which run after this one.
		this.typeId = EntityDataComponent.TypeID.Lifetime_Stats;
	}

	// Token: 0x06005F10 RID: 24336 RVA: 0x0042D62B File Offset: 0x0042B82B
	public override void OnCreation(Entity entity)
	{
		base.OnCreation(entity);
		// Stamps the current game tick once at creation; loading restores the saved tick instead.
		this.creationTick = Game.instance.gameTick;
	}

	// Token: 0x06005F11 RID: 24337 RVA: 0x0042D644 File Offset: 0x0042B844
	public override int Serialise(byte[] buffer, int offset)
	{
		// The tick is written before base data, matching the read order in Deserialise.
		offset = DataEncoder.Encode(this.creationTick, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	// Token: 0x06005F12 RID: 24338 RVA: 0x0042D25B File Offset: 0x0042B45B
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.creationTick, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	// Token: 0x04005D43 RID: 23875
	public int creationTick;
}
