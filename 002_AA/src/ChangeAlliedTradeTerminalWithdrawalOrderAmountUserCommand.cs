/// <summary>
/// Changes the withdrawal order for one item type at an allied trade terminal building. Process
/// resolves the building and returns false when it is missing or lacks allied trade terminal data;
/// otherwise it hands the item type and amount to UpdateWithdrawalOrder and returns its result.
/// GetFocusLayer gives the building's main base layer, or null once the building is gone. The uid,
/// item type and amount are serialised in that order before the base fields.
/// </summary>
public class ChangeAlliedTradeTerminalWithdrawalOrderAmountUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Change_Allied_Trade_Terminal_Withdrawal_Order_Amount; set { } }

	//FIELDS
	private int buildingUId;
	private ItemID itemTypeId;
	private int changeAmount;

	#region CONSTRUCT
	public ChangeAlliedTradeTerminalWithdrawalOrderAmountUserCommand() { }
	public ChangeAlliedTradeTerminalWithdrawalOrderAmountUserCommand(
		Building tradeTerminal,
		ItemID itemTypeId,
		int changeAmount)
	{
		this.buildingUId = tradeTerminal.uid;
		this.itemTypeId = itemTypeId;
		this.changeAmount = changeAmount;
	}
	#endregion

	public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		if (building?.alliedTradeTerminalData == null)
		{
			return false;
		}

		return building.alliedTradeTerminalData.UpdateWithdrawalOrder(this.itemTypeId, this.changeAmount);
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"buildingUId: {1}, " +
			"itemTypeId: {2}, " +
			"changeAmount: {3}",
			base.ToString(),
			this.buildingUId,
			this.itemTypeId,
			this.changeAmount);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.changeAmount, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	/// <summary>
	/// Decode order mirrors Serialise; swapping any two reads would misread every value that
	/// follows.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.changeAmount, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
