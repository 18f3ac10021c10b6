/// <summary>
/// Command that asks a trade terminal building to drop a market contract for an item. It carries
/// the building's uid so the terminal can be found again after the command is rebuilt from bytes.
/// Its own fields are encoded before the base UserCommand header, and its type byte is fixed at 94,
/// the value of Unengage_Market_Contract.
/// </summary>
public class UnengageMarketContractUserCommand : UserCommand
{
	public Building tradeTerminal;

	public int buildingUId;

	public int marketContractUId;

	public ItemID itemTypeId;

	/// <summary>
	/// The setter discards writes, so the type byte cannot be changed from outside.
	/// </summary>
	public override byte byteTypeId {
		get
		{
			return 94;
		}
		set
		{
		}
	}

	public UnengageMarketContractUserCommand()
	{
	}

	public UnengageMarketContractUserCommand(Building tradeTerminal, int marketContractUId, ItemID itemTypeId)
	{
		this.tradeTerminal = tradeTerminal;
		buildingUId = this.tradeTerminal.uid;
		this.marketContractUId = marketContractUId;
		this.itemTypeId = itemTypeId;
	}

	public override bool Process()
	{
		if (tradeTerminal == null)
		{
			// After Deserialise only buildingUId is set, so the reference is resolved here on
			// first use.
			tradeTerminal = Game.instance.GetEntityByUId<Building>(buildingUId);
		}
		// Returns false without touching the terminal when the building is missing, destroyed or
		// has no trade terminal data.
		if (tradeTerminal == null || tradeTerminal.isDestroyed || tradeTerminal.tradeTerminalData == null) return false;
		return tradeTerminal.tradeTerminalData.UnengageMarketContract(marketContractUId, itemTypeId);
	}

	public override FloorTileLayer GetFocusLayer()
	{
		// Gives null while the terminal has not yet been resolved.
		return tradeTerminal == null ? null : tradeTerminal.occupierData.mainBaseLayer;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(marketContractUId, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out marketContractUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
