/// <summary>
/// Farm animal types. _NONE is the default.
/// </summary>
public enum AnimalID
{
	_NONE,
	SHEEP,
	COW
}
