using UnityEngine;

/// <summary>
/// Adjusts one item's selling rule amount at a trade terminal building, using the same flow as the
/// purchase order command. The building is found by uid, and a missing building or missing trade
/// terminal data fails the command. Otherwise the result of UpdateSellingRule is returned. The
/// focus layer is the building's main base layer, and the three fields are serialised in
/// declaration order ahead of the base data.
/// </summary>
public class ChangeTradeTerminalSellingRuleAmountUserCommand : UserCommand {

	private int buildingUId;
	private ItemID itemTypeId;
	private int changeAmount;

	public override byte byteTypeId {
		get { return 91; }
		set { }
	}

	public ChangeTradeTerminalSellingRuleAmountUserCommand() {}

	public ChangeTradeTerminalSellingRuleAmountUserCommand(Building tradeTerminal, ItemID itemTypeId, int change) {
		this.buildingUId = tradeTerminal.uid;
		this.itemTypeId = itemTypeId;
		// The constructor argument named change is stored as changeAmount and passed on unchanged,
		// so negative values are carried as they are.
		this.changeAmount = change;
	}

	public override bool Process() {
		Building tradeTerminal = Game.instance.GetEntityByUId<Building>(buildingUId);
		// Both null cases are checked explicitly. The second is reached only when the building
		// exists, so it cannot throw.
		if (tradeTerminal == null || tradeTerminal.tradeTerminalData == null) {
			return false;
		}

		// Success depends entirely on UpdateSellingRule's return value.
		return tradeTerminal.tradeTerminalData.UpdateSellingRule(itemTypeId, changeAmount);
	}

	public override FloorTileLayer GetFocusLayer() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if (building == null) {
			return null;
		}
		return building.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return string.Format("{0} - buildingUId: {1}, itemTypeId: {2}, changeAmount: {3}", base.ToString(), buildingUId, itemTypeId, changeAmount);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(changeAmount, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// This reads the uid, item id and amount in the same order Serialise wrote them, and then
	/// reads the base command's data.
	/// </summary>
	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out changeAmount, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

}
