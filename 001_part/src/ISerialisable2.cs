using System.IO;

/// <summary>
/// An object written to and read from a binary stream, as Serialise2Utils does with files.
/// </summary>
public interface ISerialisable2 {
    void Serialise(BinaryWriter writer);
    void Deserialise(BinaryReader reader);
}
