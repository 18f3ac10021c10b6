/// <summary>
/// Adds a natural resource type and an entity to the base placement spec, with byte type id 1.
/// Serialise writes the entity through EncodeEntity, and Deserialise reads it back as an integer
/// uid into ppMountainMineUId. OnPostDeserialise then looks the entity up by that uid through
/// Game.instance; the default of -1 means the lookup is skipped and mountainMine stays unset.
/// </summary>
public class AI2MountainMinePlacementSpec : AI2BuildingPlacementSpec
{
	public NaturalResourceID naturalResourceTypeId;

	public Entity mountainMine;
	private int ppMountainMineUId = -1;

	override public byte byteTypeId { get { return 1; } set {} }
	
	public override void OnPostDeserialise(AI2LogicData logicData)
	{
		base.OnPostDeserialise(logicData);

		if(this.ppMountainMineUId > -1)
		{
			this.mountainMine = Game.instance.GetEntityByUId<Entity>(ppMountainMineUId);
		}
	}

	public override string ToString()
	{
		return string.Format("AI2FishingHutPlacementSpec {0}, nat:{1}",
			this.entranceCoord.ToString(), this.naturalResourceTypeId);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.naturalResourceTypeId,	buffer, offset);
		offset = DataEncoder.EncodeEntity(this.mountainMine,	buffer, offset);
	
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.naturalResourceTypeId,	buffer, offset);
		offset = DataEncoder.DecodeEntity(out this.ppMountainMineUId,	buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
