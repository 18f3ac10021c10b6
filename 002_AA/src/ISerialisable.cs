/// <summary>
/// Binary form of a game object. Serialise writes the fields into the buffer from offset on, and
/// Deserialise reads them back in the same order; both return the offset just past their bytes, so
/// calls chain through DataEncoder.
/// </summary>
public interface ISerialisable
{
    int Serialise(byte[] buffer, int offset);

    int Deserialise(byte[] buffer, int offset);
}
