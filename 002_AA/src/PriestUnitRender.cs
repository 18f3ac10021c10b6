/// <summary>
/// Adds nothing to UnitRender; all of its behaviour comes from the base class.
/// </summary>
public class PriestUnitRender : UnitRender {
}
