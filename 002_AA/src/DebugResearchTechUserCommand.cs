/// <summary>
/// Grants a technology to the issuing player without research, carrying only the tech id through
/// serialisation.
/// </summary>
public class DebugResearchTechUserCommand : UserCommand {
    private TechID techTypeId;

    public override byte byteTypeId { get { return 210; } set { } }

    public DebugResearchTechUserCommand() { }
    public DebugResearchTechUserCommand(TechID techTypeId) {
        this.techTypeId = techTypeId;
    }

    public override bool Process() {
        Player player = GetPlayer();

        // A tech the player already has is rejected with false, so repeating the command changes
        // nothing.
        if (player.HasResearchedTech(techTypeId)) {
            return false;
        }

        player.AddResearchedTech(techTypeId, null, false);
        return true;
    }

    public override string ToString() {
        return $"{base.ToString()} - techTypeId: {techTypeId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        // The tech id is written ahead of the base fields, and Deserialise reads it back in the
        // same order.
        offset = DataEncoder.Encode(techTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out techTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
