/// <summary>
/// Base for player commands. Subclasses override Process to apply their effect, and extend
/// Serialise and Deserialise with their own fields before calling the base, which handles the
/// shared header: uid, timestamp, player id and prepared-command uid. Prepare stamps the command
/// with a number from a static counter shared by all commands, and ResetPreparedCount sets that
/// counter back to zero. byteTypeId converts between the Type enum and a byte, and subclasses can
/// pin it to a constant. GetSerialisation encodes the whole command through DataEncoder and returns
/// an array of exactly the encoded length.
/// </summary>
public class UserCommand : IExtSerialisable, ISerialisable
{
	public delegate void Callback();

	/// <summary>
	/// Values are set explicitly and some numbers are skipped (37, 122 and 147 to 149 among them),
	/// so a command's number never depends on its position. byteTypeId casts straight between these
	/// values and a byte, so every value has to fit within 0 to 255.
	/// </summary>
	public enum Type
	{
		Create_Building = 0,
		Create_Structure = 1,
		Create_Road = 2,
		Create_Track = 3,
		Start_Tech_Research = 4,
		Do_Sculpt = 5,
		Change_Item_Transport_Priority = 6,
		Clear_Structures = 7,
		ZzzChange_Building_Type_Energy_Demand = 8,
		Destroy_Building = 9,
		Destroy_Structure = 10,
		Destroy_Flag = 11,
		Zzz_Change_Global_Residence_Balance = 12,
		Add_Building_Storage_Rule = 13,
		Change_Building_Storage_Rule = 14,
		Remove_Building_Storage_Rule = 15,
		Zzz_Add_Building_Worker = 16,
		Change_Residence_Auto_Upgrade = 17,
		Zzz_Add_Extra_Building_Flag = 18,
		Add_Flag_Building_Transport_Rule = 19,
		Remove_Flag_Transport_Rule = 20,
		Create_Train = 21,
		Destroy_Item = 22,
		Zzz_Add_Train_Stop = 23,
		Remove_Train_Stop = 24,
		Add_Vehicle_Stop_Transport_Rule = 25,
		Remove_Vehicle_Stop_Transport_Rule = 26,
		_Dep_Confirm_Boat_Modified_Vehicle_Stops = 27,
		_Dep_Confirm_Train_Modified_Vehicle_Stops = 28,
		Clear_Port_Calls = 29,
		Clear_Train_Stops = 30,
		Change_Train_Control_State = 31,
		Advance_Train_Station = 32,
		Create_Test_Transport_Boat = 33,
		Remove_Building_Import_Rule = 34,
		Zzz_Add_Port_Call = 35,
		Remove_Port_Call = 36,
		Zzz_Destroy_Path = 38,
		Zzz_Confirm_Modified_Train_Station_Stops = 39,
		Add_Building_Import_Rule = 40,
		Add_Building_Export_Rule = 41,
		Remove_Building_Export_Rule = 42,
		Change_Transport_Boat_Control_State = 43,
		Advance_Transport_Boat_Port = 44,
		Start_Boat_Construction = 45,
		Cancel_Boat_Construction = 46,
		Zzz_Start_Train_Construction = 47,
		Zzz_Cancel_Train_Construction = 48,
		Add_Player = 49,
		Change_Building_Military_Fire = 50,
		Change_Building_Production_Balance = 51,
		Zzz_Change_Building_Energy_Consumption_Rate = 52,
		Destroy_Land_Route = 53,
		Remove_Track = 54,
		Destroy_Bridge = 55,
		Sync_Check = 56,
		Change_Entity_Name = 57,
		Change_Building_Construction_Priority = 58,
		Change_Item_Demand_Source_Type_Priority = 59,
		Zzz_Activate_Emergency_Resource_System = 60,
		Assign_Harbour_Expedition_Ship = 61,
		Cancel_Colony_Ship = 62,
		Prepare_Colony_Ship_Expedition_Resources = 63,
		Cancel_Colony_Ship_Resources = 64,
		Navigate_Boat = 65,
		Assign_Expedition_Boat_New_Harbour = 66,
		Change_Transport_Boat_Navigation_State = 67,
		Change_Building_Military_Arming = 68,
		Change_Building_Upgrade = 69,
		Add_Trade_Terminal_Selling_Rule = 70,
		Remove_Trade_Terminal_Rule = 71,
		Add_Trade_Terminal_Purchase_Order = 72,
		Remove_Trade_Terminal_Purchase_Order = 73,
		Add_Building_Priority_Layers = 74,
		Remove_Building_Priority_Layers = 75,
		Change_Player_Relationship = 76,
		Set_Military_Priority_Building = 77,
		Remove_Military_Priority_Building = 78,
		Do_Sculpt_Reset = 79,
		Zzz_Change_Energy_Priority = 80,
		Auto_Draw_Structures = 81,
		Create_Path = 82,
		Destroy_Path_Tile = 83,
		Increase_Military_Size = 84,
		Zzz_Advance_Age = 85,
		Change_Resource_Collector_Natural_Resource_Type = 86,
		Clear_All_Building_Priority_Layers = 87,
		Scout = 88,
		Cancel_Tech_Research = 89,
		Change_Building_Production_State = 90,
		Change_Trade_Terminal_Selling_Rule_Amount = 91,
		Change_Trade_Terminal_Purchase_Order_Amount = 92,
		Engage_Market_Contract = 93,
		Unengage_Market_Contract = 94,
		Remove_Finished_Market_Contract = 95,
		Load_Game = 96,
		Change_Colony_Name = 97,
		Destroy_Boat = 98,
		Destroy_Track = 99,
		Destroy_Train = 100,
		Do_Sculpt_Side_Reset = 101,
		Cancel_Expedition = 102,
		Change_Item_Demand_Source_Type_Building_Type_Priority = 103,
		Change_Building_Prioritisation = 104,
		Change_Building_Storage_Force_Export = 105,
		Change_Item_Category_Demand_Source_Type_Building_Type_Priority = 106,
		Change_Forestry_Tree_Type = 107,
		Add_Boat_Transport_Rule = 108,
		Add_Building_Transport_Rule = 109,
		Remove_Building_Transport_Rule = 110,
		Change_Building_Construction_Status = 111,
		Change_Track_One_Way_Signal = 112,
		Change_Building_Upgrade_Status = 113,
		Change_Research_Status = 114,
		Zzz_Change_Building_Storage_Temporary_Storage_Type = 115,
		Change_Building_Settings = 116,
		Change_Flag_Settings = 117,
		Change_Item_Category_Demand_Source_Type_Priority = 118,
		Create_Resource = 119,
		Start_Building_Deconstruction = 120,
		Clear_Building_Export_Rules = 121,
		Change_Building_Production_Clearance_Mode = 123,
		Clear_Storage_Yard_Resources = 124,
		Create_Flag = 125,
		Change_Vehicle_Stops_Modification_State = 126,
		Confirm_Boat_Modified_Vehicle_Stops_2 = 127,
		Confirm_Train_Modified_Vehicle_Stops_2 = 128,
		Cancel_Boat_Expedition_New_Harbour = 129,
		Create_Road_Bridge = 130,
		Assign_Road_Bridge_Construction_Depot = 131,
		Unassign_Road_Bridge_Construction_Depot = 132,
		Remove_Road_Bridge = 133,
		Clear_All_Building_Priority_Entities = 134,
		Add_Building_Priority_Entities = 135,
		Remove_Building_Priority_Entities = 136,
		Add_Allied_Trade_Terminal_Contribution_Rule = 137,
		Remove_Allied_Trade_Terminal_Contribution_Rule = 138,
		Add_Allied_Trade_Terminal_Withdrawal_Order = 139,
		Remove_Allied_Trade_Terminal_Withdrawal_Order = 140,
		Change_Allied_Trade_Terminal_Contribution_Rule_Amount = 141,
		Change_Allied_Trade_Terminal_Withdrawal_Order_Amount = 142,
		Change_Colony_Colour = 143,
		Create_Tunnel = 144,
		Remove_Tunnel = 145,
		Concede_Game = 146,
		Zzz_AI_Analyse_Production_Levels = 150,
		Multiplayer_Sync_Check = 160,
		Force_Complete_Worker_Processing = 190,
		Force_Return_To_Idle = 191,
		Force_Victory_Recheck = 192,
		Force_Carrier_Check = 193,
		Debug_Add_Unit = 200,
		Debug_Add_Item = 201,
		Debug_Add_Timestamp = 202,
		Debug_Remove_Timestamp = 203,
		Debug_Custom_LOG = 204,
		Debug_Player_Custom_LOG = 205,
		Debug_Game_Custom_LOG = 206,
		Debug_Add_Boat_Item = 207,
		Debug_Add_Train_Item = 208,
		Debug_Clear_AI_Log = 209,
		Debug_Research_Tech = 210
	}

