/*
 * Holds the list of fuel requirements a building consumes and copies it to or from a byte buffer
 * ahead of the base component data.
 */
using System.Collections.Generic;


public class BuildingFuelConsumptionDataInfo : EntityDataComponentInfo
{
    public List<BuildingFuelConsumptionRequirement> fuelRequirements = new List<BuildingFuelConsumptionRequirement>();


    public BuildingFuelConsumptionDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Fuel_Consumption;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(fuelRequirements, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        // The decoded list replaces the empty list created by the field initialiser.
        offset = DataEncoder.DecodeList(out fuelRequirements, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
