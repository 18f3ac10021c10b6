/// <summary>
/// Command ids the creation and debug commands name their byteTypeId by; each is its
/// UserCommand.Type number.
/// </summary>
public enum UserCommandTypeId
{
	/// <summary>
	/// As in UserCommandID, each value is the cast of a UserCommand.Type member, so an id here and
	/// its Type member compare equal once both are cast to int.
	/// </summary>
	CREATE_STRUCTURE = (int)UserCommand.Type.Create_Structure,
	CREATE_TRACK = (int)UserCommand.Type.Create_Track,
	CREATE_TRAIN = (int)UserCommand.Type.Create_Train,
	/// <summary>
	/// The upper-case names drop underscores that the Type names have (TRANSPORTBOAT for
	/// Transport_Boat); the cast sets the value, not the name.
	/// </summary>
	CREATE_TEST_TRANSPORTBOAT = (int)UserCommand.Type.Create_Test_Transport_Boat,
	CREATE_TUNNEL = (int)UserCommand.Type.Create_Tunnel,
	DEBUG_ADD_UNIT = (int)UserCommand.Type.Debug_Add_Unit,
	DEBUG_ADD_ITEM = (int)UserCommand.Type.Debug_Add_Item,
	DEBUG_ADD_TIMESTAMP = (int)UserCommand.Type.Debug_Add_Timestamp,
	DEBUG_CUSTOM_LOG = (int)UserCommand.Type.Debug_Custom_LOG,
	DEBUG_PLAYER_CUSTOM_LOG = (int)UserCommand.Type.Debug_Player_Custom_LOG,
	DEBUG_GAME_CUSTOM_LOG = (int)UserCommand.Type.Debug_Game_Custom_LOG,
	DEBUG_ADD_BOAT_ITEM = (int)UserCommand.Type.Debug_Add_Boat_Item,
	DEBUG_ADD_TRAIN_ITEM = (int)UserCommand.Type.Debug_Add_Train_Item,
	DEBUG_CLEAR_AI_LOG = (int)UserCommand.Type.Debug_Clear_AI_Log,
}
