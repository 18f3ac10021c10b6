/// <summary>
/// Ice types.
/// </summary>
public enum IceID
{
	DEFAULT
}
