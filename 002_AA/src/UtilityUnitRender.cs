/// <summary>
/// Render of a building's utility bot (UtilityUnit). It is a plain unit render; the kinds of
/// utility bot subclass it for their own height handling.
/// </summary>
public class UtilityUnitRender : UnitRender
{
}
