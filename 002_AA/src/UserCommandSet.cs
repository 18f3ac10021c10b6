/// <summary>
/// Writes a bundle version and then a list of user commands, and reads them back in the same order.
/// GetSerialisation always writes from the start of the buffer. Deserialise reads the version first
/// and copies it to both CoreManager and SaveGameManager before decoding the commands.
/// </summary>
public class UserCommandSet : ISerialisable
{
    public int bundleVersion;

    public System.Collections.Generic.List<UserCommand> commands = new System.Collections.Generic.List<UserCommand>();

    public int GetSerialisation(byte[] buffer)
    {
        return Serialise(buffer, 0);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(bundleVersion, buffer, offset);
        offset = DataEncoder.EncodeExtList(commands, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out bundleVersion, buffer, offset);

        // store the bundle version temporarily for use during deserialisation
        CoreManager.instance.currentDeserialiseBundleVersion =
            SaveGameManager.currentDeserialiseBundleVersion = bundleVersion;

        offset = DataEncoder.DecodeExtList(out commands, buffer, offset);

        return offset;
    }
}
