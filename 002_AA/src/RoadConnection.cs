/*
 * Links two flags over a land route and answers routing questions about it: which item types
 * either end accepts or bans, and what moving an item along it costs. The running cost is the base
 * estimate plus a blocked-time term and a traffic term, rebuilt by UpdateCost whenever either term
 * changes. OnCreation must be called after construction to attach the road and flags. In saves,
 * the flags and road are written as uids, read into the pp fields, and turned into references only
 * in OnPostDeserialise.
 */
using System;
using UnityEngine;

public class RoadConnection : TransportConnection {

    // external
    public Flag startFlag;
    public Flag endFlag;

    public LandRoute road;

    /// <summary>
    /// Uids read by Deserialise and held until OnPostDeserialise resolves them; -1 means no
    /// reference was saved.
    /// </summary>
    private int ppStartFlagUId = -1;
    private int ppEndFlagUId = -1;
    private int ppRoadUId = -1;

    /// <summary>
    /// The setter ignores assignments, so this connection kind always reports 1.
    /// </summary>
    public override byte byteTypeId { get { return 1; } set { } }

    private int baseCost;
    private int currentCost;

    private int blockedCost;
    private int trafficCost;

    public RoadConnection() {
        type = Type.ROAD;
    } // -- end of constructor --

    /// <summary>
    /// Calls the base OnCreation first, then computes currentCost so it is valid at once, equal to
    /// baseEstimateCost while the blocked and traffic terms are zero.
    /// </summary>
    public void OnCreation(LandRoute road, Flag startFlag, Flag endFlag, int baseEstimateCost) {
        OnCreation();
        this.road = road;
        this.startFlag = startFlag;
        this.endFlag = endFlag;
        baseCost = baseEstimateCost;
        UpdateCost();
    }

    /// <summary>
    /// Runs after deserialisation so the uid lookups can find the flags and road; a stored -1
    /// leaves that reference unset.
    /// </summary>
    public override void OnPostDeserialise(bool shouldReport) {
        base.OnPostDeserialise(shouldReport);
        if (ppRoadUId > -1) {
            road = Game.instance.GetEntityByUId<LandRoute>(ppRoadUId);
        }
        if (ppStartFlagUId > -1) {
            startFlag = Game.instance.GetEntityByUId<Flag>(ppStartFlagUId);
        }
        if (ppEndFlagUId > -1) {
            endFlag = Game.instance.GetEntityByUId<Flag>(ppEndFlagUId);
        }
    }

    #region Overrides
    public override Flag GetStartFlag() {
        return startFlag;
    }

    public override Flag GetEndFlag() {
        return endFlag;
    }

    /// <summary>
    /// Both coordinate getters read the flag without a null check.
    /// </summary>
    public override FloorIntVector2 GetStartCoord() {
        return startFlag.layer.coord;
    }

    public override FloorIntVector2 GetEndCoord() {
        return endFlag.layer.coord;
    }
    #endregion

    public void RecordPathCost(int timeTaken) {
    }

    /// <summary>
    /// Replaces the blocked term rather than adding to it.
    /// </summary>
    public void UpdateBlockedCost(int blockedTime) {
        blockedCost = blockedTime;
        UpdateCost();
    }

    /// <summary>
    /// Drops the blocked and traffic terms from currentCost without clearing them, so the next
    /// UpdateBlockedCost or AdjustTrafficCost call adds them back.
    /// </summary>
    public void ResetPathCost() {
        currentCost = baseCost;
    }

    /// <summary>
    /// The change is scaled by baseCost and the total is clamped at zero: with baseCost 5, a change
    /// of 2 adds 10, and a later change of -3 leaves 0 rather than -5.
    /// </summary>
    public override void AdjustTrafficCost(int trafficCostChange) {
        trafficCost += trafficCostChange * baseCost;
        if (trafficCost < 0) {
            trafficCost = 0;
        }
        UpdateCost();
    }

    private void UpdateCost() {
        currentCost = baseCost + blockedCost + trafficCost;
    }

    private void CheckDebug(string message) {
        Debug.Log(ReusableData.FormatString("({3}) [{0}]->[{1}]: {2}", startFlag?.uid, endFlag?.uid, message, uid));
    }

    /// <summary>
    /// ruleDirection is ignored; only the flag's own rule decides.
    /// </summary>
    public override bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection) {
        if (startFlag.DoesAcceptItemAtAll(itemTypeId) == false) {
            return false;
        }
        return true;
    }

    public override bool DoesAcceptAtEnd(ItemID itemTypeId, TransportRuleDirection ruleDirection) {
        if (endFlag.DoesAcceptItemAtAll(itemTypeId) == false) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when both ends accept the item type.
    /// </summary>
    public override bool DoesAcceptAtAll(ItemID itemTypeId, TransportRuleDirection ruleDirection) {
        if (startFlag.DoesAcceptItemAtAll(itemTypeId) == false) {
            return false;
        }
        if (endFlag.DoesAcceptItemAtAll(itemTypeId) == false) {
            return false;
        }
        return true;
    }

    public override bool IsBannedExceptForStorageAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection) {
        if (startFlag.IsBannedExceptForStorage(itemTypeId)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Banned if either end bans the item except for storage.
    /// </summary>
    public override bool IsBannedExceptForStorage(ItemID itemTypeId, TransportRuleDirection ruleDirection) {
        if (startFlag.IsBannedExceptForStorage(itemTypeId)) {
            return true;
        }
        if (endFlag.IsBannedExceptForStorage(itemTypeId)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each item stored at the end flag adds baseCost: currentCost 12, baseCost 4 and 3 stored
    /// items give 24. Without an end flag, a fixed 100 is returned.
    /// </summary>
    public override int GetCost(ItemID itemTypeId) {
        if (endFlag == null) {
            return 100;
        }
        return currentCost + (endFlag.storageData.storedItemCount * baseCost);
    }

    public override string ToString() {
        return ReusableData.FormatString("[ROAD CON][{0}] ({1})->({2}) Start: {3}, End:{4}, cost:{5}",
            uid,
            startFlag != null ? startFlag.layer.coord.ToString() : "-",
            endFlag != null ? endFlag.layer.coord.ToString() : "-",
            startFlag != null ? startFlag.ToString() : "-",
            endFlag != null ? endFlag.ToString() : "-",
            currentCost);
    }

    /// <summary>
    /// Writes this class's fields before the base class's, in the same order Deserialise reads
    /// them.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(startFlag != null ? startFlag.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endFlag != null ? endFlag.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(road != null ? road.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(baseCost, buffer, offset);
        offset = DataEncoder.Encode(currentCost, buffer, offset);
        offset = DataEncoder.Encode(blockedCost, buffer, offset);
        offset = DataEncoder.Encode(trafficCost, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out ppStartFlagUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndFlagUId, buffer, offset);
        offset = DataEncoder.Decode(out ppRoadUId, buffer, offset);
        offset = DataEncoder.Decode(out baseCost, buffer, offset);
        offset = DataEncoder.Decode(out currentCost, buffer, offset);
        // Bundles below this version hold no blocked or traffic cost, so both keep their existing
        // values and the base class reads from here.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 1395) {
            offset = DataEncoder.Decode(out blockedCost, buffer, offset);
            offset = DataEncoder.Decode(out trafficCost, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}// --- end of class ---
