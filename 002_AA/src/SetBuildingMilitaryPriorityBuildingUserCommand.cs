/*
 * Sets a target building as the military priority of another building. Both buildings are held as
 * uids and resolved in Process. Process refuses when either is missing and otherwise returns the
 * result of SetPriorityBuilding. Deserialise reads the target uid only when the game's bundle
 * version is 1347 or above.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class SetBuildingMilitaryPriorityBuildingUserCommand : UserCommand
{
    #region Overriden from UserCommand <SetBuildingMilitaryPriorityBuildingUserCommand>
    public override byte byteTypeId { get => 77; set { } }

    #endregion
    int buildingUId;
    /// <summary>
    /// Left at its default of 0 when read from data older than version 1347.
    /// </summary>
    int targetBuildingUId;

    public SetBuildingMilitaryPriorityBuildingUserCommand() { }
    public SetBuildingMilitaryPriorityBuildingUserCommand(Building building, Building targetBuilding)
    {
        buildingUId = building.uid;
        targetBuildingUId = targetBuilding.uid;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        // A uid that matches no building, for either side, stops the command before militaryData
        // is touched.
        if (building == null || targetBuilding == null)
        {
            return false;
        }

        return building.militaryData.SetPriorityBuilding(targetBuilding);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, targetBuildingUId: {2}", base.ToString(), buildingUId, targetBuildingUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(targetBuildingUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        // Older bundles carry no target uid, so reading one there would misalign the base fields
        // that follow.
        if (Game.instance.currentBundleVersion >= 1347)
        {
            offset = DataEncoder.Decode(out targetBuildingUId, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
