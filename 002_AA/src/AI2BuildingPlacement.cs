using UnityEngine;

public class AI2BuildingPlacement : ISerialisable {
    private BuildingID buildingTypeId;
    private int flagCheckCount;

    public void OnCreation(BuildingID buildingTypeId) {
        this.buildingTypeId = buildingTypeId;
    }

    /// <summary>
    /// Checks the player's flags from the end of the list, at most 10 per call, and stops at the
    /// first successful build. The remaining count is kept in flagCheckCount, which is saved. A
    /// value of 0 means not started, and one above the flag count means flags were lost since; either
    /// is reloaded from the flag count.
    /// </summary>
    public void Process(AI2LogicData logicData) {
        if (this.flagCheckCount <= 0 || this.flagCheckCount > logicData.player.flags.Count) {
            this.flagCheckCount = logicData.player.flags.Count;
        }
        int tries = 10;
        Debug.Log(string.Format("#AI2 BUILDING# - flagCheckCount:{0}", this.flagCheckCount));
        while (tries-- > 0 && this.flagCheckCount-- > 0) {
            Flag checkFlag = logicData.player.flags[this.flagCheckCount];
            Debug.Log(string.Format("#AI2 BUILDING# - checkFlag.layer:{0}, buildingTypeId:{1}", checkFlag.layer, this.buildingTypeId));
            if (logicData.TryBuildBuildingClosestToLayer(this.buildingTypeId, checkFlag.layer, 5)) {
                break;
            }
        }
    }
    
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.flagCheckCount, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.buildingTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.flagCheckCount, buffer, offset);
        return offset;
    }
}
