/*
 * Begins deconstruction of a building given by uid, returning false when no building has that uid
 * and true once StartDeconstruction has been called. GetFocusLayer resolves the same building for
 * its main base layer, and the uid is the only field serialised ahead of the base fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class StartBuildingDeconstructionUserCommand : UserCommand
{
    #region Overriden from UserCommand <StartBuildingDeconstructionUserCommand>
    public override byte byteTypeId { get => 120; set { } }

    #endregion
    int buildingUId;

    public StartBuildingDeconstructionUserCommand() { }
    public StartBuildingDeconstructionUserCommand(Building building)
    {
        buildingUId = building.uid;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }
        // The outcome of StartDeconstruction is not checked; reaching this call is enough for
        // true.
        building.StartDeconstruction();
        return true;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // The null-conditional returns null when the building is gone.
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
