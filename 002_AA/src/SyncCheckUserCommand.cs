/*
 * Carries a snapshot of unit positions and item storage ticks so that a replay can be checked
 * against the state recorded when the command was made. Normal Process does nothing and returns
 * true. ProcessReplay looks up each recorded unit and item by uid, compares the floored position
 * and the last storage tick, and logs an error at the first mismatch in each list. The five arrays
 * are parallel by index and are written with nullable encoding, while Deserialise picks one of
 * three layouts according to the bundle version.
 */
using UnityEngine;

public class SyncCheckUserCommand : UserCommand
{
    #region Overriden from UserCommand <SyncCheckUserCommand>
    public override byte byteTypeId { get => 56; set { } }

    #endregion
    /// <summary>
    /// Parallel arrays: entry i of unitPosXs and unitPosYs belongs to unitUIds[i], and -1 in
    /// unitUIds marks a slot to skip.
    /// </summary>
    int[] unitUIds;
    int[] unitPosXs;
    int[] unitPosYs;
    /// <summary>
    /// Parallel with itemLastCurrentStorageAddedTicks; -1 marks an empty slot.
    /// </summary>
    int[] itemUIds;
    int[] itemLastCurrentStorageAddedTicks;

    public SyncCheckUserCommand() { }

    public SyncCheckUserCommand(int[] unitUIds, int[] unitPosXs, int[] unitPosYs, int[] itemUIds, int[] itemLastCurrentStorageAddedTicks)
    {
        this.unitUIds = unitUIds;
        this.unitPosXs = unitPosXs;
        this.unitPosYs = unitPosYs;
        this.itemUIds = itemUIds;
        this.itemLastCurrentStorageAddedTicks = itemLastCurrentStorageAddedTicks;
    }

    public override bool Process()
    {
        return true;
    }

    /** 
     * Checks on replay whether units and items match the recorded state
     * and logs any desync; this command makes no changes to the game state.
     */
    public override void ProcessReplay()
    {
        bool isSync = true;

        // A null array makes the loop condition false at once, so that list is simply not checked.
        for (int i = 0; unitUIds != null && i < unitUIds.Length; i++)
        {
            int uId = unitUIds[i];
            if (uId == -1) // empty
            {
                continue;
            }
            // A recorded uid that resolves to no unit is itself treated as a desync.
            Unit unit = Game.instance.GetEntityByUId<Unit>(uId);

            if (unit == null)
            {
                isSync = false;
                Debug.LogErrorFormat("DESYNC!!! [{0}] Unit ID is not unit: {1}", Game.instance.gameTick, uId);
                // Stops at the first unit mismatch, so later units are not checked, but the item
                // loop still runs.
                break;
            }

            // Positions are compared as floored integers, so a unit at 12.7, 4.2 matches a record
            // of 12, 4 but not one of 13, 4.
            if (Mathf.FloorToInt(unit.locomotorData.pos2.x) != unitPosXs[i] ||
                Mathf.FloorToInt(unit.locomotorData.pos2.y) != unitPosYs[i])
            {
                isSync = false;
                Debug.LogErrorFormat("DESYNC!!! [{0}] Unit is not at same position, now: {1}, recorded: {2}, {3}, unit: {4}", Game.instance.gameTick, unit.locomotorData.pos2, unitPosXs[i], unitPosYs[i], unit);
                break;
            }
        }

        for (int i = 0; itemUIds != null && i < itemUIds.Length; i++)
        {
            int uId = itemUIds[i];
            if (uId == -1) // empty
            {
                continue;
            }
            Item item = Game.instance.GetEntityByUId<Item>(uId);

            if (item == null)
            {
                isSync = false;
                Debug.LogErrorFormat("DESYNC!!! [{0}] Item ID is not item: {1}", Game.instance.gameTick, uId);
                // The full item uid list is logged as well, to help locate the missing entry.
                Debug.LogErrorFormat("DESYNC!!! [{0}] Item IDs: {1}", Game.instance.gameTick, itemUIds.PrintInlineList());
                break;
            }

            // The recorded tick is compared with the item's current lastCurrentStorageSetTick.
            if (item.lastCurrentStorageSetTick != itemLastCurrentStorageAddedTicks[i])
            {
                isSync = false;
                Debug.LogErrorFormat("DESYNC!!! [{0}] Item does not have same last currentStorageAddedTick, now: {1}, recorded: {2}, item: {3}", Game.instance.gameTick, item.lastCurrentStorageSetTick, itemLastCurrentStorageAddedTicks[i], item);
                break;
            }
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Nullable encoding lets any array be null; Deserialise reads this same form for versions
        // above 986.
        offset = DataEncoder.EncodeNullable(unitUIds, buffer, offset);
        offset = DataEncoder.EncodeNullable(unitPosXs, buffer, offset);
        offset = DataEncoder.EncodeNullable(unitPosYs, buffer, offset);
        offset = DataEncoder.EncodeNullable(itemUIds, buffer, offset);
        offset = DataEncoder.EncodeNullable(itemLastCurrentStorageAddedTicks, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        // Before version 985 the command held a single string, which is read only to advance the
        // offset and leaves every array null.
        if (CoreManager.instance.currentDeserialiseBundleVersion < 985)
        {
            string debugInfo;
            offset = DataEncoder.Decode(out debugInfo, buffer, offset);
        }
        else if (CoreManager.instance.currentDeserialiseBundleVersion <= 986)
        {
            // Versions 985 and 986 wrote the arrays with plain encoding, so the non-nullable
            // decoder is used for them.
            offset = DataEncoder.Decode(out unitUIds, buffer, offset);
            offset = DataEncoder.Decode(out unitPosXs, buffer, offset);
            offset = DataEncoder.Decode(out unitPosYs, buffer, offset);
            offset = DataEncoder.Decode(out itemUIds, buffer, offset);
            offset = DataEncoder.Decode(out itemLastCurrentStorageAddedTicks, buffer, offset);
        }
        else if (CoreManager.instance.currentDeserialiseBundleVersion > 986)
        {
            // Later versions match the nullable form written by Serialise above.
            offset = DataEncoder.DecodeNullable(out unitUIds, buffer, offset);
            offset = DataEncoder.DecodeNullable(out unitPosXs, buffer, offset);
            offset = DataEncoder.DecodeNullable(out unitPosYs, buffer, offset);
            offset = DataEncoder.DecodeNullable(out itemUIds, buffer, offset);
            offset = DataEncoder.DecodeNullable(out itemLastCurrentStorageAddedTicks, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
