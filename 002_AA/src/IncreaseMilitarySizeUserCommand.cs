/// <summary>
/// Carries no data beyond the base class; Process changes no state and always returns false.
/// </summary>
public class IncreaseMilitarySizeUserCommand : UserCommand {
    public override byte byteTypeId { get { return 84; } set { } }

    public override bool Process() {
        return false;
    }

    public override int Serialise(byte[] buffer, int offset) {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        return base.Deserialise(buffer, offset);
    }
}
