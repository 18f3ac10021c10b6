/// <summary>
/// A serialisable object that is one of several classes sharing a base. byteTypeId names the kind;
/// DataEncoder's ext lists record it, with the class, so reading builds the right subclass and sets
/// byteTypeId before Deserialise runs.
/// </summary>
public interface IExtSerialisable : ISerialisable
{
    byte byteTypeId { get; set; }
}
