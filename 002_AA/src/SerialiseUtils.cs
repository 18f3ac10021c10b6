/// <summary>
/// Helpers for writing a serialisable object on its own.
/// </summary>
public static class SerialiseUtils
{
	/// <summary>
	/// Writes obj at the start of buffer; returns the number of bytes written.
	/// </summary>
	public static int GetSerialisation(ISerialisable obj, byte[] buffer)
	{
		return obj.Serialise(buffer, 0);
	}

	/// <summary>
	/// Reads obj from the start of buffer; returns the offset just past its bytes.
	/// </summary>
	public static int Deserialise(this ISerialisable obj, byte[] buffer)
	{
		return obj.Deserialise(buffer, 0);
	}
}
