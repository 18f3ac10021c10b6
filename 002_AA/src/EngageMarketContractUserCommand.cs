/// <summary>
/// Engages a market contract for an item type at a trade terminal building. Only the building uid,
/// contract uid and item type are serialised. The building object itself is kept only on the
/// instance that built the command, and a decoded command looks it up from the uid the first time
/// Process runs.
/// </summary>
public class EngageMarketContractUserCommand : UserCommand {
    public override byte byteTypeId { get { return 93; } set { } }

    public Building tradeTerminal;
    public int buildingUId;

    public int marketContractUId;
    public ItemID itemTypeId;
    
    public EngageMarketContractUserCommand() { }
    public EngageMarketContractUserCommand(Building tradeTerminal, int marketContractUId, ItemID itemTypeId) {
        this.tradeTerminal = tradeTerminal;
        buildingUId = this.tradeTerminal.uid;
        
        this.marketContractUId = marketContractUId;
        this.itemTypeId = itemTypeId;
    }

    public override bool Process() {
        if (tradeTerminal == null) {
            tradeTerminal = Game.instance.GetEntityByUId<Building>(buildingUId);
        }
        
        // Refuses a terminal that is missing, destroyed or has no trade terminal data. Otherwise
        // the terminal's own engage call decides the result.
        if (tradeTerminal == null || tradeTerminal.isDestroyed || tradeTerminal.tradeTerminalData == null) return false;
       return tradeTerminal.tradeTerminalData.EngageMarketContract(marketContractUId, itemTypeId);
    }

    public override FloorTileLayer GetFocusLayer() {
        // Uses only the cached building, so a decoded command has no focus until Process has
        // resolved it.
        return tradeTerminal == null ? null : tradeTerminal.occupierData.mainBaseLayer;
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        
        offset = DataEncoder.Encode(marketContractUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        
        offset = DataEncoder.Decode(out marketContractUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
