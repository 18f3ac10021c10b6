/*
 * Starts building a boat of a given type at one dock of a boatyard building, optionally as an
 * auto-build. The yard is kept as a uid. Process resolves it, checks that it has dock data and
 * that the dock index is in range, then passes the boat type and auto-build flag to that dock's
 * StartConstruction. The four fields are written and read in the same order ahead of the base
 * fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;
using System.Linq;

public class StartBoatConstructionUserCommand : UserCommand
{
    #region Overriden from UserCommand <StartBoatConstructionUserCommand>
    public override byte byteTypeId { get => 45; set { } }

    #endregion
    int baseBoatYardUId;
    /// <summary>
    /// Zero-based position in the yard's docks; Process rejects values outside 0 to Count()-1.
    /// </summary>
    int dockIndex;
    BoatID boatTypeId;
    bool isAutoBuild;

    public StartBoatConstructionUserCommand() { }
    public StartBoatConstructionUserCommand(Building baseBoatYard, int dockIndex, BoatID boatTypeId, bool isAutoBuild)
    {
        baseBoatYardUId = baseBoatYard.uid;
        this.dockIndex = dockIndex;
        this.boatTypeId = boatTypeId;
        this.isAutoBuild = isAutoBuild;
    }

    public override bool Process()
    {
        Building baseBoatYard = Game.instance.GetEntityByUId<Building>(baseBoatYardUId);

        // Any missing link from the building to its dock collection ends in false with no change.
        if (baseBoatYard == null || baseBoatYard.boatyardDocksData == null || baseBoatYard.boatyardDocksData.docks == null)
        {
            return false;
        }
        // For a yard with three docks, indexes 0, 1 and 2 pass, while -1 or 3 return false; the
        // docks are counted with LINQ Count().
        if (dockIndex < 0 || dockIndex >= baseBoatYard.boatyardDocksData.docks.Count())
        {
            return false;
        }
        // The dock's StartConstruction result becomes the command's result.
        return baseBoatYard.boatyardDocksData.docks[dockIndex].StartConstruction(boatTypeId, isAutoBuild);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - baseBoatYardUId: {1}, boatTypeId: {2}, dockIndex: {3}, isAutoBuild: {4}", base.ToString(), baseBoatYardUId, boatTypeId, dockIndex, isAutoBuild);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(baseBoatYardUId, buffer, offset);
        offset = DataEncoder.Encode(dockIndex, buffer, offset);
        offset = DataEncoder.Encode(boatTypeId, buffer, offset);
        offset = DataEncoder.Encode(isAutoBuild, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out baseBoatYardUId, buffer, offset);
        offset = DataEncoder.Decode(out dockIndex, buffer, offset);
        offset = DataEncoder.Decode(out boatTypeId, buffer, offset);
        offset = DataEncoder.Decode(out isAutoBuild, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
