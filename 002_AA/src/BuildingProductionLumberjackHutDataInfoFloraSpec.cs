/*
 * Maps one flora type to the item stacks it yields; the id is written first and then the list, and
 * Deserialise reads them in that order.
 */
using System.Collections.Generic;

public class BuildingProductionLumberjackHutDataInfoFloraSpec : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.floraTypeId, buffer, offset);
		offset = DataEncoder.EncodeList(this.outputItemStacks, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.floraTypeId, buffer, offset);
		offset = DataEncoder.DecodeList(out this.outputItemStacks, buffer, offset);
		return offset;
	}

	public FloraID floraTypeId;
	public List<ItemStack> outputItemStacks;
}
