/// <summary>
/// Removes a structure by uid after checking that the structure itself allows removal. The reason
/// from that check is discarded, and the command just returns false. A Unity debug log line records
/// the uid whenever the command is built through the structure constructor.
/// </summary>
public class DestroyStructureUserCommand : UserCommand {
    private int structureUId;

    public override byte byteTypeId { get { return 10; } set { } }

    public DestroyStructureUserCommand() { }
    public DestroyStructureUserCommand(Structure structure) {
        UnityEngine.Debug.LogFormat("DestroyStructureUserCommand[{0}]", structure.uid);
        structureUId = structure.uid;
    }

    public override bool Process() {
        Structure structure = Game.instance.GetEntityByUId<Structure>(structureUId);
        if (structure == null) {
            return false;
        }

        ValidityResultType checkType;
        if (structure.CanRemove(out checkType) == false) {
            return false;
        }

        // Past both checks, the result comes from the game's destroy call.
        return Game.instance.DestroyStructure(structure);
    }

    public override FloorTileLayer GetFocusLayer() {
        // Focus is the structure's main base layer, or null once it is gone.
        return Game.instance.GetEntityByUId<Structure>(structureUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - structureUId: {structureUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(structureUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out structureUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
