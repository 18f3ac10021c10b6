/// <summary>
/// Command ids the placement commands fix their byteTypeId to; each is its UserCommand.Type number.
/// </summary>
public enum FixedUserCommandTypeID
{
	CREATE_BUILDING = (int)UserCommand.Type.Create_Building,
	CREATE_ROAD = (int)UserCommand.Type.Create_Road,
	CREATE_PATH = (int)UserCommand.Type.Create_Path,
	CREATE_RESOURCE = (int)UserCommand.Type.Create_Resource,
	CREATE_FLAG = (int)UserCommand.Type.Create_Flag,
	CREATE_ROAD_BRIDGE = (int)UserCommand.Type.Create_Road_Bridge,
}
