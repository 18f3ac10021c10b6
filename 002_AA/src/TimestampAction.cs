/// <summary>
/// What an entity does when one of its timestamps falls due (see EntityTimestampData). The numbers
/// are saved and compared with ints in ProcessAction, so existing values must not change.
/// </summary>
public enum TimestampAction
{
    _NONE = 0,
    BUILDING_UNIT_PRINT_COMPLETE = 20,
    BUILDING_DEPLOY_UNIT_SPECIAL = 25,
    FISHING_STATION_UNLOAD = 40,
    UNIT_COMPLETE_WORKER_PROCESSING = 50,
    UNIT_RETURN_TO_IDLE = 51,
    UNIT_CARRIER_RECHECK = 52,
    FLORA_TREE_STUMP_REMOVE = 70,
    ITEM_DROP_WITHIN_STORAGE = 80,
    ITEM_NUDGE_WITHIN_STORAGE = 81,
    STRUCTURE_START_GROWTH = 100,
    STRUCTURE_COMPLETE_GROWTH = 101,
    STRUCTURE_COMPLETE_DESTRUCTION_1 = 102,
    PLANTABLE_FIELD_HARVEST_TILE = 110,
    PLANTABLE_FIELD_PING = 111,
    PLANTABLE_FIELD_EXPIRATION = 112,
    PLAYER_RECHECK_CONDITIONAL = 130,
    RUNESTONE_REGISTER_POINT = 140,
    FLORA_COMPLETE_GROWTH = 200,
}
