/*
 * Holds a building's construction time, energy cost, item costs and requirements, and encodes them
 * to a byte buffer or decodes them back before the base component data.
 */
using System.Collections.Generic;


public class BuildingConstructionDataInfo : EntityDataComponentInfo
{
    public float time;
    public int energyCost;
    public List<Cost> costs = new List<Cost>();
    public List<Requirement> requirements = new List<Requirement>();


    public BuildingConstructionDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Construction;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        // The buffer order is time, costs, energyCost, requirements, which is not the order the
        // fields are declared in. Deserialise reads the same sequence, so changing one side alone
        // misaligns every later value.
        offset = DataEncoder.Encode(time, buffer, offset);
        offset = DataEncoder.EncodeList(costs, buffer, offset);
        offset = DataEncoder.Encode(energyCost, buffer, offset);
        offset = DataEncoder.EncodeList(requirements, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out time, buffer, offset);
        offset = DataEncoder.DecodeList(out costs, buffer, offset);
        offset = DataEncoder.Decode(out energyCost, buffer, offset);
        offset = DataEncoder.DecodeList(out requirements, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
