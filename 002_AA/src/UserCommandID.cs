/// <summary>
/// Command ids some command classes name their byteTypeId by; each is its UserCommand.Type number,
/// so saved and sent commands keep the ids they always had.
/// </summary>
public enum UserCommandID
{
	/// <summary>
	/// Each member takes its value from the UserCommand.Type member it casts, so the two enums
	/// agree by number. Reordering or renumbering UserCommand.Type moves these values with it.
	/// </summary>
	Add_Allied_Trade_Terminal_Contribution_Rule = (int)UserCommand.Type.Add_Allied_Trade_Terminal_Contribution_Rule,
	Add_Allied_Trade_Terminal_Withdrawal_Order = (int)UserCommand.Type.Add_Allied_Trade_Terminal_Withdrawal_Order,
	Add_Boat_Transport_Rule = (int)UserCommand.Type.Add_Boat_Transport_Rule,
	Assign_Harbour_Expedition_Ship = (int)UserCommand.Type.Assign_Harbour_Expedition_Ship,
	/// <summary>
	/// The name here spells Roadbridge as one word, while the Type member is
	/// Assign_Road_Bridge_Construction_Depot. Only the numeric value links the two, so a lookup by
	/// name across the enums would not find it.
	/// </summary>
	Assign_Roadbridge_Construction_Depot = (int)UserCommand.Type.Assign_Road_Bridge_Construction_Depot,
	Auto_Draw_Structures = (int)UserCommand.Type.Auto_Draw_Structures,
	Cancel_Boat_Construction = (int)UserCommand.Type.Cancel_Boat_Construction,
	Cancel_Boat_Expedition_New_Harbour = (int)UserCommand.Type.Cancel_Boat_Expedition_New_Harbour,
	Cancel_Colony_Ship = (int)UserCommand.Type.Cancel_Colony_Ship,
	/// <summary>
	/// This member is named Provisions but is cast from Cancel_Colony_Ship_Resources; as with the
	/// road bridge member, the number ties them, not the spelling.
	/// </summary>
	Cancel_Colony_Ship_Provisions = (int)UserCommand.Type.Cancel_Colony_Ship_Resources,
	Cancel_Expedition = (int)UserCommand.Type.Cancel_Expedition,
	Cancel_Tech_Research = (int)UserCommand.Type.Cancel_Tech_Research,
	Change_Allied_Trade_Terminal_Contribution_Rule_Amount = (int)UserCommand.Type.Change_Allied_Trade_Terminal_Contribution_Rule_Amount,
	Change_Allied_Trade_Terminal_Withdrawal_Order_Amount = (int)UserCommand.Type.Change_Allied_Trade_Terminal_Withdrawal_Order_Amount,
	Change_Building_Construction_Priority = (int)UserCommand.Type.Change_Building_Construction_Priority,
	Change_Building_Construction_Status = (int)UserCommand.Type.Change_Building_Construction_Status,
	Change_Building_Military_Arming = (int)UserCommand.Type.Change_Building_Military_Arming,
	Change_Building_Military_Fire = (int)UserCommand.Type.Change_Building_Military_Fire,
	Change_Building_Prioritisation = (int)UserCommand.Type.Change_Building_Prioritisation,
	Change_Building_Production_Balance = (int)UserCommand.Type.Change_Building_Production_Balance,
}
