/*
 * Clears the military priority building setting of one building found by uid; the uid is the only
 * serialised field besides the base class data.
 */
using UnityEngine;


public class RemoveBuildingMilitaryPriorityBuildingUserCommand : UserCommand
{
    public override byte byteTypeId { get => 78; set { } }

    private int buildingUId;

    public RemoveBuildingMilitaryPriorityBuildingUserCommand()
    {
    }
    /// <summary>
    /// Keeps the uid only, so the building is resolved again in Process and GetFocusLayer.
    /// </summary>
    public RemoveBuildingMilitaryPriorityBuildingUserCommand(Building building)
    {
        this.buildingUId = building.uid;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);

        // A building that no longer exists fails the command.
        if (building == null)
        {
            return false;
        }

        // Requires the found building to have militaryData; the command returns
        // RemovePriorityBuilding's result.
        return building.militaryData.RemovePriorityBuilding();
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // The null-conditional lookup gives a null focus layer for a missing building.
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}", base.ToString(), buildingUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
