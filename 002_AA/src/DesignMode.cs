/// <summary>
/// How a game is played: NONE is normal play; the design modes are for trying maps out, and in
/// them buildings need no energy. The scenario start window offers them in this order and
/// preselects NONE.
/// </summary>
public enum DesignMode
{
	SANDBOX,
	TEST,
	DEBUG,
	NONE
}