	/// <summary>
	/// Static, so one counter serves every command. ResetPreparedCount zeroes it together with the
	/// command counter.
	/// </summary>
	protected static int preparedEntityUIdCounter = 0;

	/// <summary>
	/// Post-incremented by Prepare, so the first command prepared after a reset gets 0 and the next
	/// gets 1.
	/// </summary>
	protected static int preparedCommandUIdCounter = 0;

	public event System.Action<UserCommand> onProcessed;

	public int uid;

	public int timestamp;

	public bool isReplay = false;

	public Type typeId;

	public int preparedCommandUId;

	protected int preparedEntityUIdOffset = 50000;

	/// <summary>
	/// Defaults to 255, the largest byte value. GetPlayer passes it unchanged to the player
	/// manager.
	/// </summary>
	public byte playerId = 255;

	public virtual byte byteTypeId {
		get
		{
			return (byte)typeId;
		}
		set
		{
			typeId = (Type)value;
		}
	}

	/// <summary>
	/// Each call takes a fresh number, so preparing the same command twice gives it a new id.
	/// Serialise writes that id as part of the header.
	/// </summary>
	public virtual void Prepare()
	{
		preparedCommandUId = preparedCommandUIdCounter++;
	}

	public virtual void Unprepare()
	{
	}

	/// <summary>
	/// The base applies nothing and reports false.
	/// </summary>
	public virtual bool Process()
	{
		return false;
	}

