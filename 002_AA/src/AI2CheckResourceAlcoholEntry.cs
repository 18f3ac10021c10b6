/*
 * Tries to get a cider press placed for a player short of the alcohol category, first near an
 * orchard placement spec and then near one residence. Process returns early when the surplus
 * factor, current stock or a cider press already under construction rules a new one out.
 * Residences take turns: the game tick of each one's last attempt is kept, so the least recently
 * tried residence goes next. That dictionary is the only state Serialise and Deserialise write and
 * read.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI2CheckResourceAlcoholEntry : AI2CheckResourceEntry
{
    /// <summary>
    /// Maps a residence uid to the game tick of its last cider press attempt. A residence with no
    /// entry counts as tick 0, so it sorts ahead of every residence already tried.
    /// </summary>
    Dictionary<int, int> residenceLastTryTickDict = new Dictionary<int, int>();
    public override byte byteTypeId
    {
      get { return (byte) Type.Alcohol; }
      set { }
    }


    public override void Process(ref AI2JobProcessLog processLog, AI2LogicData logicData, Player player, AI2ResourceBalanceCheckWeighting checkWeighting, float maximumSurplusFactor)
    {
        if (maximumSurplusFactor > 0.9f)
            return;
        if (player.itemCategoryQuantityDict[checkWeighting.itemCategory] > 10)
            return;
        
        // Any cider press already under construction stops the search, so a call never starts a
        // second one while the first is pending.
        if(player.buildingsConstructionDict[BuildingID.Cider_Press].Count > 0)
            return;
        var timeStart = Time.realtimeSinceStartup;
        
        var orchardSpecs = logicData.GetBuildingPlacementSpecs(AI2BuildingPlacementSpec.Type.Orchard);
        if (orchardSpecs != null)
        {
            var i = orchardSpecs.Count;
            // Walks the orchard specs from last to first and returns at the first one near which a
            // press can be built, using the limit 20 (residences below use 5).
            while (i-- > 0)
            {
                var orchardSpec = orchardSpecs[i];
                if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Cider_Press, orchardSpec.entranceCoord, 20) == true)
                {
                    return;
                }
            }
        }
        
        var timeA = Time.realtimeSinceStartup;
        if (processLog.shouldLog == true)
        {
            processLog.AddMessage($"ALCO - orchardSpecs: {(orchardSpecs?.Count.ToString() ?? "[0]")}, TOOK: {Mathf.RoundToInt((timeA - timeStart) * 1000)}");
        }
        
        // Pooled list from ReusableData. Both exits below release it, so any new return added
        // after this point must release it too.
        var residenceBuildingList = ReusableData.GetBuildingList();
        {
            // Candidates are all level 2 residences plus level 1 residences that are upgrading.
            foreach (var building in player.ageBuildingsDict[Age.LEVEL_2][BuildingID.Residence])
                residenceBuildingList.Add(building);
            foreach (var building in player.ageBuildingsDict[Age.LEVEL_1][BuildingID.Residence])
            {
                if (building.IsUpgrading() == true)
                    residenceBuildingList.Add(building);
            }
        }
        
        residenceBuildingList.Sort((building1, building2) =>
        {
            var lastTick1 = residenceLastTryTickDict.TryGetValue(building1.uid, out var _lastTick1) ? _lastTick1 : 0;
            var lastTick2 = residenceLastTryTickDict.TryGetValue(building2.uid, out var _lastTick2) ? _lastTick2 : 0;
            return lastTick1.CompareTo(lastTick2);
        });

        // Min(1, Count) caps the attempts at one per call, and with index-- the loop only visits
        // element 0, the least recently tried residence. Example: ticks 0, 40 and 90 give one
        // attempt, at the tick-0 residence; an empty list gives none.
        int index = Mathf.Min(1, residenceBuildingList.Count);

        if (processLog.shouldLog == true)
        {
            processLog.AddMessage( $"  RES 2s: {residenceBuildingList.PrintInlineUIdList()}");

        }
        while (index-- > 0)
        {
            var building = residenceBuildingList[index];
            // The tick is stored before the attempt, so a residence that fails moves to the back
            // of the order for the next call.
            residenceLastTryTickDict[building.uid] = Game.instance.gameTick;
        
            var residenceTimeStart = Time.realtimeSinceStartup;
                
            var success = logicData.TryBuildBuildingClosestToLayer(BuildingID.Cider_Press, building.occupierData.GetMainEntranceLayer(), 5);
            if (processLog.shouldLog == true)
            {
                processLog.AddMessage($"ALCO -----  RES: {Mathf.RoundToInt((Time.realtimeSinceStartup - residenceTimeStart) * 1000)}");
            }
            if (success == true)
            {
                ReusableData.Release(residenceBuildingList);
                return;
            }
        }
        ReusableData.Release(residenceBuildingList);
        var timeB = Time.realtimeSinceStartup;
        if (processLog.shouldLog == true)
        {
            processLog.AddMessage(($"ALCO - 2: {Mathf.RoundToInt((timeB - timeA) * 1000)}"));
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeIntIntDict(residenceLastTryTickDict, buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeIntIntDict(out residenceLastTryTickDict, buffer, offset);
        return offset;
    }

}
