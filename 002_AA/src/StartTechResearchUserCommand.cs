/*
 * Asks a building's tech research data to begin researching a given tech. Process resolves the
 * building from its uid and returns false when it is missing or has no research data. Otherwise it
 * returns the result of InitiateTechResearch. The uid and the tech id are serialised in that order
 * before the base fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class StartTechResearchUserCommand : UserCommand
{
    #region Overriden from UserCommand <StartTechResearchUserCommand>
    public override byte byteTypeId { get => 4; set { } }

    #endregion
    int buildingUId;
    TechID techId;


    public StartTechResearchUserCommand() { }
    public StartTechResearchUserCommand(Building building, TechID techId)
    {
        buildingUId = building.uid;
        this.techId = techId;
    }

    public override bool Process()
    {
        Building laboratoryDepot = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (laboratoryDepot == null)
        {
            return false;
        }
        // Buildings without research data cannot take the request, and this guard keeps the next
        // call from dereferencing null.
        if (laboratoryDepot.techResearchData == null)
        {
            return false;
        }
        return laboratoryDepot.techResearchData.InitiateTechResearch(techId);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, techId: {2}", base.ToString(), buildingUId, techId);
    }

    /// <summary>
    /// Order must match Deserialise, since each call advances the offset by its own bytes.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(techId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out techId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
