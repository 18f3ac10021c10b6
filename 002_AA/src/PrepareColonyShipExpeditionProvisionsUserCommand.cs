/*
 * Asks a port building, found by uid, to prepare the resources for one colony ship expedition; the
 * port uid and the expedition id are carried through serialisation.
 */
using UnityEngine;


public class PrepareColonyShipExpeditionProvisionsUserCommand : UserCommand
{
    public override byte byteTypeId { get => 63; set { } }

    private int basePortUId;
    private PortExpeditionId expeditionId;

    public PrepareColonyShipExpeditionProvisionsUserCommand()
    {
    }

    public PrepareColonyShipExpeditionProvisionsUserCommand(Building basePort, PortExpeditionId expeditionId)
    {
        basePortUId = basePort.uid;
        this.expeditionId = expeditionId;
    }

    public override bool Process()
    {
        Building port = Game.instance.GetEntityByUId<Building>(basePortUId);

        if (port == null)
        {
            return false;
        }

        // The result comes from the port's portData; a missing port has already failed at the
        // check above.
        return port.portData.PrepareColonyShipExpeditionResources(expeditionId);
    }

    public override string ToString()
    {
        // Only the port uid is printed; the expedition id is left out of this text.
        return ReusableData.FormatString("{0} - basePortUId: {1}", base.ToString(), basePortUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(basePortUId, buffer, offset);
        offset = DataEncoder.Encode(expeditionId, buffer, offset); ;

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out basePortUId, buffer, offset);

        // Bundles with a version below 1147 hold no expedition id, so the field keeps its current
        // value and the offset does not move past one.
        if(CoreManager.instance.currentDeserialiseBundleVersion >= 1147)
        {
            offset = DataEncoder.Decode(out expeditionId, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
