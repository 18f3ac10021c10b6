/*
 * Keeps the items this builder carries and saves them as entity references, rebuilding the list
 * after loading by looking up each stored uid.
 */
using System.Collections.Generic;

public class RoadBridgeBuilderUnit : Unit
{
	public List<Item> carryingResources = new List<Item>();

    int[] ppCarryingResourceUIds;

    /// <summary>
    /// Runs after Deserialise has filled ppCarryingResourceUIds; each uid is resolved through
    /// Game.instance and appended in stored order.
    /// </summary>
    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        if (ppCarryingResourceUIds != null)
        {
            foreach (int entityUId in ppCarryingResourceUIds)
            {
                carryingResources.Add(Game.instance.GetEntityByUId<Item>(entityUId));
            }
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeEntities(carryingResources, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeEntities(out ppCarryingResourceUIds, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