	/// <summary>
	/// Passes the command itself, so one handler can serve many commands.
	/// </summary>
	public virtual void OnProcessed()
	{
		if (onProcessed != null)
		{
			onProcessed(this);
		}
	}

	public virtual void ProcessReplay()
	{
	}

	public virtual FloorTileLayer GetFocusLayer()
	{
		return null;
	}

	protected Player GetPlayer()
	{
		// Yields null when Game.instance is null, without reaching the player manager.
		return Game.instance?.playerManager.GetPlayerByGameId(playerId);
	}

	public static void ResetPreparedCount()
	{
		preparedEntityUIdCounter = 0;
		preparedCommandUIdCounter = 0;
	}

	public override string ToString()
	{
		// The arguments fill {0} timestamp, {1} type, {2} uid and {3} player id. For example, uid
		// 12, player 0, timestamp 340 and type Scout give "[UserCommand[12,P:0] - [340] Scout]".
		// The type comes from byteTypeId, so a subclass's fixed byte is shown.
		return ReusableData.FormatString("[UserCommand[{2},P:{3}] - [{0}] {1}]", timestamp, (Type)byteTypeId, uid, playerId);
	}

	public byte[] GetSerialisation()
	{
		// The encoding has to fit in this 16384-byte scratch buffer. The result is trimmed to
		// offset, so a 40-byte encoding returns a 40-byte array.
		byte[] array = new byte[16384];
		int offset = 0;
		// The class implements both interfaces, so the cast picks the IExtSerialisable overload of
		// Encode.
		offset = DataEncoder.Encode((IExtSerialisable)this, array, offset);
		byte[] array2 = new byte[offset];
		System.Buffer.BlockCopy(array, 0, array2, 0, offset);
		return array2;
	}

	/// <summary>
	/// Subclasses write their fields first and then call this, so the header follows the subclass
	/// data. Deserialise reads in the same order.
	/// </summary>
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(uid, buffer, offset);
		offset = DataEncoder.Encode(timestamp, buffer, offset);
		offset = DataEncoder.Encode(playerId, buffer, offset);
		offset = DataEncoder.Encode(preparedCommandUId, buffer, offset);
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		// Streams below bundle version 995 hold an extra int and a list ahead of the header for
		// these two command types. They are read and thrown away so the offset lines up with uid.
		if (typeId == Type.Zzz_Destroy_Path && CoreManager.instance.currentDeserialiseBundleVersion < 995)
		{
			offset = DataEncoder.Decode(out int _, buffer, offset);
			offset = DataEncoder.DecodeList(out System.Collections.Generic.List<SeaConnection> _, buffer, offset);
		}
		else if (typeId == Type.Zzz_Confirm_Modified_Train_Station_Stops && CoreManager.instance.currentDeserialiseBundleVersion < 995)
		{
			offset = DataEncoder.Decode(out int _, buffer, offset);
			offset = DataEncoder.DecodeList(out System.Collections.Generic.List<TrackConnection> _, buffer, offset);
		}
		offset = DataEncoder.Decode(out uid, buffer, offset);
		offset = DataEncoder.Decode(out timestamp, buffer, offset);
		offset = DataEncoder.Decode(out playerId, buffer, offset);
		// Streams below bundle version 1384 lack this field, so preparedCommandUId keeps its
		// current value.
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1384)
		{
			offset = DataEncoder.Decode(out preparedCommandUId, buffer, offset);
		}
		return offset;
	}
}
