// ReSharper disable once CheckNamespace
public class AssignExpeditionBoatNewHarbourUserCommand : UserCommand
{
    public override byte byteTypeId { get => 66; set { } }

    private int basePortUId;
    private int dockIndex;
    private int targetBoatUId;

    public AssignExpeditionBoatNewHarbourUserCommand()
    { }
    
    public AssignExpeditionBoatNewHarbourUserCommand(Building basePort, TransportBoat targetBoat)
    {
        basePortUId = basePort.uid;
        targetBoatUId = targetBoat.uid;
    }

    /// <summary>
    /// Both the port building and the boat must still resolve; if either is gone, nothing changes
    /// and false is returned. Otherwise the port is assigned to the boat, and the command reports
    /// success whatever the assignment does.
    /// </summary>
    public override bool Process()
    {
        var basePort = Game.instance.GetEntityByUId<Building>(basePortUId);
        var targetBoat = Game.instance.GetEntityByUId<TransportBoat>(targetBoatUId);
        if (basePort == null || targetBoat == null)
        {
            return false;
        }

        targetBoat.AssignNewHarbourToColonyShip(basePort);
        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - basePortUId: {1}, targetBoatUId: {2}", base.ToString(), basePortUId, targetBoatUId);
    }

    /// <summary>
    /// Writes the port uid, the dock index and the boat uid in that order. Deserialise reads the
    /// same three fields, so the base data starts at the same offset on both sides.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(basePortUId, buffer, offset);
        offset = DataEncoder.Encode(dockIndex, buffer, offset);
        offset = DataEncoder.Encode(targetBoatUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out basePortUId, buffer, offset);
        offset = DataEncoder.Decode(out dockIndex, buffer, offset);
        offset = DataEncoder.Decode(out targetBoatUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
