/// <summary>
/// Carries the bundle version, the seed and an optional codex for loading a game. Process imports
/// the codex when one is present and returns true. Serialise writes only the bundle version and the
/// seed.
/// </summary>
public class LoadGameUserCommand : UserCommand {
    private int bundleVersion;
    private Codex codex;
    private int seed;

    public override byte byteTypeId { get { return 96; } set { } }

    public LoadGameUserCommand() { }
    public LoadGameUserCommand(int bundleVersion, Codex codex, int seed) {
        this.bundleVersion = bundleVersion;
        this.codex = codex;
        this.seed = seed;
    }

    public override bool Process() {
        if (codex != null) {
            Game.instance.ImportCodex(codex);
        }

        return true;
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(bundleVersion, buffer, offset);
        offset = DataEncoder.Encode(seed, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out bundleVersion, buffer, offset);

        //Legacy
        if (CoreManager.instance.currentDeserialiseBundleVersion < 1060) {
            offset = DataEncoder.DecodeObj(out codex, buffer, offset);
        }
        
        offset = DataEncoder.Decode(out seed, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
